using JallaTra.Core.Models;

namespace JallaTra.Android.Classes.UI.Podcast2
{
    /// <summary>Told when a podcast row is tapped.</summary>
    public interface IPodcastAdapterListener
    {
        void OnSelectedPodcast(IFeedItem podcast);
    }
}
