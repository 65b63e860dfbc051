using System.Collections.Generic;
using JallaTra.Core.Models;

namespace JallaTra.Android.Classes.Data
{
    /// <summary>A sport's podcasts, as a view model hands them to its observers.</summary>
    public class PodcastListWrapper : Java.Lang.Object
    {
        /// <summary>
        /// The Java.Lang.Object base lets the list be posted through MutableLiveData.
        /// </summary>
        public List<IFeedItem> podcasts { get; set; }
    }
}
