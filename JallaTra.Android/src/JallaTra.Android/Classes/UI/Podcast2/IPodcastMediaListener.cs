namespace JallaTra.Android.Classes.UI.Podcast2
{
    /// <summary>Told by the media session callback when playback changes.</summary>
    public interface IPodcastMediaListener
    {
        void OnStateChanged();
        void OnPausePlaying();
        void OnStopPlaying();
    }
}
