/*
 * Holds one feed entry with title, link, publication date, description, media url and duration,
 * live, premium and core flags, and post and product ids. Its constructor presets author to
 * "JallaTra", so an item keeps that author unless a caller sets another.
 */
using Newtonsoft.Json;
using System;
namespace JallaTra.Core.Models
{
    /// <summary>Data model for a JallaTra FeedItem</summary>
    public class FeedItem : ModelObject, IFeedItem
    {
        public int post_type { get; set; }
        public string Title { get; set; }
        public string Link { get; set; }
        public DateTime PubDate { get; set; }
        public string Description { get; set; }

        public string author { get; set; }

        public IFeedImage Image { get; set; }
        public string url { get; set; }
        public string duration { get; set; }
        public bool isLive { get; set; }
        public bool isPremium { get; set; }
        public int product_id { get; set; }
        public int post_id { get; set; }
        public bool isCore { get; set; }

        public FeedItem()
        {
            this.author = "JallaTra";
        }
    }
}
