using System.Collections.Generic;
using JallaTra.Core.Models;

namespace JallaTra.Android.Classes.Data
{
    /// <summary>A sport's articles, as a view model hands them to its observers.</summary>
    public class ArticleListWrapper : Java.Lang.Object
    {
        /// <summary>
        /// The Java.Lang.Object base lets the list be posted through MutableLiveData.
        /// </summary>
        public List<IFeedItem> articles { get; set; }
    }
}
