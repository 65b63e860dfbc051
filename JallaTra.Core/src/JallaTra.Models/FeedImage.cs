/*
 * Pairs an image url with a separate link target.
 */
namespace JallaTra.Core.Models
{
    public class FeedImage : ModelObject, IFeedImage
    {
        public FeedImage(){ }

        public string url { get; set; }
        public string link { get; set; }
    }
}
