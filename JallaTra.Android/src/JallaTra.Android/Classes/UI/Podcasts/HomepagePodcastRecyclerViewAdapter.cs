/*
 * Feeds podcast items into a homepage RecyclerView using HomepagePodcastViewHolder rows. The list
 * is swapped by SetPodcasts and UpdateData or appended to by AddData. The last two post
 * NotifyDataSetChanged through the fragment's activity on the UI thread, so they need the adapter
 * to have been built with a fragment that had an activity. Each bound row shows the title, the
 * description, a Glide thumbnail and premium styling, and tapping it logs an event and follows a
 * fixed navigation action to the podcast screen.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Graphics;
using Android.Views;
using AndroidX.Fragment.App;
using AndroidX.Navigation;
using AndroidX.RecyclerView.Widget;
using Bumptech.Glide;
using Bumptech.Glide.Load.Resource.Bitmap;
using Bumptech.Glide.Request;
using JallaTra.Core.Models;
using static Android.Views.View;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace JallaTra.Android.Classes.UI.Podcasts
{
    public class HomepagePodcastRecyclerViewAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Replaced by the constructor argument, so it may be null; ItemCount and AddData handle
        /// that case.
        /// </summary>
        private List<IFeedItem> mFeedItems = new List<IFeedItem>();
        Activity mActivity;
        Fragment mPodcastFragment;


        public HomepagePodcastRecyclerViewAdapter(List<IFeedItem> feedItems, Fragment podcastFragment)
        {
            mFeedItems = feedItems;
            mPodcastFragment = podcastFragment;
            if (mPodcastFragment != null)
            {
                // Captured once at construction; a null fragment leaves it null.
                mActivity = mPodcastFragment.Activity;
            }

        }

        public void SetPodcasts(List<IFeedItem> podcasts)
        {
            mFeedItems = podcasts;
            NotifyDataSetChanged();
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var ph = holder as HomepagePodcastViewHolder;
            // A null entry leaves the row showing whatever it was last bound to.
            if (mFeedItems[position] != null)
            {

                if (mFeedItems[position].isPremium)
                {
                    ph.title.SetTextColor(Color.Rgb(169, 143, 79));
                    ph.premium_gear.Visibility = ViewStates.Visible;
                }
                else
                {
                    ph.title.SetTextColor(Color.Black);
                    ph.premium_gear.Visibility = ViewStates.Gone;
                }
                ph.title.Text = mFeedItems[position].Title;
                // Only the &#039; entity becomes an apostrophe; other HTML entities stay as
                // written, unlike PodcastViewHolder, which decodes them all.
                ph.description.Text = mFeedItems[position].Description.Replace("&#039;", "'");
                if (mFeedItems[position].Image != null)
                {
                    if (mFeedItems[position].Image.url == null)
                    {
                        Glide.With(ph.podcast_image.Context)
                        .Load(Resource.Drawable.rg_gradient_logo)
                        .Into(ph.podcast_image);
                    }
                    else
                    {
                        Glide.With(ph.podcast_image.Context)
                        .Load(mFeedItems[position].Image.url)
                        .Apply(new RequestOptions().Transform(new RoundedCorners(10)))
                        .Into(ph.podcast_image);
                    }
                }
                else
                {
                    Glide.With(ph.podcast_image.Context)
                        .Load(Resource.Drawable.rg_gradient_logo)
                        .Into(ph.podcast_image);
                }

                // Setting a new listener on each bind replaces the previous one, so handlers do
                // not stack on recycled rows.
                ph.ItemView.SetOnClickListener(new OnClickPodcast(this, mPodcastFragment, position));
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            int viewLayoutResource = Resource.Layout.podcast_homepage_recyclerview_item;
            return new HomepagePodcastViewHolder(LayoutInflater.From(parent.Context).Inflate(viewLayoutResource, parent, false));
        }

        public override int ItemCount
        {
            get
            {
                // A null list counts as empty.
                return mFeedItems == null ? 0 : mFeedItems.Count;
            }
        }

        public IFeedItem GetFeedItemById(string id)
        {
            // Matches by substring of Link, so an id of "42" also matches a link containing "142";
            // the first match in list order wins, and no match gives null.
            return mFeedItems?.Find((IFeedItem item) => item != null && item.Link != null && item.Link.Contains(id));
        }

        public void UpdateData(List<IFeedItem> feedItems)
        {
            mFeedItems = feedItems;
            // The list reference is stored, not copied, and the refresh is posted to the UI
            // thread, so this can be called from a background thread.
            mActivity.RunOnUiThread(() => NotifyDataSetChanged());
        }

        /// <summary>
        /// Appends in order to the list held now, which may be the caller's list passed in earlier;
        /// a null list is replaced by a new one first.
        /// </summary>
        public void AddData(List<IFeedItem> podcastItemList)
        {
            if (mFeedItems == null)
            {
                mFeedItems = new List<IFeedItem>();
            }
            foreach (IFeedItem item in podcastItemList)
            {
                mFeedItems.Add(item);
            }

            mActivity.RunOnUiThread(() => NotifyDataSetChanged());
        }

        public List<IFeedItem> GetCurrentData()
        {
            return mFeedItems;
        }

        public IFeedItem GetItemAtPosition(int position)
        {

            // An empty or null list gives null; otherwise the position must be within range.
            if (mFeedItems == null || mFeedItems.Count == 0)
                return null;

            return mFeedItems[position];
        }

        /// <summary>
        /// Captures the activity only when the fragment is a SingleSportHomeFragment, and OnClick
        /// needs that activity to post its work.
        /// </summary>
        public class OnClickPodcast : Java.Lang.Object, IOnClickListener
        {
            int position;
            HomepagePodcastRecyclerViewAdapter adapter;
            Fragment fragment;
            Activity activity;

            public OnClickPodcast(HomepagePodcastRecyclerViewAdapter adapter, Fragment podcastFragment, int position)
            {
                this.position = position;
                this.adapter = adapter;
                if (podcastFragment is Classes.Fragments.HomePage.SingleSportHomeFragment)
                {
                    activity = podcastFragment.Activity;
                }
            }
            public void OnClick(View v)
            {
                activity.RunOnUiThread(() =>
                {
                    EventLogger.Logger.logEvent("home_page_podcast_clicked");

                    // The navigation controller is found from the tapped view, so the row must sit
                    // inside a navigation host that defines this action.
                    Navigation.FindNavController(v)
                   .Navigate(Resource.Id.action_singleNewsFeedHomeFragment_to_podcastFragment);
                });
            }
        }
    }
}
