/*
 * Shows a paged list of alerts that can be filtered by sport, by priority and by a search box, and
 * refreshed by a swipe. Two child selection fragments set currentSport and currentType; each
 * change resets currentPage to 1 and goes through UpdateData to updateSportAndPriority, which
 * builds the request path and calls GetAlertItems. GetAlertItems fetches a page and, on the UI
 * thread, either replaces the adapter's items or appends to them when isMore is set. The adapter
 * calls getMoreAlerts when its last cell is bound, and the shared progressDialog is shown before a
 * load and dismissed when it ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Views;
using AndroidX.SwipeRefreshLayout.Widget;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Widget;
using JallaTra.Core.Models;
using Android.App;
using System.Net;
using Android.Graphics.Drawables;
using Android.Content;
using Java.Util;
using Newtonsoft.Json;
using Android.Text;
using AndroidX.Fragment.App;
using AndroidX.Core.View;

namespace JallaTra.Android
{
	public partial class AlertListFragment : BaseModelListFragment<IResult, AlertCellHolder, AlertListAdapter>
	{
		/// <summary>
		/// Set in OnCreate only when DataManager finds the preferred sport's id, otherwise left
		/// null; the alert requests are built from currentSport, not from this value.
		/// </summary>
		private ISport _Sport;
		public ISport Sport 
		{ 
			get 
			{ 
				return _Sport; 
			}
			set 
			{ 
				_Sport = value; 
			} 
		}

		/// <summary>
		/// True while a page is loading; getMoreAlerts returns at once while it is set, and the
		/// continuation in GetAlertItems clears it whether the request fails or succeeds.
		/// </summary>
		public bool gettingAlerts = false;

		SwipeRefreshLayout refresher;

		// If type of load is more (pagination), getMoreAlerts sets isMore to true
		// GetAlertItems checks to see if isMore and activates appropriate logic
		private bool isMore = false;

		private EditText searchText;
		private LinearLayout searchLayout;

		/// <summary>
		/// Shared by every load: UpdateData and getMoreAlerts store the dialog they show here, and
		/// GetAlertItems dismisses whichever one is current, always on the UI thread.
		/// </summary>
		private ProgressDialog progressDialog;


		/// <summary>
		/// Toggled against ListView by the settings menu item, so it has to be assigned before that
		/// item is pressed because OnOptionsItemSelected reads its Visibility.
		/// </summary>
		public View settingsView { get; set; } 

		private IMenuItem settingsItem;

		public override void OnCreate(Bundle savedInstanceState)
		{ 
			base.OnCreate(savedInstanceState);

			var sport = DataManager.Manager.GetSport(DataManager.Manager.PreferredSport.Id);
			if (sport != null)
			{
				Sport = sport;
			}
			// Needed for the fragment's menu items, including the settings toggle, to reach
			// OnOptionsItemSelected.
			HasOptionsMenu = true;
			AddSportSelectionFragment();
			AddPrioritySelectionFragment();
		}

		public override void OnActivityCreated(Bundle savedInstanceState)
		{
			base.OnActivityCreated(savedInstanceState);


		}

		public override void OnResume()
		{
			base.OnResume();
		}



		/// <summary>
		/// The first entry "Priority" is a header that OnPrioritySelected ignores; any other name
		/// becomes currentType, and "All" is lowered to "all", which GetAlertItems sends as an
		/// empty alert type.
		/// </summary>
		private void AddPrioritySelectionFragment()
		{
			List<IStringObject> objects = new List<IStringObject>();
			var first = new StringObject();
			first.name = "Priority";
			objects.Add(first);
			var second = new StringObject();
			second.name = "All";
			objects.Add(second);
			var third = new StringObject();
			third.name = "Urgent";
			objects.Add(third);
			var fourth = new StringObject();
			fourth.name = "Important";
			objects.Add(fourth);
			var fifth = new StringObject();
			fifth.name = "Noteworthy";
			objects.Add(fifth);

			var prioritySelector = new GenericSelectionFragment(objects,
				2131558405,
				2131296614);
			prioritySelector.GenericSelected += OnPrioritySelected;

			var ft = ChildFragmentManager.BeginTransaction();
			ft.Add(prioritySelector, "priority_selection_fragment");
			ft.Commit();
		}

		/// <summary>
		/// Same shape as the priority list; a chosen name becomes currentSport, which
		/// updateSportAsync lowers into the path, so "All" gives tags/all/alerts.
		/// </summary>
		private void AddSportSelectionFragment()
		{
			List<IStringObject> objects = new List<IStringObject>();
			var first = new StringObject();
			first.name = "Sport";
			objects.Add(first);
			var second = new StringObject();
			second.name = "All";
			objects.Add(second);
			var third = new StringObject();
			third.name = "NFL";
			objects.Add(third);
			var fourth = new StringObject();
			fourth.name = "MLB";
			objects.Add(fourth);
			var fifth = new StringObject();
			fifth.name = "NBA";
			objects.Add(fifth);
			var sixth = new StringObject();
			sixth.name = "PGA";
			objects.Add(sixth);

			var sportSelectionFragment = new GenericSelectionFragment(objects,
				2131558404,
				2131296613);
			sportSelectionFragment.GenericSelected += OnSportSelected;

			var ft = ChildFragmentManager.BeginTransaction();
			ft.Add(sportSelectionFragment, "sport_selection_fragment");
			ft.Commit();
		}

		void OnPrioritySelected(IStringObject priority)
		{
			// Choosing the header entry leaves the filter, the page and the list unchanged.
			if (priority.name.Equals("Priority"))
			{
				return;
			}
			updatePriority(priority.name);
		}

		void OnSportSelected(IStringObject sportname)
		{ 
			if (sportname.name.Equals("Sport"))
			{
				return;
			}
			updateSport(sportname.name);
		}

		/// <summary>
		/// Switches between the settings view and the alert list; the title is set to name the view
		/// the next press will show.
		/// </summary>
		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			if (item.ItemId == Resource.Id.action_change_settings)
			{
				//if settings button is pressed
				if (settingsView.Visibility == ViewStates.Gone)
				{
					item.SetTitle("Articles");
					settingsView.Visibility = ViewStates.Visible;
					ListView.Visibility = ViewStates.Gone;
				}
				else
				{
					item.SetTitle("Settings");
					settingsView.Visibility = ViewStates.Gone;
					ListView.Visibility = ViewStates.Visible;
				}
				return true;
			}

			return base.OnOptionsItemSelected(item);
		}

		//Need this in order to inflate the layout and set the listview to it
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);

			// attachToRoot is false because the fragment manager adds the returned view to
			// container itself.
			return inflater.Inflate(Resource.Layout.fragment_alert_list, container, false);
		}

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);

			this.GetLayoutInflater(savedInstanceState);

			_ = ((MainActivity)Activity).showAds;

			this.View.SetBackgroundColor(Color.White);

			AnalyticsManager.Manager.SetScreen("Alerts");

			searchText = this.View.FindViewById<EditText>(Resource.Id.article_search);
			searchLayout = view.FindViewById<LinearLayout>(Resource.Id.search_layout);
			// Focus moves to the list, so the search box does not start out being edited.
			searchText.ClearFocus();
			ListView.RequestFocus();

			searchLayout.SetBackgroundColor(ColorHelper.GetColor(global::Android.App.Application.Context, Resource.Color.accent_matte));

			// Every text change reloads: an empty box restores the sport and priority filter from
			// page 1, and any other text is passed to getSearch.
			searchText.TextChanged += (sender, e) =>
			{
				if (searchText.Text.Equals(""))
				{
					updateSportAndPriority();
				}
				else
				{
					getSearch(searchText.Text);
				}
			};

			refresher = view.FindViewById<SwipeRefreshLayout>(Resource.Id.article_swipe_refresh_layout);

			// Setup refresh listener which triggers new data loading
			refresher.Refresh += async delegate
			{
				await this.UpdateData();
				// Make sure you call SetRefreshing regardless of the outcome to signal refresh operation ended.
				refresher.Refreshing = false;
			};
		}

		/// <summary>
		/// Selected buttons get the deep accent background with white text; unselected ones swap
		/// these two colors.
		/// </summary>
		private void setButtonColor(Button b, bool selected)
		{
			if (selected)
			{
				b.SetBackgroundColor(ColorHelper.GetColor(global::Android.App.Application.Context, Resource.Color.accent_deep));
				b.SetTextColor(Color.White);
			}
			else
			{
				b.SetBackgroundColor(Color.White);
				b.SetTextColor(ColorHelper.GetColor(global::Android.App.Application.Context, Resource.Color.accent_deep));
			}
		}

		/// <summary>
		/// Starts again from page 1; the task from UpdateData is not awaited, so this returns
		/// before any alerts arrive.
		/// </summary>
		private void updatePriority(string priority)
		{
			currentType = priority;
			currentPage = 1;
			UpdateData();
		}

		private void updateSport(string sportName)
		{
			currentSport = sportName;
			currentPage = 1;
			UpdateData();
		}

		public override void OnListItemClick(ListView l, View v, int position, long id)
		{
			base.OnListItemClick(l, v, position, id);
		}

		public void StartWebViewActivity(string url)
		{
			var intent = new Intent(Activity, typeof(WebViewActivity));
			intent.SetFlags(ActivityFlags.NewTask);
			intent.PutExtra(Constants.DataKeys.Intent.WebView.Url, url);
			StartActivity(intent);
		}

		public void HandleIntent(Intent intent)
		{
		}

		public override int ContentViewResourceId
		{
			get { return Resource.Layout.fragment_alert_list; }
		}

		public override int CellResourceId
		{
			get { return Resource.Layout.layout_alert_list_cell; }
		}

		/// <summary>
		/// 1-based page sent with each request; reset to 1 by every filter change and by
		/// updateSportAndPriority, and raised by one in getMoreAlerts before each extra page.
		/// </summary>
		public int currentPage = 1;
		String currentSport = "all";
		/// <summary>
		/// Lowered and sent as the alert type unless it equals "all" in any case, which sends an
		/// empty type.
		/// </summary>
		String currentType = "all";

		private static JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings
		{
			ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver()
		};

		private void doNothing()
		{

		}

		/// <summary>
		/// Shows the progress dialog when there is an activity and no swipe refresh is running,
		/// then calls updateSportAndPriority on a worker thread. Because updateSportAndPriority is
		/// async void, the returned task completes once it reaches its first await, not when the
		/// alerts arrive, so the refresh handler clears its spinner early.
		/// </summary>
		public override Task UpdateData()
		{
			var currActivity = this.Activity;
			var currAdapter = ListAdapter;

			var hasInternet = 1;

			// A load started during a swipe refresh shows no dialog, leaving only the refresher's
			// own spinner.
			var isRefreshing = Refresher != null && Refresher.Refreshing;
			if (currActivity != null && !isRefreshing)
			{
				const string tag = "Loading Alerts";
				const string message = "Please wait while loading...";
				progressDialog = ProgressDialog.Show(currActivity, tag, message);
			}

			if (hasInternet == 0)
			{
				Activity.RunOnUiThread(() =>
				{
					ListAdapter.activity = Activity;
					ListAdapter.listActivity = this;
					ListAdapter.ModelObjects.Clear();
					ListAdapter.NotifyDataSetInvalidated();
					ListAdapter.NotifyDataSetChanged();
					progressDialog?.Dismiss();
					gettingAlerts = false;

					AlertDialog.Builder dlg = new AlertDialog.Builder(Activity);
					dlg.SetTitle("Alert");
					dlg.SetMessage("No internet connection detected. Check your connection and try to refresh.");
					dlg.SetCancelable(true);
					dlg.SetNeutralButton("Ok", delegate
					{
						return;
					});
					dlg.Show();
				});

				return Task.Run(() =>
				{
					doNothing();
				});
			}
			else
			{
				return Task.Run(() =>
				{
					updateSportAndPriority();
				}).ContinueWith((task) =>
				{
					// new Handler() binds to the calling thread's looper, so it is created inside
					// RunOnUiThread; the worker thread running this continuation has no looper.
					currActivity?.RunOnUiThread(() =>
					{
						Handler handler = new Handler();
						Action timeoutCheckAction = () =>
						{
							var main = (MainActivity)Activity;
						};
						handler.PostDelayed(timeoutCheckAction, 10000);
					});
				});
			}
		}

		/// <summary>
		/// Loads the next page and appends it: with currentPage 1 the first call requests page 2
		/// with isMore set. The gettingAlerts guard drops calls while any load runs, so repeated
		/// binds of the last cell ask for at most one page.
		/// </summary>
		public async void getMoreAlerts()
		{
			if (gettingAlerts)
			{
				return;
			}
			gettingAlerts = true;
			currentPage++;

			isMore = true;

			var isRefreshing = Refresher != null && Refresher.Refreshing;
			if (Activity != null && !isRefreshing)
			{
				const string tag = "Loading Alerts";
				const string message = "Please wait while loading...";
				progressDialog = ProgressDialog.Show(Activity, tag, message);
			}

			await Task.Run(new Action(() =>
			{
				updateSportAsync();
			}));
		}

		/// <summary>
		/// Starts over from page 1 with isMore cleared so GetAlertItems replaces the list; it sets
		/// gettingAlerts without checking it, which also makes getMoreAlerts wait until this load
		/// ends.
		/// </summary>
		public async void updateSportAndPriority()
		{
			currentPage = 1;
			isMore = false;
			gettingAlerts = true;
			await Task.Run(new Action(() =>
			{
				updateSportAsync();
			}));
		}

		private void updateSportAsync()
		{
			string destinationPoint = "tags/" + currentSport.ToLower() + "/alerts";

			GetAlertItems(destinationPoint);
		}

		/// <summary>
		/// Calls DataManager.getAlerts with url, currentPage, the alert type and "20", then handles
		/// the outcome in a continuation off the UI thread; every change to the adapter and the
		/// dialog is sent back through RunOnUiThread.
		/// </summary>
		private void GetAlertItems(String url)
		{
			var mainActivity = (MainActivity)Activity;
			var currActivity = Activity;
			var currContext = Activity;
			var currAdapter = ListAdapter;

			var results = new List<Core.Models.Result>();

			var alerttype = "";
			if (currentType.ToLower() != "all")
				alerttype = currentType.ToLower();

			try
			{
				DataManager.Manager.getAlerts(url, currentPage, alerttype, "20").ContinueWith((task) =>
				{
					// Status is checked first, so Result is never read from a faulted or cancelled
					// task, where reading it would throw; such a task, or a reply without
					// data.results, only closes the dialog and clears gettingAlerts, leaving the
					// list as it was.
					if (task.Status != TaskStatus.RanToCompletion || task.Result?.data?.results == null)
					{
						currActivity?.RunOnUiThread(() =>
						{
							progressDialog?.Dismiss();
						});
						gettingAlerts = false;
						return;
					}
					var json = task.Result ?? new AlertData();

					results = json.data.results;

					for (int counter = 0; counter < results.Count; counter++)
					{
						var item = results[counter];
					}
					currActivity?.RunOnUiThread(() =>
					{
						// Appending copies the current items into a new list and assigns it whole,
						// e.g. 20 shown plus 20 received gives 40, so the last row moves to index
						// 39 and the adapter can ask for the next page again.
						if (isMore)
						{
							var temp = ListAdapter.ModelObjects.ToList();
							temp.AddRange(results.Cast<IResult>().ToList());
							currActivity?.RunOnUiThread(() =>
							{
								ListAdapter.activity = Activity;
								ListAdapter.listActivity = this;
								ListAdapter.ModelObjects = temp;
								ListAdapter.NotifyDataSetInvalidated();
								ListAdapter.NotifyDataSetChanged();
								progressDialog?.Dismiss();
							});
							gettingAlerts = false;
						}
						else
						{
							// Replacing assigns a fresh list built from the results, so the first
							// page shows only the new items.
							currActivity?.RunOnUiThread(() =>
							{
								ListAdapter.activity = Activity;
								ListAdapter.listActivity = this;
								ListAdapter.ModelObjects.Clear();
								ListAdapter.ModelObjects = results.Cast<IResult>().ToList();
								ListAdapter.NotifyDataSetInvalidated();
								ListAdapter.NotifyDataSetChanged();
								progressDialog?.Dismiss();
							});
							gettingAlerts = false;
						}
					});
				});
			}
			catch (System.Exception ex) 
			{
				// Catches only what getAlerts or ContinueWith throw while the request is being
				// started; a failed request task is handled by the status check in the
				// continuation instead.
				currActivity?.RunOnUiThread(() =>
				{
					progressDialog?.Dismiss();
				});
			} 
		}

		private Bitmap GetImageBitmapFromUrl(string url)
		{
			Bitmap imageBitmap = null;

			using (var webClient = new WebClient()) 
			{
				var imageBytes = webClient.DownloadData(url);
				if (imageBytes != null && imageBytes.Length > 0)
				{
					imageBitmap = BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length);
				}
			}
			return imageBitmap;
		}

		private ImageView getImage(IFeedItem item)
		{
			var imgURL = item.Image.url;

			var imageView = new ImageView(Activity);

			return imageView;
		}
	}

}
