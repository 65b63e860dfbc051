/*
 * Plays podcast audio through one MediaPlayer and mirrors its state into a MediaSessionCompat.
 * Started intents reach OnStartCommand, which maps each action to Play, Pause, Stop or a skip;
 * bound clients get the instance from the binder and call Play or PlayLive directly. Start
 * rebuilds the player for a new source and only resumes for the same one. Each state change goes
 * through UpdatePlaybackState, which updates the session and raises the events. Progress, duration
 * and title are saved in Xamarin.Essentials Preferences, so Position and Duration still answer
 * when no player exists.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Support.V4.Media;
using Android.Support.V4.Media.Session;
using Xamarin.Essentials;

namespace JallaTra.Android
{
    /// <summary>
    /// Exported, so components outside the app can start it with these action strings.
    /// </summary>
    [Service(Exported = true)]
    [IntentFilter(new[] { ActionPlay, ActionPause, ActionStop, ActionTogglePlayback, ActionNext, ActionPrevious })]
    public class PodcastService : Service
    {
        public const string ActionPlay = "JallaTra.Android.action.PLAY";
        public const string ActionPause = "JallaTra.Android.action.PAUSE";
        public const string ActionStop = "JallaTra.Android.action.STOP";
        public const string ActionTogglePlayback = "com.xamarin.action.TOGGLEPLAYBACK";
        public const string ActionNext = "com.xamarin.action.NEXT";
        public const string ActionPrevious = "com.xamarin.action.PREVIOUS";
        // Skip step of PlayNext and PlayPrevious, in milliseconds.
        const int SkipMs = 10000;

        // Null while nothing is loaded; ResetPlayer releases it and sets it back to null.
        public MediaPlayer mPlayer;
        public string mTitle;
        // The path or URL the current player was prepared from. Start compares against it to
        // choose resume or reload, and ResetPlayer clears it.
        string mSource;
        MediaSessionCompat mSession;

        public event StatusChangedEventHandler StatusChanged;
        public event CoverReloadedEventHandler CoverReloaded;
        public event PlayingEventHandler Playing;
        public event BufferingEventHandler Buffering;

        // Read back from the session, so it reports the last state passed to UpdatePlaybackState,
        // or StateNone before any.
        public int MediaPlayerState
        {
            get { return mSession?.Controller.PlaybackState?.State ?? PlaybackStateCompat.StateNone; }
        }

        public int Position
        {
            // Without a player this falls back to the saved progress in milliseconds, 0 if none
            // was saved.
            get { return mPlayer == null ? Preferences.Get("PODCAST_PROGRESS", 0) : mPlayer.CurrentPosition; }
            // Republishes the current state so the session picks up the new position.
            set { mPlayer?.SeekTo(value); UpdatePlaybackState(MediaPlayerState); }
        }

        public int Duration
        {
            get { return mPlayer == null ? Preferences.Get("PODCAST_DURATION", 0) : mPlayer.Duration; }
        }

        public override void OnCreate()
        {
            base.OnCreate();
            mSession = new MediaSessionCompat(this, "PodcastService");
        }

        public override IBinder OnBind(Intent intent)
        {
            return new MediaPlayerServiceBinder(this);
        }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            // A null intent or an unknown action does nothing. Sticky makes the system recreate a
            // killed service and call this again with a null intent.
            switch (intent?.Action)
            {
                case ActionPlay: Play(); break;
                case ActionPause: Pause(); break;
                case ActionStop: Stop(); break;
                case ActionTogglePlayback: if (mPlayer != null && mPlayer.IsPlaying) Pause(); else Play(); break;
                case ActionNext: PlayNext(); break;
                case ActionPrevious: PlayPrevious(); break;
            }
            return StartCommandResult.Sticky;
        }

        /// <summary>Plays an episode: the downloaded file of the link when there is one, else the link itself.</summary>
        public Task Play(string link, string title, string description)
        {
            // Looks for a downloaded copy named after the text after the link's last '-': a link
            // ending "show-episode-42" maps to rg_podcasts/42.mp3.
            var file = System.IO.Path.Combine(FileSystem.AppDataDirectory, "rg_podcasts", link.Split('-').Last() + ".mp3");
            return Start(System.IO.File.Exists(file) ? file : link, title, description);
        }

        public Task PlayLive(string url, string title, string description)
        {
            return Start(url, title, description);
        }

        /// <summary>Resumes the current source.</summary>
        public Task Play()
        {
            // Nothing to resume without a player and source; a completed task lets callers await
            // every path alike.
            if (mPlayer == null || mSource == null)
                return Task.CompletedTask;
            mPlayer.Start();
            UpdatePlaybackState(PlaybackStateCompat.StatePlaying);
            return Task.CompletedTask;
        }

        async Task Start(string source, string title, string description)
        {
            // Same source with a live player: resume in place, keeping the position.
            if (source == mSource && mPlayer != null)
            {
                await Play();
                return;
            }
            // ResetPlayer saves the old player's progress and clears mSource, so the new source is
            // set only after it.
            ResetPlayer();
            mSource = source;
            mTitle = title;
            Buffering?.Invoke(this, EventArgs.Empty);
            mPlayer = new MediaPlayer();
            // At the end of an episode, saved progress goes back to 0 and the session reports
            // stopped.
            mPlayer.Completion += (sender, e) => { Preferences.Set("PODCAST_PROGRESS", 0); UpdatePlaybackState(PlaybackStateCompat.StateStopped); };
            mPlayer.SetDataSource(source);
            // Prepare runs synchronously. Duration is valid only after it, and the metadata and
            // saved duration below need it.
            mPlayer.Prepare();
            // The description is published in the session's artist field.
            mSession.SetMetadata(new MediaMetadataCompat.Builder()
                .PutString(MediaMetadataCompat.MetadataKeyTitle, title)
                .PutString(MediaMetadataCompat.MetadataKeyArtist, description)
                .PutLong(MediaMetadataCompat.MetadataKeyDuration, mPlayer.Duration).Build());
            CoverReloaded?.Invoke(this, EventArgs.Empty);
            mSession.Active = true;
            Preferences.Set("PODCAST_TITLE", title);
            Preferences.Set("PODCAST_DURATION", mPlayer.Duration);
            mPlayer.Start();
            UpdatePlaybackState(PlaybackStateCompat.StatePlaying);
        }

        public Task Pause()
        {
            // Acts only while playing; a paused or stopped player is left as it is.
            if (mPlayer != null && mPlayer.IsPlaying)
            {
                mPlayer.Pause();
                Preferences.Set("PODCAST_PROGRESS", mPlayer.CurrentPosition);
                UpdatePlaybackState(PlaybackStateCompat.StatePaused);
            }
            return Task.CompletedTask;
        }

        public Task Stop()
        {
            if (mPlayer != null)
            {
                mPlayer.Stop();
                // A stopped MediaPlayer cannot start until it is prepared again; this lets a later
                // Play start it.
                mPlayer.Prepare();
                UpdatePlaybackState(PlaybackStateCompat.StateStopped);
            }
            return Task.CompletedTask;
        }

        /// <summary>Skips forward (the player's forward button).</summary>
        public Task PlayNext()
        {
            if (mPlayer != null)
                Position = Math.Min(mPlayer.Duration, mPlayer.CurrentPosition + SkipMs);
            return Task.CompletedTask;
        }

        /// <summary>Skips back (the player's rewind button).</summary>
        public Task PlayPrevious()
        {
            if (mPlayer != null)
                Position = Math.Max(0, mPlayer.CurrentPosition - SkipMs);
            return Task.CompletedTask;
        }

        // Saves progress, then Reset and Release free the player. The source is cleared and
        // Stopped is published even when there was no player.
        public void ResetPlayer()
        {
            if (mPlayer != null)
            {
                Preferences.Set("PODCAST_PROGRESS", mPlayer.CurrentPosition);
                mPlayer.Reset();
                mPlayer.Release();
                mPlayer = null;
            }
            mSource = null;
            UpdatePlaybackState(PlaybackStateCompat.StateStopped);
        }

        void UpdatePlaybackState(int state)
        {
            // Advertises play/pause and both skips; the position comes from the player, or 0
            // without one, at normal speed.
            mSession?.SetPlaybackState(new PlaybackStateCompat.Builder()
                .SetActions(PlaybackStateCompat.ActionPlayPause | PlaybackStateCompat.ActionSkipToNext | PlaybackStateCompat.ActionSkipToPrevious)
                .SetState(state, mPlayer?.CurrentPosition ?? 0, 1f).Build());
            // Playing fires only for the playing state; StatusChanged fires on every update.
            if (state == PlaybackStateCompat.StatePlaying)
                Playing?.Invoke(this, EventArgs.Empty);
            StatusChanged?.Invoke(this, EventArgs.Empty);
        }

        public override void OnDestroy()
        {
            // The player is freed before the session is deactivated.
            ResetPlayer();
            mSession.Active = false;
            base.OnDestroy();
        }

        // Returned by OnBind so in-process clients can reach the service instance itself.
        public class MediaPlayerServiceBinder : Binder
        {
            private PodcastService service;

            public MediaPlayerServiceBinder(PodcastService service)
            {
                this.service = service;
            }

            public PodcastService GetMediaPlayerService()
            {
                return service;
            }
        }
    }
}
