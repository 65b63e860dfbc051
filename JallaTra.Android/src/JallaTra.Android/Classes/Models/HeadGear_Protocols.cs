/*
 * Shared contracts for the Android layer. Cell holders bind their subviews from a parent view and
 * reset themselves for reuse, and list cell holders add a divider view and an item update.
 * Delegate types cover selection, menu, playback, web view page and error callbacks, and cover
 * reloads. An enum numbers the stat sorting columns.
 */
using System;
using Android.App;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.Button;
using JallaTra.Core.Models;

namespace JallaTra.Android
{
    public interface ICellHolder
    {
        void SetSubviewsFromParentView(View parentView);
        void PrepareForReuse();
    }

    public interface IListCellHolder<T> : ICellHolder
    {
        View DividerView { get; set; }
        void UpdateWithItem(T item);
    }

    public delegate void SiteSelected(ISite site);
    public delegate void GenericSelected(IStringObject site);
    public delegate void MenuItemClicked(SideMenuItem item);
    /// <summary>
    /// These three delegates share EventHandler's signature but are distinct types, so one cannot
    /// be assigned to another without wrapping.
    /// </summary>
    public delegate void StatusChangedEventHandler(object sender, EventArgs e);
    public delegate void PlayingEventHandler(object sender, EventArgs e);
    public delegate void BufferingEventHandler(object sender, EventArgs e);
    public delegate void PageStarted(global::Android.Webkit.WebView view, string url, global::Android.Graphics.Bitmap favicon);
    public delegate void PageFinished(global::Android.Webkit.WebView view, string url);
    public delegate void ReceivedError(global::Android.Webkit.WebView view, global::Android.Webkit.IWebResourceRequest request, global::Android.Webkit.WebResourceError error);
    public delegate void ReceivedTitle(global::Android.Webkit.WebView view, string title);
    public delegate void ProgressChanged(global::Android.Webkit.WebView view, int newProgress);
    public delegate void CoverReloadedEventHandler(object sender, System.EventArgs e);
    public delegate void SportSelected(ISport sport);
    /// <summary>
    /// The enum has no access modifier, so it is internal to this assembly. Its values are fixed
    /// from 0 to 6, so stored integers keep their meaning even if members are reordered.
    /// </summary>
    enum StatSortingColumns : int {
        FLOOR = 0,
        CEILING = 1,
        PROJ_PTS = 2,
        PTS_PER_SALARY = 3,
        STAT = 4,
        DEVIATION = 5,
        SALARY = 6
    }
}
