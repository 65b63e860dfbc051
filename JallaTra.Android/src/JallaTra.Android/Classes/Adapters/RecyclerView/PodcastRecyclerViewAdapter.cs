/*
 * Shows a podcast feed in a RecyclerView, binding each item's title, description, premium styling
 * and artwork, and attaching a click listener per row. On the podcast page a click plays or
 * downloads the item after a premium access check; from the single-sport home page a click only
 * logs and navigates to the podcast page. UpdateData swaps the item list and AddData appends to
 * it. Binding the last row of a PodcastFragment asks that fragment to load more.
 */
using System;
using Android;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using JallaTra.Android.Classes.Fragments.HomePage;
using JallaTra.Android.Classes.UI.Podcasts;
using AndroidX.Navigation;
using JallaTra.Android.Classes.Transformations;
using Square.Picasso;
using System.Linq;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace JallaTra.Android
{
	public class PodcastRecyclerViewAdapter : RecyclerView.Adapter
	{
		private Activity mActivity;

		private Fragment mPodcastFragment;

		/// <summary>
		/// Holds the caller's list reference rather than a copy, so AddData also appends to the
		/// list the caller passed in.
		/// </summary>
		private List<IFeedItem> mFeedItems = new List<IFeedItem>();

		public PodcastRecyclerViewAdapter(List<IFeedItem> feedItems, Fragment podcastFragment)
		{
			this.mFeedItems = feedItems;
			this.mPodcastFragment = podcastFragment;
			// mActivity stays null when no fragment is given, and UpdateData and AddData post
			// their refresh through it.
			if (this.mPodcastFragment != null)
			{
				this.mActivity = this.mPodcastFragment.Activity;
			}
		}

        public class OnClickPodcast : Java.Lang.Object, View.IOnClickListener
        {
            private int position;

            private PodcastRecyclerViewAdapter adapter;

            private Fragment fragment;

            private MainTabActivity activity;

            private PodcastFragment mPodcastFragment;

            private SettingsManager mSettingsManager = new SettingsManager();

            public OnClickPodcast(PodcastRecyclerViewAdapter adapter, Fragment podcastFragment, int position)
            {
                this.position = position;
                this.adapter = adapter;
                // Only this branch sets activity, and only the else branch sets fragment; OnClick
                // tells the two cases apart by whether fragment is a PodcastFragment.
                if ((object)podcastFragment is SingleSportHomeFragment)
                {
                    this.activity = podcastFragment.Activity as MainTabActivity;
                    this.mPodcastFragment = new PodcastFragment(adapter.GetItemAtPosition(position), null, true);
                }
                else
                {
                    this.fragment = podcastFragment as PodcastFragment;
                    this.mPodcastFragment = podcastFragment as PodcastFragment;
                }
            }

            public void OnClick(View v)
            {
                int position = this.position;
                if ((object)this.fragment is PodcastFragment)
                {
                    EventLogger.Logger.logEvent("podcast_page_podcast_clicked", null, null);
                    this.play(position);
                }
                else
                {
                    // Home-page clicks only log and navigate to the podcast screen, posted to the
                    // UI thread through the hosting MainTabActivity.
                    this.activity.RunOnUiThread(new Action(() =>
                    {
                        EventLogger.Logger.logEvent("home_page_podcast_clicked", null, null);
                        Navigation.FindNavController(v).Navigate(Resource.Id.podcast_fragment);
                    }));
                }
            }

            /// <summary>
            /// Plays a live stream or starts a download for the item at position. Premium items
            /// need either the item's own product or, for core items, the main incentives; without
            /// access the premium prompt is shown instead, but only when the host is a
            /// PodcastFragment.
            /// </summary>
            private void play(int position)
            {
                PodcastFragment podcastFragment = this.fragment as PodcastFragment;
                IFeedItem item = this.adapter.GetItemAtPosition(position);
                if (podcastFragment != null)
                {
                    podcastFragment.ResetPlayer();
                    podcastFragment.mPodcastTitle.SetText(item.Title);
                }

                // A url containing "mixlr" is handled as a live stream, which is played or paused
                // directly rather than downloaded.
                if (item.url.Contains("mixlr"))
                {
                    if (item.isPremium)
                    {
                        bool hasAccess = DataManager.Manager.hasProductWithId(item.product_id);
                        if (!hasAccess && item.isCore)
                        {
                            hasAccess = DataManager.Manager.hasMainIncentives();
                        }

                        if (hasAccess)
                        {
                            this.mPodcastFragment.PlayPauseLive(item);
                        }
                        else if (podcastFragment != null)
                        {
                            podcastFragment.PremiumPrompt();
                        }
                    }
                    else
                    {
                        this.mPodcastFragment.PlayPauseLive(item);
                    }
                }
                else if (item.isPremium)
                {
                    // The podcast id is the last hyphen-separated part of Link, e.g.
                    // "show-episode-42" gives "42"; a link with no hyphen yields the whole link.
                    // It is saved before the access check, so it is written even when access is
                    // then refused.
                    string id = item.Link.Split(new string[] { "-" }, System.StringSplitOptions.None).Last<string>();
                    this.mSettingsManager.Write<string>("PODCAST_ID", id);

                    bool hasAccess = DataManager.Manager.hasProductWithId(item.product_id);
                    if (!hasAccess && item.isCore)
                    {
                        hasAccess = DataManager.Manager.hasMainIncentives();
                    }

                    if (hasAccess)
                    {
                        this.mPodcastFragment.StartDownload(item, true);
                    }
                    else if (podcastFragment != null)
                    {
                        podcastFragment.PremiumPrompt();
                    }
                }
                else
                {
                    string id = item.Link.Split(new string[] { "-" }, System.StringSplitOptions.None).Last<string>();
                    this.mSettingsManager.Write<string>("PODCAST_ID", id);
                    this.mPodcastFragment.StartDownload(item, true);
                }
            }
        }

		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{
            // Null entries are skipped, leaving the holder's views and click listener as they
            // were.
            if (mFeedItems[position] != null)
            {
                PodcastViewHolder podcastViewHolder = holder as PodcastViewHolder;

                if (mFeedItems[position].isPremium)
                {
                    // Premium rows get a gold title colour and the premium gear icon; free rows
                    // reset both, which matters because holders are recycled between rows.
                    podcastViewHolder.title.SetTextColor(Color.Rgb(169, 143, 79));
                    podcastViewHolder.premium_gear.Visibility = ViewStates.Visible;
                }
                else
                {
                    podcastViewHolder.title.SetTextColor(Color.Black);
                    podcastViewHolder.premium_gear.Visibility = ViewStates.Gone;
                }

                podcastViewHolder.title.Text = mFeedItems[position].Title;
                // Turns the HTML entity for an apostrophe into a literal apostrophe; other
                // entities are left as they are.
                podcastViewHolder.description.Text = mFeedItems[position].Description.Replace("&#039;", "'");

                // Falls back to the app icon when the item has no image or the image has no url;
                // real artwork is loaded with rounded corners.
                if (mFeedItems[position].Image != null)
                {
                    if (mFeedItems[position].Image.url == null)
                    {
                        Picasso.With(podcastViewHolder.podcast_image.Context).Load(Resource.Drawable.JallaTra_appicon).Into(podcastViewHolder.podcast_image);
                    }
                    else
                    {
                        Picasso.With(podcastViewHolder.podcast_image.Context).Load(mFeedItems[position].Image.url)
                            .Transform(new RoundedCorner(20, 10)).Into(podcastViewHolder.podcast_image);
                    }
                }
                else
                {
                    Picasso.With(podcastViewHolder.podcast_image.Context).Load(Resource.Drawable.JallaTra_appicon).Into(podcastViewHolder.podcast_image);
                }

                // A fresh listener per bind captures the current position, so a recycled holder
                // does not keep its previous row's position.
                podcastViewHolder.ItemView.SetOnClickListener(new OnClickPodcast(this, this.mPodcastFragment, position));
                var fragment = this.mPodcastFragment as PodcastFragment;
                // Binding the last row on a PodcastFragment asks it for more data; this runs on
                // every bind of that row, not just the first.
                if (fragment != null && position == this.mFeedItems.Count - 1)
                {
                    fragment.loadMoreData();
                }
            }
		}

		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			View view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.podcast_item, parent, false);
			PodcastViewHolder result = new PodcastViewHolder(view);
			return result;
		}

		public override int ItemCount
		{
            get
            {
				if (this.mFeedItems == null)
				{
					return 0;
				}
				return this.mFeedItems.Count;
			}
		}

		/// <summary>
		/// Returns the first item whose Link contains id as a substring, so "4" would also match a
		/// link ending "-42"; null when nothing matches or the list is null.
		/// </summary>
		public IFeedItem GetFeedItemById(string id)
		{
            var result = this.mFeedItems?.Find((IFeedItem item) =>
            {
                return item.Link.Contains(id);
            });
            return result;
		}

		/// <summary>
		/// Replaces the list reference, then posts the refresh through the activity because
		/// RecyclerView change notifications must run on the UI thread.
		/// </summary>
		public void UpdateData(List<IFeedItem> feedItems)
		{
            this.mFeedItems = feedItems;
            this.mActivity.RunOnUiThread(delegate()
            {
                base.NotifyDataSetChanged();
            });
		}

		/// <summary>
		/// Appends each new item to the current list, creating it first if null, then posts one
		/// full refresh rather than an insert notification.
		/// </summary>
		public void AddData(List<IFeedItem> podcastItemList)
		{
			if (this.mFeedItems == null)
			{
				this.mFeedItems = new List<IFeedItem>();
			}
			foreach (IFeedItem item in podcastItemList)
			{
				this.mFeedItems.Add(item);
			}
			this.mActivity.RunOnUiThread(delegate()
			{
                base.NotifyDataSetChanged();
			});
		}

		public List<IFeedItem> GetCurrentData()
		{
			return this.mFeedItems;
		}

        /// <summary>
        /// Returns null for a null or empty list; an index outside a non-empty list still throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public IFeedItem GetItemAtPosition(int position)
        {
            IFeedItem result;
            if (this.mFeedItems != null && this.mFeedItems.Count != 0)
            {
                result = this.mFeedItems[position];
            }
            else
            {
                result = null;
            }
            return result;
        }
    }
}
