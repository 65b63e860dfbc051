using Android.Support.V4.Media;
using Android.Support.V4.Media.Session;

namespace JallaTra.Android.Classes.UI.Podcast2
{
    /// <summary>Told by the media controller when the session's episode or playback changes.</summary>
    public interface IMediaControllerCallback
    {
        void OnMetadataChanged(MediaMetadataCompat metadata);
        void OnPlaybackStateChanged(PlaybackStateCompat state);
    }
}
