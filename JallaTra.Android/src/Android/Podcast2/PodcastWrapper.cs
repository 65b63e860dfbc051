/*
 * Wraps a list of feed items, which starts empty, in a Java.Lang.Object so it can be passed
 * wherever one is required.
 */
using System;
using System.Collections.Generic;
using Java.Lang;
using JallaTra.Core.Models;

namespace JallaTra.Android.Classes.UI.Podcast2
{
    public class PodcastWrapper : Java.Lang.Object
    {

        public List<IFeedItem> podcasts = new List<IFeedItem>();
        public PodcastWrapper()
        {
        }
    }
}
