/*
 * Interfaces for feed entries. IFeedItem combines text and date fields, an IFeedImage, a media url
 * with duration, live, premium and core flags, and numeric ids. IFeedImage pairs a url with a
 * link.
 */
using System;
using Newtonsoft.Json;

namespace JallaTra.Core.Models
{
    public interface IFeedItem : IModelObject, IEquatable<IModelObject> {
            int post_type { get; set; }
        string Title { get; set; }
        string Link {get;set;}
        DateTime PubDate {get;set;}
        string Description {get;set;}

        IFeedImage Image {get;set;}
        string url {get;set;}
        string duration {get;set;}
        bool isLive {get;set;}
        bool isPremium {get;set;
        }
        int product_id { get; set; }
        int post_id { get; set; }
        bool isCore { get; set; }
        string author { get; set; }
    }

    public interface IFeedImage {
        string url { get; set; }
        string link { get; set; }
    }

    /// <summary>
    /// length is a string, like url and type, so numeric use needs parsing.
    /// </summary>
    public interface IFeedPodcastUrl {
        string url { get; set; }
        string length { get; set; }
        string type { get; set; }
    }
}
