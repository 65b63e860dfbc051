/*
 * Connects a media session to a single MediaPlayer. Session transport callbacks (play from URI,
 * play, pause, stop, seek) drive the player, and each player change is published back to the
 * session as a PlaybackStateCompat, plus metadata when a new item loads. OnPlayFromUri records the
 * URI and marks it new. OnPlay then requests audio focus and, only when focus is granted,
 * activates the session, creates the player if needed, loads the new source synchronously and
 * starts it. The shared newMedia flag decides whether the next play reloads the source or resumes
 * the current one.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Media;
using Android.Support.V4.Media.Session;
using Android.Views;
using Android.Views.Accessibility;
using AndroidX.Core.App;
using AndroidX.Media;
using AndroidX.Media.App;
using AndroidX.RecyclerView.Widget;
using Java.Lang;
using Java.Net;
using Bumptech.Glide;
using Bumptech.Glide.Load.Resource.Bitmap;
using Bumptech.Glide.Request;
using JallaTra.Android.Classes;
//using JallaTra.Android.Classes.Fragments.Main;
//using JallaTra.Android.Classes.UI.Header;
//using JallaTra.Core.Logging;
using JallaTra.Core.Models;
using JallaTra.Core.Networking;
using Xamarin.Essentials;
using static Android.Resource;
using Android.Support.V4.Media.Session;
using ApplicationClass = Android.App.Application;
using Android.Net;

namespace JallaTra.Android.Classes.UI.Podcast2
{
    public class PodcastMediaCallback : MediaSessionCompat.Callback,
        AudioManager.IOnAudioFocusChangeListener,
        MediaPlayer.IOnCompletionListener
    {

        /// <summary>
        /// Optional observer; every call to it in this class goes through ?., so null is allowed.
        /// </summary>
        public IPodcastMediaListener listener;
        Context context;
        MediaSessionCompat mediaSession;
        MediaPlayer mediaPlayer;
        global::Android.Net.Uri mediaUri;
        /// <summary>
        /// True when mediaUri still has to be loaded into the player; set by setNewMedia, after a
        /// stop and after a failed prepare, and cleared by PrepareMedia.
        /// </summary>
        bool newMedia;
        /// <summary>
        /// Extras from the last OnPlayFromUri with a different URI, read by PrepareMedia for title,
        /// artist and art; null means the session's current metadata is kept.
        /// </summary>
        global::Android.OS.Bundle mediaExtras;
        AudioFocusRequest focusRequest;
        /// <summary>
        /// Set only when this class creates the player, so a player passed to the constructor
        /// leaves it false and PrepareMedia then skips Reset, SetDataSource and Prepare.
        /// </summary>
        bool mediaNeedsPrepare;
        /// <summary>
        /// The player is optional; when omitted, InitializeMediaPlayer creates one on first play.
        /// </summary>
        public PodcastMediaCallback(Context context, MediaSessionCompat mediaSession, IPodcastMediaListener listener, MediaPlayer mediaPlayer = null)
        {
            this.context = context;
            this.mediaSession = mediaSession;
            this.mediaPlayer = mediaPlayer;
            this.listener = listener;
        }


        public override void OnPlayFromUri(global::Android.Net.Uri uri, Bundle extras)
        {
            base.OnPlayFromUri(uri, extras);

            // Replaying the same URI clears the extras so metadata stays as it is, and leaves
            // newMedia untouched. Example: play A, pause, play A again: PrepareMedia returns at
            // once and StartPlaying resumes at the paused position.
            if (mediaUri != null && mediaUri.Equals(uri))
            {
                mediaExtras = null;
            }
            else
            {
                mediaExtras = extras;
                setNewMedia(uri);
            }
            OnPlay();
        }

        public override void OnPlay()
        {
            base.OnPlay();
            // Without granted focus nothing happens: the session is not activated and no player is
            // created.
            if (EnsureAudioFocus())
            {
                mediaSession.Active = true;
                // Order matters: the player must exist before PrepareMedia loads into it, and
                // StartPlaying skips a null player, as after a failed prepare.
                InitializeMediaPlayer();
                PrepareMedia();
                StartPlaying();
            }
        }

        public override void OnStop()
        {
            base.OnStop();
            StopPlaying();
        }

        public override void OnPause()
        {
            base.OnPause();
            PausePlaying();
        }

        void setNewMedia(global::Android.Net.Uri uri)
        {
            newMedia = true;
            mediaUri = uri;
        }

        public override void OnSeekTo(long pos)
        {
            base.OnSeekTo(pos);
            // Null-safe before the first play; the state published below then carries the player's
            // new position.
            mediaPlayer?.SeekTo((int)pos);
            // Keeps the reported state (playing stays playing) but refreshes the position; with no
            // state yet, paused is reported.
            if (mediaSession.Controller.PlaybackState != null)
            {
                SetState(mediaSession.Controller.PlaybackState.State);
            }
            else
            {
                SetState(PlaybackStateCompat.StatePaused);

            }
        }

        public bool EnsureAudioFocus()
        {
            var audioManager = context.GetSystemService("audio") as AudioManager;
            AudioFocusRequest request;
            // Newer platforms take a request object built from focus type, attributes and this
            // listener; older ones use the stream-based overload.
            if (Build.VERSION.SdkInt > BuildVersionCodes.O)
            {
                request = audioManager.RequestAudioFocus(new AudioFocusRequestClass.Builder(AudioFocus.Gain)
                   .SetAudioAttributes(new AudioAttributes.Builder().SetLegacyStreamType(Stream.Music).Build())
                   .SetOnAudioFocusChangeListener(this)
                   .Build());
            }
            else
            {
                request = audioManager.RequestAudioFocus(this, Stream.Music, AudioFocus.Gain);
            }
            focusRequest = request;
            // Only Granted counts; any other result makes OnPlay do nothing.
            if (request == AudioFocusRequest.Granted)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        void RemoveAudioFocus()
        {
            var audioManager = context.GetSystemService("audio") as AudioManager;
            if (Build.VERSION.SdkInt > BuildVersionCodes.O)
            {
                audioManager.AbandonAudioFocus(this);
            }
            else
            {
                audioManager.AbandonAudioFocus(this);
            }
        }

        void InitializeMediaPlayer()
        {
            if (mediaPlayer == null)
            {
                mediaPlayer = new MediaPlayer();
                mediaPlayer.SetOnCompletionListener(this);
                mediaNeedsPrepare = true;
            }
        }

        void SetState(int state)
        {

            // Reported as the position when no player exists.
            long position = -1;
            if (mediaPlayer != null && mediaPlayer.CurrentPosition != null)
            {
                position = (long)mediaPlayer.CurrentPosition;
            }
            // Every state advertises the same set of actions, including skip and seek, at normal
            // speed 1.0.
            var stateBuilder = new PlaybackStateCompat.Builder()
                .SetActions(PlaybackStateCompat.ActionPlay | PlaybackStateCompat.ActionPause | PlaybackStateCompat.ActionStop | PlaybackStateCompat.ActionPlayPause | PlaybackStateCompat.ActionSkipToPrevious | PlaybackStateCompat.ActionSkipToNext | PlaybackStateCompat.ActionSeekTo)
                .SetState(state, position, 1.0f);

            mediaSession.SetPlaybackState(stateBuilder.Build());

            // The listener hears only about playing and paused, not stopped or error.
            if (state == PlaybackStateCompat.StatePlaying || state == PlaybackStateCompat.StatePaused)
            {
                listener?.OnStateChanged();
            }
        }
        void PrepareMedia()
        {
            // Clearing the flag first means a second OnPlay on the same item does not reload; the
            // catch below sets it back so a retry loads again.
            if (!newMedia)
            {
                return;
            }

            newMedia = false;
            if (mediaPlayer == null || mediaUri == null)
            {
                return;
            }
            if (mediaNeedsPrepare)
            {
                // Reset returns the player to idle so a new source can be set; Prepare blocks
                // until the source is ready.
                mediaPlayer.Reset();
                mediaPlayer.SetDataSource(context, mediaUri);
                try
                {
                    mediaPlayer.Prepare();
                }
                catch (Java.IO.IOException)
                {
                    // On a load failure the player is released and dropped, so the next OnPlay
                    // builds a new one and retries the same URI while the session shows an error.
                    mediaPlayer.Release();
                    mediaPlayer = null;
                    newMedia = true;
                    SetState(PlaybackStateCompat.StateError);
                    return;
                }
            }


            if (mediaExtras == null)
            {
                return;
            }
            var metadataBuilder = new MediaMetadataCompat.Builder();
            /* Set to show in system media controls */
            metadataBuilder.PutString(MediaMetadata.MetadataKeyTitle, mediaExtras.GetString(MediaMetadata.MetadataKeyTitle));
            metadataBuilder.PutString(MediaMetadata.MetadataKeyArtist, mediaExtras.GetString(MediaMetadata.MetadataKeyArtist));
            metadataBuilder.PutString(MediaMetadata.MetadataKeyAlbumArtUri, mediaExtras.GetString(MediaMetadata.MetadataKeyAlbumArtUri));
            // Read after Prepare, so the player can report the loaded item's length.
            metadataBuilder.PutLong(MediaMetadata.MetadataKeyDuration, (long)mediaPlayer.Duration);
            mediaSession.SetMetadata(metadataBuilder.Build());
        }
        void StartPlaying()
        {
            // Prevents a second Start; playing is published only after Start, so session and
            // player agree.
            if (mediaPlayer == null || mediaPlayer.IsPlaying)
            {
                return;
            }

            mediaPlayer.Start();
            SetState(PlaybackStateCompat.StatePlaying);
        }
        void PausePlaying()
        {
            // Focus is given up even when nothing is playing, and the listener is told in every
            // case.
            RemoveAudioFocus();
            if (mediaPlayer != null && mediaPlayer.IsPlaying)
            {
                mediaPlayer.Pause();
                SetState(PlaybackStateCompat.StatePaused);
            }
            listener?.OnPausePlaying();
        }
        void StopPlaying()
        {
            RemoveAudioFocus();
            if (mediaPlayer != null && mediaPlayer.IsPlaying)
            {
                mediaPlayer.Stop();
                // A stopped MediaPlayer must be prepared again before it can start, so the item is
                // marked new and the next OnPlay reloads it.
                newMedia = true;
                SetState(PlaybackStateCompat.StateStopped);
            }
            listener?.OnStopPlaying();
        }

        public void OnAudioFocusChange([GeneratedEnum] AudioFocus focusChange)
        {
            switch (focusChange)
            {
                case AudioFocus.Gain:
                    break;
                case AudioFocus.Loss:

                    break;
                case AudioFocus.LossTransientCanDuck:

                    break;
                case AudioFocus.LossTransient:
                    break;
                case AudioFocus.None:

                    break;

                default:
                    break;
            }
        }

        public void OnCompletion(MediaPlayer mp)
        {
            // At the end of an item the session shows paused rather than stopped, and newMedia
            // stays unset, so the next OnPlay starts the same player without reloading.
            if (mp != null)
            {
                SetState(PlaybackStateCompat.StatePaused);
            }
        }
    }
}
