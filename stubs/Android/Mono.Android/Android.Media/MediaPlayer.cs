// Stand-in for Mono.Android (Android.Media.MediaPlayer): no audio; records state, source and a position that
// advances while playing, so the device can show the player.
using System;
using Android.Content;
using Android.StandIn;

namespace Android.Media
{
    public partial class MediaPlayer : Java.Lang.Object
    {
        public partial interface IOnCompletionListener { void OnCompletion(MediaPlayer mp); }

        /// <summary>Length (ms) every prepared source is taken to have; the device may change it.</summary>
        public static int SourceDuration = 30 * 60 * 1000;

        public string State { get; private set; } = "Idle";
        public string DataSource { get; private set; }
        public event EventHandler Prepared;
        public event EventHandler Completion;

        IOnCompletionListener completionListener;
        int basePosition, duration;
        long startedAt = -1;

        public static MediaPlayer Create(Context context, Android.Net.Uri uri)
        {
            var p = new MediaPlayer();
            p.SetDataSource(context, uri);
            p.Prepare();
            return p;
        }

        public bool IsPlaying => State == "Started";
        public int Duration => duration;
        public int CurrentPosition => (int)Math.Min(duration, basePosition + (startedAt < 0 ? 0 : MainLooper.Now - startedAt));

        public void SetDataSource(Context context, Android.Net.Uri uri) => SetDataSource(uri?.ToString());
        public void SetDataSource(string path)
        {
            if (State != "Idle") throw new InvalidOperationException("MediaPlayer: " + State);
            DataSource = path;
            State = "Initialized";
        }

        public void Prepare()
        {
            if (State != "Initialized" && State != "Stopped") throw new InvalidOperationException("MediaPlayer: " + State);
            // Every source gets SourceDuration, while Android reads the real length from the
            // media.
            duration = SourceDuration;
            basePosition = 0;
            State = "Prepared";
            Prepared?.Invoke(this, EventArgs.Empty);
        }

        public void PrepareAsync() => MainLooper.Post(Prepare);

        public void Start()
        {
            if (IsPlaying) return;
            if (State != "Prepared" && State != "Paused" && State != "PlaybackCompleted") throw new InvalidOperationException("MediaPlayer: " + State);
            if (State == "PlaybackCompleted") basePosition = 0;
            State = "Started";
            startedAt = MainLooper.Now;
            MainLooper.Post(Complete, duration - basePosition);
        }

        void Complete()
        {
            if (!IsPlaying || CurrentPosition < duration) return;
            Halt("PlaybackCompleted");
            basePosition = duration;
            completionListener?.OnCompletion(this);
            Completion?.Invoke(this, EventArgs.Empty);
        }

        void Halt(string state)
        {
            basePosition = CurrentPosition;
            startedAt = -1;
            State = state;
        }

        public void Pause() { if (IsPlaying) Halt("Paused"); }
        /// <summary>
        /// Stop works from any state here. Android raises an error when stop is called in Idle, in
        /// Initialized or after release.
        /// </summary>
        public void Stop() { Halt("Stopped"); basePosition = 0; }

        public void SeekTo(int msec)
        {
            bool playing = IsPlaying;
            var state = State;
            Halt(state);
            basePosition = Math.Max(0, Math.Min(duration, msec));
            if (playing) { State = "Paused"; Start(); }
        }

        public void Reset() { Halt("Idle"); basePosition = duration = 0; DataSource = null; }
        public void Release() { Halt("End"); }

        public void SetOnCompletionListener(IOnCompletionListener listener) => completionListener = listener;
    }
}
