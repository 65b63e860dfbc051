/*
 * Binds feed items to article rows in a RecyclerView and opens the tapped article. Inside an
 * ArticleListFragment, when the adapter is not marked non-core, binding the last row asks the
 * fragment for more articles. AddData appends items, while UpdateData and SetArticle replace the
 * list; both refresh on the UI thread.
 */
using System.Collections.Generic;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using JallaTra.Android.Classes.Utils;
using JallaTra.Core.Models;
using Square.Picasso;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace JallaTra.Android
{
	public class ArticleRecyclerAdapter : RecyclerView.Adapter
	{
		private Fragment mFragment;

		private List<IFeedItem> mFeedItems;

		private bool mIsNonCore;

		/// <summary>
		/// List size at the last GetMoreArticles request; zero until the first one.
		/// </summary>
		private int mMoreRequestedAt;

		public ArticleRecyclerAdapter(Fragment fragment, List<IFeedItem> feedItems, bool isNonCore)
		{
			this.mFragment = fragment;
			// A null list is replaced by an empty one so ItemCount and AddData work from the
			// start.
			this.mFeedItems = feedItems ?? new List<IFeedItem>();
			this.mIsNonCore = isNonCore;
		}

		public class ArticleViewHolder : RecyclerView.ViewHolder
		{
			public TextView title;
			public TextView description;
			public ImageView article_image;
			public ImageView premium_gear;

			public ArticleViewHolder(View itemView) : base(itemView)
			{
				this.title = itemView.FindViewById<TextView>(Resource.Id.article_title);
				this.description = itemView.FindViewById<TextView>(Resource.Id.article_description);
				this.article_image = itemView.FindViewById<ImageView>(Resource.Id.article_image);
				this.premium_gear = itemView.FindViewById<ImageView>(Resource.Id.premium_gear);
			}
		}

		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			View view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.article_item, parent, false);
			ArticleViewHolder holder = new ArticleViewHolder(view);
			// Reads AdapterPosition at click time, because a recycled holder shows different
			// positions over its life.
			view.Click += (sender, e) => OnClickArticle(holder.AdapterPosition);
			return holder;
		}

		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{
			ArticleViewHolder articleHolder = holder as ArticleViewHolder;
			IFeedItem item = this.mFeedItems[position];

			articleHolder.title.Text = item.Title;
			articleHolder.title.SetTextColor(item.isPremium ? Color.Rgb(169, 143, 79) : Color.Black);
			articleHolder.premium_gear.Visibility = item.isPremium ? ViewStates.Visible : ViewStates.Gone;
			// Description may be null; the HTML apostrophe entity is turned back into a quote.
			articleHolder.description.Text = (item.Description ?? "").Replace("&#039;", "'");
			// Without an image URL the app icon is loaded, so a recycled row never keeps an older
			// article's picture.
			if (item.Image != null && item.Image.url != null)
			{
				Picasso.With(articleHolder.article_image.Context).Load(item.Image.url).Into(articleHolder.article_image);
			}
			else
			{
				Picasso.With(articleHolder.article_image.Context).Load(Resource.Drawable.JallaTra_appicon).Into(articleHolder.article_image);
			}

			ArticleListFragment listFragment = this.mFragment as ArticleListFragment;
			// Requests more once per list size: with 20 items, binding position 19 sets this to 20
			// and calls GetMoreArticles; rebinding row 19 before new items arrive finds Count
			// still 20 and does nothing, and once AddData grows the list to 40, row 39 triggers
			// the next request.
			if (listFragment != null && !this.mIsNonCore && position == this.mFeedItems.Count - 1 && this.mFeedItems.Count != this.mMoreRequestedAt)
			{
				this.mMoreRequestedAt = this.mFeedItems.Count;
				listFragment.GetMoreArticles();
			}
		}

		void OnClickArticle(int position)
		{
			IFeedItem item = this.mFeedItems[position];
			ArticleListFragment listFragment = this.mFragment as ArticleListFragment;
			// Inside an article list the fragment opens the item; anywhere else the article detail
			// screen starts from the hosting activity.
			if (listFragment != null)
			{
				listFragment.StartWebViewActivity(item.post_id);
			}
			else
			{
				Utilities.StartArticleWebViewActivity(this.mFragment.Activity, item.post_id);
			}
		}

		public override int ItemCount
		{
			get
			{
				return this.mFeedItems.Count;
			}
		}

		public void UpdateData(List<IFeedItem> feedItems)
		{
			// Keeps the caller's list itself, so later changes to it show here; the refresh runs
			// on the UI thread and is skipped when the fragment has no activity.
			this.mFeedItems = feedItems;
			this.mFragment.Activity?.RunOnUiThread(() => NotifyDataSetChanged());
		}

		public void AddData(List<IFeedItem> feedItems)
		{
			// Appends to the current list, which may be the very list a caller passed to
			// UpdateData.
			this.mFeedItems.AddRange(feedItems);
			this.mFragment.Activity?.RunOnUiThread(() => NotifyDataSetChanged());
		}

		public void SetArticle(List<IFeedItem> articles)
		{
			UpdateData(articles);
		}
	}
}
