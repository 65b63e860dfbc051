/*
 * Runs the premium screen, which has three panes: an article list of offers fetched for the
 * preferred site and sport, a fixed tool list that navigates to tool screens, and an in-page web
 * view that renders one article. Headless sport and site selector fragments report choices, which
 * update the preferred sport or site in DataManager. updatePageWithSportSite then re-runs the
 * access check and reloads data. Data loading runs getLists on a background task, with model list
 * swaps and list notifications posted to the UI thread. The layout fields are set only in
 * OnViewCreated, so the update path depends on the view having been created.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Net;
using Newtonsoft.Json;
using Resource = JallaTra.Android.Resource;
using System.Threading.Tasks;
using Android.Graphics;
using Android.Webkit;
using JallaTra.Core.Models;
using AndroidX.Navigation;
using Uri = Android.Net.Uri;




namespace JallaTra.Android
{
	public partial class PremiumFragment : BaseModelListFragment<Offer, PremiumArticleCellHolder, PremiumArticleListAdapter>
	{
        private LinearLayout incentivesLayout;
        private LinearLayout mainLayout;
        private LinearLayout webViewLayout;
        private ListView toolList;
        private ListView articleList;

        List<Offer> offerList = new List<Offer>();

        private Classes.Fragments.CVR.CVRListFragment cvrFragment;
		private Classes.Fragments.ProjectedOwnership.ProjectedOwnershipListFragment projOwnFragment;
		private Classes.Fragments.WrCbMatchup.WrCbMatchupListFragment wrCbMatchupFragment;

		private MainTabActivity mActivity;
		GrindersLiveFeed live_feed = new GrindersLiveFeed();
		private bool isTool = false;
		private AndroidX.Navigation.NavController navController;
	

		public override bool OnOptionsItemSelected(IMenuItem item)
		{

			int id = item.ItemId;
			// Only the kit calculator item is handled here. It records 2 as MainTabActivity's
			// previousPage before navigating, and every other item falls through to the base
			// handler.
			if (id == Resource.Id.optionmenu_kit_calculator)
			{
				((MainTabActivity)Activity).previousPage = 2;  
				Navigation.FindNavController(View).Navigate(Resource.Id.contestKitCalcFragment);
				return true;

			}
			else
			{
				return base.OnOptionsItemSelected(item);
			}
		}
		/// <summary>
		/// Resolves Post's properties against camelCase JSON names when openArticle deserializes an
		/// article.
		/// </summary>
		static JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings
		{
			ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver()
		};
		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

		
			// Needed for OnOptionsItemSelected to receive the kit calculator item.
			HasOptionsMenu = true;

            // Both selectors are added with only a tag and no container, so neither takes a place
            // in this layout. SportSelectionFragment puts its spinner into the options menu
            // instead.
            AddSportSelectionFragment();
            AddSiteSelectionFragment();

            live_feed = getOnAirCheck();

            // Null if the host activity is not a MainTabActivity, because the cast uses as.
            this.mActivity = this.Activity as MainTabActivity;
		}

		public override void OnResume ()
		{
			base.OnResume ();
			EventLogger.Logger.setCurrentScreen(this.Activity, "PremiumPage");
		}

        // Site Selection

        private void OnSiteSelected(ISite site)
        {
            // The site id arrives as a long and is narrowed to int for the lookup.
            updateSiteId((int)site.Id);
        }

        private void AddSiteSelectionFragment()
        {
            var fragment = new SiteSelectionFragment();
            // The handler is subscribed before the commit, so it is already in place when the
            // child can first raise a selection.
            fragment.SiteSelected += OnSiteSelected;

            var transaction = ChildFragmentManager.BeginTransaction();
            transaction.Add(fragment, "site_selection_fragment");
            transaction.Commit();
        }
        // End Site Selection

        // Sport Selection

        private void OnSportSelected(ISport sport)
        {

            updateSportId((int)sport.Id);
       


        }

        private void AddSportSelectionFragment()
        {
            var fragment = new SportSelectionFragment();
            fragment.SportSelected += OnSportSelected;

            var transaction = ChildFragmentManager.BeginTransaction();
            transaction.Add(fragment, "sport_selection_fragment");
            transaction.Commit();
        }

        // End Sport Selection

        public void updatePageWithSportSite (long sport, long site)
		{

			// With no signed-in user, logs an upsell event and navigates to the log-in screen with
			// the main app product ids. A user with a product for the preferred site and sport
			// sees the main layout; otherwise it is hidden. The check reads DataManager's
			// preferred site and sport, not the sport and site arguments, which only go to the
			// tool fragments below.
			if (DataManager.Manager.thisUser == null) {
				AnalyticsManager.Manager.SendEvent("UIActions", "android_premium_upsell_login_page_message_shown", null);
				Bundle bundle = new Bundle();
				bundle.PutStringArrayList("PRODUCT_IDS", Constants.GetMainAppProductIds());
				bundle.PutString("PACKAGE_NAME", "com.example.lineups");
                var controller = Navigation.FindNavController(View);
                controller.Navigate(Resource.Id.contestLogInFragment, bundle);
            } else if (DataManager.Manager.checkForProductIdBySiteAndSport((int)DataManager.Manager.PreferredSite.Id, (int)DataManager.Manager.PreferredSport.Id, false) == true) {
				this.mainLayout.SetVisibility(ViewStates.Visible);
			} else {
				this.mainLayout.SetVisibility(ViewStates.Gone);
				AnalyticsManager.Manager.SendEvent("UIActions", "android_premium_upsell_no_access_page_message_shown", null);
			}
         
			// The reload runs in every branch, including after navigating to the log-in screen.
			UpdateData();
         
			// Each tool fragment is refreshed only when its field is non-null.
			if(this.cvrFragment != null) this.cvrFragment.updatePageWithSportSite(sport, site);
			if(this.projOwnFragment != null) this.projOwnFragment.updatePageWithSportSite(sport, site);
			if(this.wrCbMatchupFragment != null) this.wrCbMatchupFragment.updatePageWithSportSite(sport, site);
		}

		public void updateSportId(int sport_id)
		{
			// GetSport resolves the id into the sport object that becomes the preferred sport. The
			// page refresh then reads it back from DataManager.
			DataManager.Manager.PreferredSport = DataManager.Manager.GetSport(sport_id);
			updatePageWithSportSite (DataManager.Manager.PreferredSport.Id, DataManager.Manager.PreferredSite.Id);
		}

		public void updateSiteId(int my_site_id)
		{
			DataManager.Manager.PreferredSite = DataManager.Manager.GetSite(my_site_id);
			updatePageWithSportSite (DataManager.Manager.PreferredSport.Id, DataManager.Manager.PreferredSite.Id);
		}

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// The base result is discarded. The returned view is inflated from activity_premium
			// without attaching it to the container.
			base.OnCreateView (inflater, container, savedInstanceState);
            return inflater.Inflate(Resource.Layout.activity_premium, container, false);
		}

		public override void OnListItemClick (ListView l, View v, int position, long id)
		{
			base.OnListItemClick (l, v, position, id);

			// Indexes the article adapter's model list by the clicked row. Only when isTool is
			// false does the click open the article named by that offer's post_id.
			Offer wasCliked = ListAdapter.ModelObjects [position];

			if (!isTool) {
				openArticle (wasCliked.post_id);
			}
		}



		private void openArticle(long? post_id)
		{
            // An offer without a post_id opens nothing and leaves the panes unchanged.
            if (post_id == null) {
				return;
			}
			// Switches from the main pane to the web view pane. The replaceView button reverses
			// this swap.
			webViewLayout.SetVisibility(ViewStates.Visible);
            mainLayout.SetVisibility(ViewStates.Gone);
            Button replaceView = (Button)View.FindViewById(Resource.Id.replaceView);
			Button backButton = (Button)View.FindViewById (Resource.Id.backButton);

            replaceView.Click += delegate {
                webViewLayout.SetVisibility(ViewStates.Gone);
                mainLayout.SetVisibility(ViewStates.Visible);
            };

            WebView web_view = (WebView)View.FindViewById(Resource.Id.articleReplaceWebView);

			// The fetch continues on a background thread. Parsing happens there, and all view work
			// is posted to the UI thread below.
			DataManager.Manager.getPostWithId ((int)post_id).ContinueWith((t) => {
				string result = t.Result;
				try{
					// The response is a JSON object whose data property holds the post. That
					// property is turned back into text and deserialized as Post.
					var dobj = Newtonsoft.Json.JsonConvert.DeserializeObject(result, typeof(Newtonsoft.Json.Linq.JObject));

					Post p = Newtonsoft.Json.JsonConvert.DeserializeObject<Post>(((Newtonsoft.Json.Linq.JObject)dobj).GetValue("data").ToString(), DefaultSerializerSettings);

					PostResults post = p.results;
					Activity.RunOnUiThread(() => {

						string body = post.parsed_text;
						// Removes the player-popup class attribute from the article markup and
						// keeps the elements themselves.
						body =  body.Replace("class=\"player-popup\"", "");
						// The title and user fields are HTML-encoded before they go into the
						// header markup, while the article body is inserted as it is.
						string title = System.Net.WebUtility.HtmlEncode(post.title);

						string timestamps = "";
						string timestamps_last_updated = "";
						// Both times are parsed from the post's strings and compared with the
						// current UTC time.
						DateTime update_time = DateTime.Parse( post.updated_at);
						DateTime create_time = DateTime.Parse(post.created_at);

						DateTime current_time = DateTime.UtcNow;
						TimeSpan diff = current_time.Subtract(create_time);
						TimeSpan diff_update = current_time.Subtract(update_time);

						// Shows only the largest non-zero unit. A post created 2 days 5 hours ago
						// reads "Created 2 days ago.", one created 3 hours 40 minutes ago reads
						// "Created 3 hours ago.", and anything under an hour is shown in minutes.
						if(diff.Days > 0)
						{
							timestamps = "Created " + diff.Days.ToString () + " days ago. ";
						} else if(diff.Hours>0)
						{
							timestamps = "Created " + diff.Hours.ToString () + " hours ago. ";
						} else
						{
							timestamps = "Created " + diff.Minutes.ToString () + " minutes ago. ";
						}

						if(diff_update.Days > 0)
						{
							timestamps_last_updated = "Last Updated " + diff_update.Days.ToString () + " days ago.";
						} else if(diff_update.Hours>0)
						{
							timestamps_last_updated = "Last Updated " + diff_update.Hours.ToString () + " hours ago.";
						} else
						{
							timestamps_last_updated = "Last Updated " + diff_update.Minutes.ToString () + " minutes ago.";
						}

						// Closes the article element that the header inserted below opens.
						body = body + "</article>";

						// Each Insert at index 0 puts its text before everything already there, so
						// the page ends up in the reverse order of these calls. The final order
						// is: settings script, stylesheet, components script, global script,
						// socket script, post script, this header, the body and the closing tag.
						body = body.Insert (0, @"<div class=""c70""><article class=""blk article"" data-role=""taggable""><div class=""title""><h1>" + title + 
							@"</h1><div class=""meta""><img class=""img avatar"" src=""https://assets.example/avatars/user_" + post.author_id + @".jpg"" /><div class=""article-meta""><p><a href=""https://portal.example/profiles/" 
							+ System.Net.WebUtility.HtmlEncode(post.user.username) + @""">" + System.Net.WebUtility.HtmlEncode(post.user.name) + "<span>(" + System.Net.WebUtility.HtmlEncode(post.user.username) + @")</span></a>" + @"<a href=""http://twitter.com/" + System.Net.WebUtility.HtmlEncode(post.user.twitter_username) + @""" class=""icn-twitter""></a></p><span><span>" + timestamps 
							+ timestamps_last_updated + @"</span></span></div></div></div>");

						body = body.Insert (0, @"<script type=""text/javascript"" src=""https://assets.example/js/_postShow.js""></script>");

						body = body.Insert (0, "<script src=\"https://assets.example/js/socket.io.min.js\"></script>");

						body = body.Insert (0, @"<script src = ""https://assets.example/js/_global.js""></script>");

						body = body.Insert (0, @"<script type=""text/javascript"" src=""https://assets.example/js/components/dist/_components.js""></script>");

						body = body.Insert (0, @"<link rel = ""stylesheet"" type = ""text/css"" href = ""https://assets.example/css/_global.css"">");

						// Defines the page globals $live and $rgu ahead of every other script,
						// because it is inserted last and so comes first.
						body = body.Insert (0, @"<script type = ""text/javascript"" >var $live = false; $rgu = { 'products': [], 'groups':  [], 'defaultSite': 'fanduel', 'defaultSport': 'nfl' }</script>");

						string mime = "text/html";
						string encoding = "utf-8";

                        // A plain WebViewClient keeps link navigation inside this WebView instead
                        // of handing it to another app.
                        web_view.SetWebViewClient(new WebViewClient());
						web_view.Settings.JavaScriptEnabled = true;

						// With the portal origin as the base URL, relative links and script
						// requests resolve against that site.
						web_view.LoadDataWithBaseURL ("https://portal.example", body, mime, encoding, "https://portal.example");

                        // The back button reloads the same assembled page, which returns to the
                        // article after the user navigates away inside the WebView.
                        backButton.Click += delegate {
                            web_view.SetWebViewClient(new WebViewClient());
                            web_view.Settings.JavaScriptEnabled = true;

                            web_view.LoadDataWithBaseURL("https://portal.example", body, mime, encoding, "https://portal.example");
                        };

					});
				}catch(Exception) {
									
				}
			});
		}

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);
            // The navigation controller is found through the activity's frameLayout host, not
            // through this fragment's view. loadTool and the access check below both use it.
            navController = Navigation.FindNavController(Activity, Resource.Id.frameLayout);



            // The screen name combines the preferred site's name and the sport's hashtag, so both
            // must already be set.
            AnalyticsManager.Manager.SetScreen("Premium-"+ DataManager.Manager.PreferredSite.Name + "-" + DataManager.Manager.PreferredSport.Hashtag);
			incentivesLayout = (LinearLayout)view.FindViewById(Resource.Id.incentives_layout);
			mainLayout = (LinearLayout)view.FindViewById(Resource.Id.main_layout);
			webViewLayout = (LinearLayout)view.FindViewById(Resource.Id.webview_layout);
			toolList = (ListView)view.FindViewById(Resource.Id.tool_list);
			articleList = (ListView)view.FindViewById(Resource.Id.articleList);
			Button toolsListButton = (Button)view.FindViewById(Resource.Id.toolsListButton);
			Button articleListButton = (Button)view.FindViewById(Resource.Id.articleListButton);
			Button incentivesButton = (Button)view.FindViewById(Resource.Id.incentivesButton);

            PremiumArticleListAdapter myPremiumArticleListAdapter;
            // The tool list gets its own adapter instance, separate from the base class's
            // ListAdapter, which backs the article list.
            myPremiumArticleListAdapter = new PremiumArticleListAdapter (Context, Resource.Layout.premium_article_cell);
            Offer offer1 = new Offer();
            offer1.name = "Consensus Value Rankings";
            offer1.description = "Aggregated point/$ rankings from our top experts";
            offer1.icon = "icn-trophy";
            // These Ids are the keys loadTool switches on: 0 opens the value rankings tool and 1
            // opens projected ownership.
            offer1.Id =0;

            Offer offer2 = new Offer();
            offer2.name = "Projected Ownership";
            offer2.description = "Ownership Projections for GPPs";
            offer2.icon = "icn-refresh";
            offer2.Id = 1;

            
            List<Offer> myListOffer2 = new List<Offer>();
            myListOffer2.Add(offer1);
               myListOffer2.Add(offer2);
            
            myPremiumArticleListAdapter.activity = this.Activity;
            myPremiumArticleListAdapter.listActivity = this;
            // Sized to the two tool rows so each holder can record itself by its position.
            myPremiumArticleListAdapter.cellArray = new PremiumArticleCellHolder[myListOffer2.Count];
            myPremiumArticleListAdapter.ModelObjects.Clear();
            myPremiumArticleListAdapter.ModelObjects = myListOffer2;

          

            toolList.Adapter = myPremiumArticleListAdapter;
            // The null-conditional skips the notification when no activity is attached.
            Activity?.RunOnUiThread(() => {
                myPremiumArticleListAdapter.NotifyDataSetInvalidated();
                myPremiumArticleListAdapter.NotifyDataSetChanged();
            });

            toolList.ItemClick += delegate (object sender, AdapterView.ItemClickEventArgs e)
            {
                // Looks up the offer by row in this adapter's own list, so e.Position 0 or 1 maps
                // to offer1 or offer2.
                Offer wasCliked = myPremiumArticleListAdapter.ModelObjects[e.Position];
					loadTool(wasCliked);
            };

            incentivesButton.Click += delegate {
				AnalyticsManager.Manager.SetScreen("JallatraIncentivesUrl");
				// Opens the incentives page in whichever app handles viewing that URI, outside
				// this app.
				var uri = Uri.Parse("https://portal.example/incentives");
				var intent = new Intent(Intent.ActionView, uri);
				StartActivity(intent);
			};

			// sets buttons to click on buttons to change to tool list
			toolsListButton.Click += delegate {
				toolList.SetVisibility(ViewStates.Visible);
				articleList.SetVisibility(ViewStates.Gone);
			};
			// sets buttons to click on buttons to change to article list
			articleListButton.Click += delegate {
				toolList.SetVisibility(ViewStates.Gone);
                articleList.SetVisibility(ViewStates.Visible);
            };


            // Initial state: the article list is shown, while the tool list, web view and
            // incentives panes are hidden. The two list buttons only toggle between the lists.
            toolList.SetVisibility(ViewStates.Gone);
            articleList.SetVisibility(ViewStates.Visible);
            webViewLayout.SetVisibility(ViewStates.Gone);
            incentivesLayout.SetVisibility(ViewStates.Gone);

			// Same access check as updatePageWithSportSite, with two differences. A signed-in user
			// without a product for the preferred site and sport is also sent to the log-in screen
			// with the product ids, and navigation goes through navController.
			if (DataManager.Manager.thisUser == null) {
				AnalyticsManager.Manager.SendEvent("UIActions", "android_premium_upsell_login_page_message_shown", null);
				Bundle bundle = new Bundle();
				bundle.PutStringArrayList("PRODUCT_IDS", Constants.GetMainAppProductIds());
				bundle.PutString("PACKAGE_NAME", "com.example.lineups");
				this.navController.Navigate(Resource.Id.contestLogInFragment, bundle);
			} else if (DataManager.Manager.checkForProductIdBySiteAndSport((int)DataManager.Manager.PreferredSite.Id, (int)DataManager.Manager.PreferredSport.Id, false) == true) {
                this.mainLayout.SetVisibility(ViewStates.Visible);
			} else {
				//if upsell
				Bundle bundle = new Bundle();
				bundle.PutStringArrayList("PRODUCT_IDS", Constants.GetMainAppProductIds());
				bundle.PutString("PACKAGE_NAME", "com.example.lineups");
				this.navController.Navigate(Resource.Id.contestLogInFragment, bundle);
				this.mainLayout.SetVisibility(ViewStates.Gone);
				AnalyticsManager.Manager.SendEvent("UIActions", "android_premium_upsell_no_access_page_message_shown", null);
			}
		}

		private void loadTool (Offer offer)
		{
            // Dispatches on the offer Id, and Ids other than 0, 1 and 2 do nothing. Case 2 creates
            // wrCbMatchupFragment first, so the page update passes the current sport and site to
            // it before navigating.
            long selected = offer.Id;
			switch(selected)
            {
				case 0:
					navController.Navigate(Resource.Id.cvrFragment);
                    break;
				case 1:
					//use below to call projectedOwnershipFragment
					navController.Navigate(Resource.Id.projectedOwnershipFragment);
                    break;
				case 2:
                    this.wrCbMatchupFragment = new Classes.Fragments.WrCbMatchup.WrCbMatchupListFragment ();
					this.updatePageWithSportSite (DataManager.Manager.PreferredSport.Id, DataManager.Manager.PreferredSite.Id);
                    navController.Navigate(Resource.Id.wrCbMatchupFragment);
					
						break;
			}

		}

		/// <summary>
		/// Runs on the background task started by UpdateData, so getOffersForSiteAndSport is called
		/// there. The tool list is rebuilt with the same two fixed offers as in OnViewCreated. The
		/// article adapter gets the offers for the preferred site and sport in the order they are
		/// returned.
		/// </summary>
		private void getLists ()
		{
			Offer offer1 = new Offer();
			offer1.name = "Consensus Value Rankings";
			offer1.description = "Aggregated point/$ rankings from our top experts";
			offer1.icon = "icn-trophy";
			offer1.Id = 0;

			Offer offer2 = new Offer();
			offer2.name = "Projected Ownership";
			offer2.description = "Ownership Projections for GPPs";
			offer2.icon = "icn-refresh";
			offer2.Id = 1;

            List<Offer> myList3 = new List<Offer>();
			myList3.Add (offer1);
			myList3.Add (offer2);

			Activity?.RunOnUiThread(() => {
				// The cast requires OnViewCreated to have set a PremiumArticleListAdapter on
				// toolList.
				var rowsAdapter = (PremiumArticleListAdapter)this.toolList.Adapter;

				rowsAdapter.cellArray = new PremiumArticleCellHolder[myList3.Count];
				rowsAdapter.ModelObjects.Clear();
				rowsAdapter.ModelObjects = myList3;

				((PremiumArticleListAdapter)this.toolList.Adapter).NotifyDataSetInvalidated();
				((PremiumArticleListAdapter)this.toolList.Adapter).NotifyDataSetChanged();
			});

			// Article Stuff starts here
			offerList = DataManager.Manager.getOffersForSiteAndSport (DataManager.Manager.PreferredSite.Id, DataManager.Manager.PreferredSport.Id);

			ListAdapter.imageList.Clear();

			// Copies the offers in the order returned; nothing here reorders them.
			var sortedList = offerList.ToList();
			List<Offer> myList2 = new List<Offer>();
			for (int i = 0; i < sortedList.Count; i++)
			{
				Offer post = sortedList[i];
				myList2.Add(post);
			}

			ListAdapter.activity = this.Activity;
			ListAdapter.listActivity = this;
			// cellArray is replaced here on the background thread, while the model list swap is
			// posted to the UI thread.
			ListAdapter.cellArray = new PremiumArticleCellHolder[myList2.Count];

			Activity?.RunOnUiThread(() => {
				ListAdapter.ModelObjects.Clear();

				// Assigns a fresh copy, so later changes to myList2 do not reach the adapter.
				ListAdapter.ModelObjects = myList2.ToList();
			});
		}

		public override int ContentViewResourceId
		{
			get
			{
				return Resource.Layout.activity_premium;
			}
		}

		/// <summary>
		/// Same cell layout as the tool list adapter built in OnViewCreated, so tool rows and
		/// article rows share one layout.
		/// </summary>
		public override int CellResourceId
		{
			get
			{
				return Resource.Layout.premium_article_cell;
			}
		}

		/// <summary>
		/// Captures Activity before the task starts, so the continuation posts to the activity
		/// present at call time. The continuation runs whether getLists succeeds or throws. Because
		/// getLists posts its model swap to the UI thread first, these notifications are queued
		/// after that swap.
		/// </summary>
		public override Task UpdateData ()
		{
            var act = Activity;

			return Task.Run(() => {
					getLists();
			}).ContinueWith(task => {
                act?.RunOnUiThread(() =>
                {
					ListAdapter.NotifyDataSetInvalidated();
					ListAdapter.NotifyDataSetChanged();
				});
			});
		}
	}
}
