/*
 * Shows a list of feed items as RecyclerView rows, each with a title, a description, premium
 * styling and an image loaded through Glide, and gives every row a click listener. The adapter's
 * list is the state that all members share. SetPodcasts and UpdateData replace it, AddData extends
 * it, and each then refreshes the whole view; UpdateData and AddData run that refresh on the host
 * activity's UI thread. When the last row is bound and the host is a PodcastFragment, the adapter
 * asks it for more data, which gives paging. The nested listener either plays or downloads the
 * item after a premium entitlement check, or, when the host is SingleSportHomeFragment, moves to
 * the podcast tab.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.Navigation;
using AndroidX.RecyclerView.Widget;
using Bumptech.Glide;
using Bumptech.Glide.Load.Resource.Bitmap;
using Bumptech.Glide.Request;
using Java.Lang;
using Java.Lang.Reflect;
using System;
using System.Collections.Generic;
using System.Linq;
using JallaTra.Core.Models;
using JallaTra.Core.Networking;
using JallaTra.Core.Data;
using JallaTra.Android.Classes.Fragments.HomePage;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace JallaTra.Android.Classes.UI.Podcasts
{
    public class PodcastRecyclerViewAdapter : RecyclerView.Adapter
    {

        /// <summary>
        /// The list passed in is stored by reference, so AddData appends to the caller's own list
        /// object.
        /// </summary>
        List<IFeedItem> mFeedItems = new List<IFeedItem>();
        /// <summary>
        /// Set only when a fragment was given; UpdateData and AddData post their refresh through
        /// it.
        /// </summary>
        Activity mActivity;

        Fragment mPodcastFragment;
        public PodcastRecyclerViewAdapter(List<IFeedItem> feedItems, Fragment podcastFragment)
        {
            this.mFeedItems = feedItems;
            this.mPodcastFragment = podcastFragment;

            if (mPodcastFragment != null)
            {
                mActivity = mPodcastFragment.Activity;
            }
        }

        public void SetPodcasts(List<IFeedItem> podcasts)
        {
            mFeedItems = podcasts;
            NotifyDataSetChanged();
        }
        /// <summary>
        /// A null entry is skipped, so the recycled view keeps whatever it last showed.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var viewHolder = holder as PodcastViewHolder;

            if (mFeedItems[position] != null)
            {
                // Both branches set the colour and the badge visibility, because recycled holders
                // would otherwise keep the styling of an earlier row.
                if (mFeedItems[position].isPremium)
                {
                    viewHolder.title.SetTextColor(global::Android.Graphics.Color.Rgb(169, 143, 79));
                    viewHolder.premium_gear.Visibility = ViewStates.Visible;
                }
                else
                {
                    viewHolder.title.SetTextColor(global::Android.Graphics.Color.Black);
                    viewHolder.premium_gear.Visibility = ViewStates.Gone;
                }

                viewHolder.title.Text = mFeedItems[position].Title;
                // Turns the HTML numeric entity for an apostrophe back into a plain apostrophe.
                viewHolder.description.Text = mFeedItems[position].Description.Replace("&#039;", "\'");

                // Uses the placeholder when there is no Image or its url is null; only remote
                // images get 10-pixel rounded corners.
                if (mFeedItems[position].Image != null)
                {
                    if (mFeedItems[position].Image.url == null)
                    {
                        Glide.With(viewHolder.podcast_image.Context).Load(Resource.Drawable.placeholder_logo).Into(viewHolder.podcast_image);
                    }
                    else
                    {
                        Glide.With(viewHolder.podcast_image.Context).Load(mFeedItems[position].Image.url).Apply(new RequestOptions().Transform(new RoundedCorners(10))).Into(viewHolder.podcast_image);
                    }
                }
                else
                {
                    Glide.With(viewHolder.podcast_image.Context).Load(Resource.Drawable.placeholder_logo).Into(viewHolder.podcast_image);
                }



                // A new listener is made on every bind and captures the current position.
                viewHolder.ItemView.SetOnClickListener(new OnClickPodcast(this, mPodcastFragment, position));


                var mFragment = mPodcastFragment as PodcastFragment;

                // With 20 items, binding position 19 calls loadMoreData; other host fragment types
                // never trigger it.
                if (mFragment != null && position == (mFeedItems.Count - 1))
                {
                    mFragment.loadMoreData();
                }



            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var viewId = Resource.Layout.adapter_podcast_item;
            return new PodcastViewHolder(LayoutInflater.From(parent.Context)
                    .Inflate(viewId, parent, false));
        }

        public override int ItemCount
        {
            get
            {
                // A null list reports zero rows.
                if (mFeedItems == null)
                    return 0;

                return mFeedItems.Count;
            }
        }


        /// <summary>
        /// Picks its action at construction from the type of the host fragment.
        /// </summary>
        public class OnClickPodcast : Java.Lang.Object, View.IOnClickListener
        {
            int position;
            PodcastRecyclerViewAdapter adapter;

            Fragment fragment;
            MainActivity activity;
            PodcastFragment mPodcastFragment;
            public OnClickPodcast(PodcastRecyclerViewAdapter adapter, Fragment podcastFragment, int position)
            {
                this.position = position;
                this.adapter = adapter;
                // For the home host, the fragment field stays null, so OnClick navigates instead
                // of playing; a new PodcastFragment is built for the item.
                if (podcastFragment is SingleSportHomeFragment)
                {
                    activity = podcastFragment.Activity as MainActivity;
                    mPodcastFragment = new PodcastFragment(adapter.GetItemAtPosition(position), null, true);
                }
                else
                {
                    // Both fields hold the same cast, which is null when the host is not a
                    // PodcastFragment.
                    this.fragment = podcastFragment as PodcastFragment;
                    mPodcastFragment = podcastFragment as PodcastFragment;
                }
            }
            public void OnClick(View v)
            {
                int _position = position;
                // True only when the listener was built with a PodcastFragment host.
                if (fragment is PodcastFragment)
                {
                    Classes.Utils.EventLogger.Logger.logEvent("podcast_page_podcast_clicked");
                    play(_position);
                }
                else
                {
                    activity.RunOnUiThread(() =>
                    {
                        Classes.Utils.EventLogger.Logger.logEvent("home_page_podcast_clicked");
                        Navigation.FindNavController(v).Navigate(Resource.Id.bottom_podcast);
                    });
                }
            }

            /// <summary>
            /// Resets the player and shows the title, then treats urls containing "mixlr" as live
            /// streams and every other url as a download.
            /// </summary>
            void play(int position)
            {
                PodcastFragment podcastFragment = fragment as PodcastFragment;

                IFeedItem podcastItem = adapter.GetItemAtPosition(position);

                podcastFragment?.ResetPlayer();
                if (podcastFragment != null)
                    podcastFragment.mPodcastTitle.SetText(podcastItem.Title);

                if (podcastItem.url.Contains("mixlr"))
                {
                    if (podcastItem.isPremium)
                    {
                        // The user is entitled if they own the item's product id; core items also
                        // accept the main incentives.
                        bool hasSub = DataManager.Manager.hasProductWithId(podcastItem.product_id);
                        if (!hasSub && podcastItem.isCore)
                            hasSub = DataManager.Manager.hasMainIncentives();

                        if (hasSub)
                        {
                            // In this path mPodcastFragment is the same object as podcastFragment.
                            mPodcastFragment.PlayPauseLive(podcastItem);
                            return;
                        }
                        else
                        {
                            if (podcastFragment != null)
                                podcastFragment.PremiumPrompt();
                        }
                    }
                    else
                    {
                        mPodcastFragment.PlayPauseLive(podcastItem);
                        return;
                    }
                }
                else
                {
                    if (podcastItem.isPremium)
                    {
                        // The id is the last hyphen-separated part of Link, so "show-episode-42"
                        // gives "42". It is saved before the entitlement check, so it is stored
                        // even when the premium prompt appears.
                        string podcastId = podcastItem.Link.Split("-").Last();

                        Xamarin.Essentials.Preferences.Set("PODCAST_ID", podcastId);

                        bool hasSub = DataManager.Manager.hasProductWithId(podcastItem.product_id);
                        if (!hasSub && podcastItem.isCore)
                            hasSub = DataManager.Manager.hasMainIncentives();
                        if (hasSub)
                        {
                            // Premium downloads start only after the entitlement check passes.
                            mPodcastFragment.StartDownload(podcastItem, true);
                            return;
                        }
                        else
                        {
                            if (podcastFragment != null)
                                podcastFragment.PremiumPrompt();

                        }
                    }
                    else
                    {
                        // Free downloads store the same id under the same preference key before
                        // starting.
                        string podcastId = podcastItem.Link.Split("-").Last();

                        Xamarin.Essentials.Preferences.Set("PODCAST_ID", podcastId);
                        mPodcastFragment.StartDownload(podcastItem, true);

                    }
                }
            }
        }

        /// <summary>
        /// Matches on a substring of Link and returns the first hit, or null when the list is null
        /// or nothing matches.
        /// </summary>
        public IFeedItem GetFeedItemById(string id)
        {
            return mFeedItems?.Find(item => item != null && item.Link != null && item.Link.Contains(id));
        }

        /// <summary>
        /// Replaces the list reference and posts the refresh to the UI thread, so it can be called
        /// from a background thread.
        /// </summary>
        public void UpdateData(List<IFeedItem> feedItems)
        {
            this.mFeedItems = feedItems;
            this.mActivity.RunOnUiThread(() =>
            {
                this.NotifyDataSetChanged();
            });

        }

        /// <summary>
        /// Appends to the current list, creating one when it is null, and then refreshes every row
        /// instead of only the inserted range.
        /// </summary>
        public void AddData(List<IFeedItem> podcastItemList)
        {
            if (this.mFeedItems == null)
                this.mFeedItems = new List<IFeedItem>();

            foreach (IFeedItem mPodcast in podcastItemList)
            {
                this.mFeedItems.Add(mPodcast);
            }
            this.mActivity.RunOnUiThread(() =>
            {
                this.NotifyDataSetChanged();
            });


        }

        /// <summary>
        /// Returns the adapter's own list, not a copy.
        /// </summary>
        public List<IFeedItem> GetCurrentData()
        {
            return mFeedItems;
        }

        public IFeedItem GetItemAtPosition(int position)
        {
            // Returns null for a null or empty list; any other out-of-range position throws
            // ArgumentOutOfRangeException from the list indexer.
            if (mFeedItems == null || mFeedItems.Count == 0)
                return null;

            return mFeedItems[position];
        }

    }
}
