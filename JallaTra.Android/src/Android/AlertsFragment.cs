/*
 * Shows a paged list of alerts for one sport, optionally filtered by a priority that is picked
 * from the options menu and remembered across launches through SettingsManager. The first page
 * loads when the view is created, on pull-to-refresh and on every priority change; each of these
 * resets currentPage to 1 and replaces the adapter. GetMoreAlerts advances the page and appends to
 * the existing adapter instead. Requests finish off the UI thread, so view changes made from their
 * results go back through RunOnUiThread.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using AndroidX.Fragment.App;

using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

using Debug = System.Diagnostics.Debug;
using Fragment = AndroidX.Fragment.App.Fragment;
using SearchView = AndroidX.AppCompat.Widget.SearchView;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using PopupMenu = AndroidX.AppCompat.Widget.PopupMenu;
using Result = JallaTra.Core.Models.Result;

using JallaTra.Core.Models;
using JallaTra.Core.Data;
using AndroidX.Navigation.Fragment;

namespace JallaTra.Android
{
    public partial class AlertsFragment : Fragment, SearchView.IOnQueryTextListener
    {
        private SettingsManager _settingsManager = new SettingsManager();
        public bool gettingAlerts = false;
        private static readonly string ALERT_PRIORITY = "ALERT_PRIORITY";
        private static JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver()
        };
        bool isMore = false;
        public SwipeRefreshLayout mRefresher;
        RecyclerView mAlertRecycler;
        AlertRecyclerViewAdapter mRecyclerAdapter;
        RecyclerView.LayoutManager mLayoutManager;
        ProgressBar mProgressBar;
        SearchView mSearchView;
        Toolbar mToolbar;
        public int currentPage = 1;

        /// <summary>
        /// Stores the sport in the argument Bundle rather than a field, so OnCreate can read it
        /// back after Android recreates the fragment.
        /// </summary>
        public static AlertsFragment NewInstance(string sport)
        {
            var fragment = new AlertsFragment();
            var args = new Bundle();
            args.PutString("homeSport", sport);
            fragment.Arguments = args;

            return fragment;
        }

        private string currentSport = "all";
        private string currentType = "all";
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Falls back to "all" when no sport was passed; the value is lowercased later into the
            // request path.
            currentSport = Arguments.GetString("homeSport", "all");
            HasOptionsMenu = true;

            // A stored priority replaces the default "all"; a null read leaves the default in
            // place.
            if (_settingsManager.Read<string>(ALERT_PRIORITY) != null)
                currentType = _settingsManager.Read<string>(ALERT_PRIORITY);

            currentPage = 1;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.content_alerts, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            mProgressBar = view.FindViewById<ProgressBar>(Resource.Id.progress_bar);
            mRefresher = view.FindViewById<SwipeRefreshLayout>(Resource.Id.swipeRefresher);
            mRefresher.SetColorSchemeResources(
                Resource.Color.darkRed,
                Resource.Color.darkLightRed,
                Resource.Color.darkRed,
                Resource.Color.darkLightRed);
            mAlertRecycler = view.FindViewById<RecyclerView>(Resource.Id.alert_recyclerView);
            mLayoutManager = new LinearLayoutManager(Activity);
            mAlertRecycler.SetLayoutManager(mLayoutManager);

            updateSportAndPriority();

            // A pull restarts from page 1 and calls the loader directly on the UI thread; the
            // refresher's own spinner is already showing, so GetAlertItems skips the progress bar.
            mRefresher.Refresh += delegate
            {
                currentPage = 1;
                updateSportAsync();
            };


            mSearchView = view.FindViewById<SearchView>(Resource.Id.search_view);
            var manager = (SearchManager)Activity.GetSystemService(Context.SearchService);
            // The search view is optional in the layout; without it, the search wiring below is
            // skipped.
            if (mSearchView != null)
            {
                mSearchView.FindViewById<ImageView>(Resource.Id.search_mag_icon).SetColorFilter(Color.Argb(255, 255, 255, 255));
                mSearchView.FindViewById<ImageView>(Resource.Id.search_close_btn).SetColorFilter(Color.Argb(255, 255, 255, 255));

                mSearchView.SetSearchableInfo(manager.GetSearchableInfo(Activity.ComponentName));
                mSearchView.FindViewById<SearchView.SearchAutoComplete>(Resource.Id.search_src_text)
                    .SetTextColor(ColorHelper.GetColor(Activity, Resource.Color.white));

                mSearchView.SetOnQueryTextListener(this);
            }
        }

        /// <summary>
        /// OnResume removes the SPORTS_CARDS_SPORT entry from DataManager's sports and OnPause adds
        /// it back, so the two calls stay paired with the time the fragment is in the foreground.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            DataManager.Manager.removeSport((ISport)DataManager.Manager.SPORTS_CARDS_SPORT);
        }

        public override void OnPause()
        {
            base.OnPause();
            DataManager.Manager.addSport((ISport)DataManager.Manager.SPORTS_CARDS_SPORT);
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.alert_menu, menu);

            base.OnCreateOptionsMenu(menu, inflater);
        }

        /// <summary>
        /// Returning true marks text changes as handled without doing anything; only a submitted
        /// query triggers getSearch.
        /// </summary>
        public bool OnQueryTextChange(string newText) { return true; }
        public bool OnQueryTextSubmit(string query)
        {
            getSearch(query);
            return true;
        }

        /// <summary>
        /// The search item returns false so its default action runs. Any other id resets paging,
        /// stores currentType and reloads; an id not listed in the switch keeps the current type
        /// but still reloads.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.search:
                    return false;
                case Resource.Id.all:
                    currentType = "all";
                    break;
                case Resource.Id.urgent:
                    currentType = "urgent";
                    break;
                case Resource.Id.important:
                    currentType = "important";
                    break;
                case Resource.Id.noteworthy:
                    currentType = "noteworthy";
                    break;
            }

            _settingsManager.Write<string>(ALERT_PRIORITY, currentType);
            currentPage = 1;
            updateSportAndPriority();

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Runs the load on a thread-pool thread; because it is async void, it returns to its
        /// caller at the first await and cannot be awaited.
        /// </summary>
        public async void updateSportAndPriority()
        {
            isMore = false;
            gettingAlerts = true;
            await Task.Run(() => updateSportAsync());
        }

        private void updateSportAsync()
        {
            // For example, currentSport "Hockey" gives "tags/hockey/alerts", and the default gives
            // "tags/all/alerts".
            string url = "tags/" + currentSport.ToLower() + "/alerts";

            GetAlertItems(url);
        }


        public void GetAlertItems(string url)
        {
            // Shows the progress bar only when the swipe spinner is not already visible, and goes
            // through RunOnUiThread because this method may run on a thread-pool thread.
            if (!mRefresher.Refreshing)
            {
                Activity.RunOnUiThread(() => mProgressBar.Visibility = ViewStates.Visible);
            }

            List<Result> results = new List<Result>();

            // An empty tag asks for every priority; any other type is sent lowercased, such as
            // "urgent".
            string tag = "";
            if (!currentType.ToLower().Equals("all"))
            {
                tag = currentType.ToLower();
            }

            try
            {
                // Page size is fixed at "20". The continuation runs once the request settles; a
                // fault, a cancellation or missing data shows a toast and clears both spinners
                // without touching the list.
                DataManager.Manager.getAlerts(url, currentPage, tag, "20").ContinueWith(task =>
                {
                    if (task.Exception != null || task.IsCanceled || task.Result?.data == null)
                    {
                        Activity?.RunOnUiThread(() =>
                        {
                            Toast.MakeText(Activity, "An error occurred. Please try again later.", ToastLength.Short).Show();
                            mProgressBar.Visibility = ViewStates.Gone;
                            mRefresher.Refreshing = false;
                        });
                        return;
                    }
                    var info = task.Result;
                    results = info.data.results;

                    // A fresh adapter replaces the old one, which is how a page-1 load discards
                    // earlier pages.
                    Activity?.RunOnUiThread(() =>
                   {
                       mRecyclerAdapter = new AlertRecyclerViewAdapter(results, this, Activity);
                       mAlertRecycler.SetAdapter(mRecyclerAdapter);
                       mAlertRecycler.AddItemDecoration(new DividerItemDecoration(Activity, DividerItemDecoration.Vertical));
                       mProgressBar.Visibility = ViewStates.Gone;
                       mRefresher.Refreshing = false;
                   });
                });

            }
            catch (Exception e)
            {
                // Reached only if getAlerts throws synchronously before returning a task; failures
                // of the request itself are handled in the continuation above.
                Toast.MakeText(Activity, "An error occurred. Please try again later.", ToastLength.Short).Show();
                mProgressBar.Visibility = ViewStates.Gone;
            }

        }

        /// <summary>
        /// Appends the next page to mRecyclerAdapter, so a first-page load must already have
        /// created it. When this is called from the UI thread, the code after the await resumes
        /// there, which is why it sets views directly.
        /// </summary>
        public async void GetMoreAlerts()
        {
            mProgressBar.Visibility = ViewStates.Visible;
            // The page number advances before the request, for example from 1 to 2 on the first
            // call after a reload.
            currentPage = currentPage + 1;
            string url = "tags/" + currentSport.ToLower() + "/alerts";
            string tag = "";
            if (!currentType.ToLower().Equals("all"))
            {
                tag = currentType.ToLower();
            }

            var task = Task.Run<AlertData>(() =>
                {
                    return DataManager.Manager.getAlerts(url, currentPage, tag, "20");
                });

            AlertData result = null;
            try
            {
                result = await task;
            }
            catch (Exception)
            {
                Toast.MakeText(Activity, "An error occurred. Please try again later.", ToastLength.Short).Show();
            }

            mProgressBar.Visibility = ViewStates.Gone;
            // After a failed request, result stays null, so nothing is appended.
            if (result?.data != null)
            {
                mRecyclerAdapter.AddData(result.data.results);
            }
        }

        private void ShowPlayerSearchSheeetDialog(List<PlayerAlert> results)
        {
            try
            {
                // Each player becomes a menu item whose order is its index in results; group and
                // id are both 0, so the order is the only link back to the list. With three
                // players, tapping the second item gives Order 1 and so results[1].
                PopupMenu popupMenu = new PopupMenu(Activity, mSearchView);
                for (int i = 0; i < results.Count; i++)
                {
                    var name = results[i].first_name + " " + results[i].last_name;
                    popupMenu.Menu.Add(0, 0, i, name);
                }
                popupMenu.MenuItemClick += (sender, args) =>
                {
                    getPlayerUpdates(results[args.Item.Order]);
                };
                popupMenu.Show();
            }
            catch (Exception e)
            {
                global::Android.Util.Log.Debug(this.Class.SimpleName, e.Message);
            }
        }
    }
}
