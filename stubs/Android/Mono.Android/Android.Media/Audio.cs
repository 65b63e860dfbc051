// Stand-in for Mono.Android (Android.Media): audio focus (always granted), audio attributes, metadata keys.

namespace Android.Media
{
    public enum AudioFocus { None = 0, Gain = 1, LossTransientCanDuck = -3, LossTransient = -2, Loss = -1 }
    public enum AudioFocusRequest { Failed = 0, Granted = 1, Delayed = 2 }
    public enum Stream { Music = 3 }

    public sealed partial class AudioAttributes : Java.Lang.Object
    {
        public sealed partial class Builder : Java.Lang.Object
        {
            readonly AudioAttributes a = new AudioAttributes();
            /// <summary>
            /// The stream type is dropped here, while Android stores it in the built attributes.
            /// </summary>
            public Builder SetLegacyStreamType(Stream s) => this;
            public AudioAttributes Build() => a;
        }
    }

    public sealed partial class AudioFocusRequestClass : Java.Lang.Object
    {
        public AudioManager.IOnAudioFocusChangeListener Listener { get; private set; }
        public sealed partial class Builder : Java.Lang.Object
        {
            readonly AudioFocusRequestClass r = new AudioFocusRequestClass();
            public Builder(AudioFocus focusGain) { }
            public Builder SetAudioAttributes(AudioAttributes a) => this;
            public Builder SetOnAudioFocusChangeListener(AudioManager.IOnAudioFocusChangeListener l) { r.Listener = l; return this; }
            public AudioFocusRequestClass Build() => r;
        }
    }

    public partial class AudioManager : Java.Lang.Object
    {
        public partial interface IOnAudioFocusChangeListener { void OnAudioFocusChange(AudioFocus focusChange); }

        /// <summary>Who holds audio focus (the one phone has one focus).</summary>
        public static IOnAudioFocusChangeListener FocusHolder { get; private set; }

        public AudioFocusRequest RequestAudioFocus(AudioFocusRequestClass request) => Take(request.Listener);
        public AudioFocusRequest RequestAudioFocus(IOnAudioFocusChangeListener l, Stream streamType, AudioFocus durationHint) => Take(l);
        public AudioFocusRequest AbandonAudioFocus(IOnAudioFocusChangeListener l)
        {
            if (FocusHolder == l) FocusHolder = null;
            return AudioFocusRequest.Granted;
        }

        static AudioFocusRequest Take(IOnAudioFocusChangeListener l)
        {
            var old = FocusHolder;
            FocusHolder = l;
            // The requested duration is ignored, so the previous holder always gets Loss. Android
            // sends LossTransient or LossTransientCanDuck for transient requests.
            if (old != null && old != l) old.OnAudioFocusChange(AudioFocus.Loss);
            return AudioFocusRequest.Granted;
        }
    }

    public sealed partial class MediaMetadata : Java.Lang.Object
    {
        public const string MetadataKeyTitle = "android.media.metadata.TITLE";
        public const string MetadataKeyArtist = "android.media.metadata.ARTIST";
        public const string MetadataKeyDuration = "android.media.metadata.DURATION";
        public const string MetadataKeyAlbumArtUri = "android.media.metadata.ALBUM_ART_URI";
    }
}
