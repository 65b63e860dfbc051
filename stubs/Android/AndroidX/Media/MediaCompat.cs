// Stand-in for Xamarin.AndroidX.Media (Android.Support.V4.Media names kept by the binding): metadata and
// media browser. The browser "connects" by creating the named MediaBrowserServiceCompat in-process.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Support.V4.Media.Session;

namespace Android.Support.V4.Media
{
    public partial class MediaDescriptionCompat : Java.Lang.Object
    {
        public string Title { get; internal set; }
        public string Subtitle { get; internal set; }
        public Android.Net.Uri IconUri { get; internal set; }
    }

    public partial class MediaMetadataCompat : Java.Lang.Object
    {
        public const string MetadataKeyTitle = "android.media.metadata.TITLE";
        public const string MetadataKeyArtist = "android.media.metadata.ARTIST";
        public const string MetadataKeyDuration = "android.media.metadata.DURATION";
        public const string MetadataKeyAlbumArtUri = "android.media.metadata.ALBUM_ART_URI";

        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public long GetLong(string key) => values.TryGetValue(key, out var v) && v is long l ? l : 0;
        public string GetString(string key) => values.TryGetValue(key, out var v) ? v as string : null;

        public MediaDescriptionCompat Description
        {
            get
            {
                var art = GetString(MetadataKeyAlbumArtUri);
                return new MediaDescriptionCompat
                {
                    Title = GetString(MetadataKeyTitle),
                    Subtitle = GetString(MetadataKeyArtist),
                    IconUri = string.IsNullOrEmpty(art) ? null : Android.Net.Uri.Parse(art)
                };
            }
        }

        public sealed partial class Builder : Java.Lang.Object
        {
            readonly MediaMetadataCompat m = new MediaMetadataCompat();
            public Builder PutString(string key, string value) { m.values[key] = value; return this; }
            public Builder PutLong(string key, long value) { m.values[key] = value; return this; }
            /// <summary>
            /// This stub hands back the one instance the builder keeps writing to, so a later Put
            /// changes metadata that was already built. The library's build makes a new object.
            /// </summary>
            public MediaMetadataCompat Build() => m;
        }
    }

    public partial class MediaBrowserCompat : Java.Lang.Object
    {
        readonly Context context;
        readonly ComponentName component;
        readonly ConnectionCallback callback;
        readonly Bundle hints;
        AndroidX.Media.MediaBrowserServiceCompat service;

        public MediaBrowserCompat(Context context, ComponentName serviceComponent, ConnectionCallback callback, Bundle rootHints)
        {
            this.context = context; component = serviceComponent; this.callback = callback; hints = rootHints;
        }

        public bool IsConnected { get; private set; }
        public MediaSessionCompat.Token SessionToken => IsConnected ? service.SessionToken : throw new InvalidOperationException("not connected");

        /// <summary>Binds the service (created if not running) and reports the connection on the main looper, as Android.</summary>
        public void Connect()
        {
            Android.StandIn.MainLooper.Post(() =>
            {
                // A second Connect is silently ignored here. The library throws
                // IllegalStateException when connect is called while already connecting or
                // connected.
                if (IsConnected) return;
                service = AndroidX.Media.MediaBrowserServiceCompat.Bind(context, component);
                if (service == null || service.OnGetRoot(context.PackageName, 0, hints) == null) { callback?.OnConnectionFailed(); return; }
                IsConnected = true;
                callback?.OnConnected();
            });
        }

        public partial class ConnectionCallback : Java.Lang.Object
        {
            public virtual void OnConnected() { }
            public virtual void OnConnectionFailed() { }
            public virtual void OnConnectionSuspended() { }
        }
    }
}

namespace Android.Support.V4.Media.Session
{
    public sealed partial class PlaybackStateCompat : Java.Lang.Object
    {
        public const long ActionStop = 1, ActionPause = 2, ActionPlay = 4, ActionRewind = 8, ActionSkipToPrevious = 16,
            ActionSkipToNext = 32, ActionFastForward = 64, ActionSeekTo = 256, ActionPlayPause = 512;
        public const int StateNone = 0, StateStopped = 1, StatePaused = 2, StatePlaying = 3, StateError = 7;

        public int State { get; private set; }
        public long Position { get; private set; }
        public float PlaybackSpeed { get; private set; }
        public long LastPositionUpdateTime { get; private set; }

        public sealed partial class Builder : Java.Lang.Object
        {
            readonly PlaybackStateCompat s = new PlaybackStateCompat();
            /// <summary>
            /// The actions mask is dropped here. The library's builder stores it for the built
            /// state.
            /// </summary>
            public Builder SetActions(long actions) => this;
            public Builder SetState(int state, long position, float playbackSpeed)
            {
                s.State = state; s.Position = position; s.PlaybackSpeed = playbackSpeed;
                s.LastPositionUpdateTime = Android.OS.SystemClock.ElapsedRealtime();
                return this;
            }
            public PlaybackStateCompat Build() => s;
        }
    }

    public partial class MediaSessionCompat : Java.Lang.Object
    {
        internal readonly List<MediaControllerCompat.Callback> controllerCallbacks = new List<MediaControllerCompat.Callback>();
        internal Callback callback;
        internal MediaMetadataCompat metadata;
        internal PlaybackStateCompat state;

        /// <summary>The sessions created so far (the device shows the player from them).</summary>
        public static readonly List<MediaSessionCompat> Sessions = new List<MediaSessionCompat>();

        public MediaSessionCompat(Android.Content.Context context, string tag)
        {
            Tag = tag;
            SessionToken = new Token(this);
            Controller = new MediaControllerCompat(context, SessionToken);
            lock (Sessions) Sessions.Add(this);
        }

        public string Tag { get; }
        public bool Active { get; set; }
        public Token SessionToken { get; }
        public MediaControllerCompat Controller { get; }

        public void SetCallback(Callback cb) => callback = cb;

        public void SetMetadata(MediaMetadataCompat m)
        {
            metadata = m;
            // Controller callbacks run at once on the calling thread here. The library delivers
            // them through a handler.
            foreach (var c in controllerCallbacks.ToArray()) c.OnMetadataChanged(m);
        }

        public void SetPlaybackState(PlaybackStateCompat s)
        {
            state = s;
            foreach (var c in controllerCallbacks.ToArray()) c.OnPlaybackStateChanged(s);
        }


        public sealed partial class Token : Java.Lang.Object
        {
            internal readonly MediaSessionCompat session;
            internal Token(MediaSessionCompat s) { session = s; }
        }

        public abstract partial class Callback : Java.Lang.Object
        {
            public virtual void OnPlay() { }
            public virtual void OnPause() { }
            public virtual void OnStop() { }
            public virtual void OnSeekTo(long pos) { }
            public virtual void OnPlayFromUri(Android.Net.Uri uri, Android.OS.Bundle extras) { }
        }
    }

    public sealed partial class MediaControllerCompat : Java.Lang.Object
    {
        static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Android.App.Activity, MediaControllerCompat> byActivity =
            new System.Runtime.CompilerServices.ConditionalWeakTable<Android.App.Activity, MediaControllerCompat>();

        readonly MediaSessionCompat session;

        public MediaControllerCompat(Android.Content.Context context, MediaSessionCompat.Token token) { session = token.session; }

        public static MediaControllerCompat GetMediaController(Android.App.Activity activity) =>
            activity != null && byActivity.TryGetValue(activity, out var c) ? c : null;

        public static void SetMediaController(Android.App.Activity activity, MediaControllerCompat controller) =>
            byActivity.AddOrUpdate(activity, controller);

        public MediaMetadataCompat Metadata => session.metadata;
        public PlaybackStateCompat PlaybackState => session.state;
        public TransportControls GetTransportControls() => new Controls(session);

        public void RegisterCallback(Callback cb) { if (!session.controllerCallbacks.Contains(cb)) session.controllerCallbacks.Add(cb); }
        public void UnregisterCallback(Callback cb) => session.controllerCallbacks.Remove(cb);

        public abstract partial class Callback : Java.Lang.Object
        {
            public virtual void OnMetadataChanged(MediaMetadataCompat metadata) { }
            public virtual void OnPlaybackStateChanged(PlaybackStateCompat state) { }
        }

        public abstract partial class TransportControls : Java.Lang.Object
        {
            public abstract void Play();
            public abstract void Pause();
            public abstract void Stop();
            public abstract void SeekTo(long pos);
            public abstract void PlayFromUri(Android.Net.Uri uri, Android.OS.Bundle extras);
        }

        sealed class Controls : TransportControls
        {
            readonly MediaSessionCompat s;
            public Controls(MediaSessionCompat s) { this.s = s; }
            /// <summary>
            /// The session callback runs synchronously on the caller's thread here. The library
            /// posts transport commands to the session's handler.
            /// </summary>
            public override void Play() => s.callback?.OnPlay();
            public override void Pause() => s.callback?.OnPause();
            public override void Stop() => s.callback?.OnStop();
            public override void SeekTo(long pos) => s.callback?.OnSeekTo(pos);
            public override void PlayFromUri(Android.Net.Uri uri, Android.OS.Bundle extras) => s.callback?.OnPlayFromUri(uri, extras);
        }
    }
}
