/*
 * Shows a sortable, filterable list of player fantasy projections for one sport and lets the user
 * switch the projection source. OnCreate reads the sport id and the stored stat, position and team
 * filters from shared preferences. OnViewCreated then starts a background load that drops unusable
 * entries, builds game and team lists, filters the result and binds a RecyclerView adapter on the
 * UI thread. mAllProjections holds the cleaned full set and mOptimalList holds the filtered,
 * sorted subset the adapter shows; UpdateFilter and UpdateAdapter both rewrite mOptimalList. Menu
 * items either pass mAllProjections as JSON to other screens, or open a source chooser that
 * overwrites per-site fpts values from expert CSV rows when the account owns the matching product.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Preferences;
using Android.Provider;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.Fragment.App;
using AndroidX.Navigation;
using AndroidX.RecyclerView.Widget;
using Newtonsoft.Json;
//using JallaTra.Android.Classes.Main;
using JallaTra.Core.Models;

namespace JallaTra.Android.Classes.Fragments.PlayerProjections
{
    public partial class PlayerProjectionsFragment : AndroidX.Fragment.App.Fragment
    {
        /// <summary>
        /// Argument key read in OnCreate. When Arguments exist, its value replaces any sport id
        /// given to the constructor, and it falls back to 1 when the key is missing.
        /// </summary>
        public const string SPORT_KEY = "SPRT_KEY";

        private ProgressBar mProgressBar;
        private RecyclerView mRecyclerView;
        private PlayerProjectionsAdapter mAdapter;
        /// <summary>
        /// Filtered and sorted subset handed to the adapter. It stays null until
        /// GetFilteredProjections runs after the first successful load, so UpdateAdapter relies on
        /// a finished load.
        /// </summary>
        private List<ILegacyProjection> mOptimalList;
        /// <summary>
        /// Full cleaned list for the current sport, sorted by projection. Each load first resets it
        /// to empty and setupProjections then replaces it. OnOptionsItemSelected serializes it for
        /// navigation.
        /// </summary>
        private List<ILegacyProjection> mAllProjections;
        /// <summary>
        /// setupProjections first fills both bounds with the salary range seen in the data.
        /// GetFilteredProjections then overwrites them with the stored preference bounds, so the
        /// preference values are the ones the salary filter uses.
        /// </summary>
        private float mMinSalary;
        private float mMaxSalary;
        /// <summary>
        /// Stat names from the "statsFilters" preference. The default sort in UpdateAdapter removes
        /// stats with these names from each projection's allStats before indexing into it.
        /// </summary>
        private ICollection<string> mStatsFilter;
        /// <summary>
        /// Position substrings to include. Null or empty means no position filtering.
        /// </summary>
        private ICollection<string> mPositionFilter;
        /// <summary>
        /// Gets one entry per kept projection, so it holds repeats until the grouping by game id in
        /// setupProjections. Nothing in this class clears it, so a second load appends to the games
        /// from the first.
        /// </summary>
        private List<ProjectionSlateGame> mGameList = new List<ProjectionSlateGame>();
        /// <summary>
        /// Two entries per distinct game, home then away. It is built only when the sport id is not
        /// 6.
        /// </summary>
        private List<ProjectionTeam> mTeamList = new List<ProjectionTeam>();
        /// <summary>
        /// Team hashtags to exclude. It starts as an empty list so Contains checks work before any
        /// preference is stored, and it is reread in OnCreate and OnResume.
        /// </summary>
        private ICollection<string> mTeamsToRemoveFilter = new List<string>();
        /// <summary>
        /// Both ids are captured from DataManager when the instance is built. mSiteId is never
        /// updated afterwards, while setupProjections reads PreferredSite.Id live each time.
        /// </summary>
        private long mSiteId = DataManager.Manager.PreferredSite.Id;
        private long mSportId = DataManager.Manager.PreferredSport.Id;
        /// <summary>
        /// Label last chosen in the source dialog. selectProjections matches it by substring.
        /// </summary>
        private string currentProjectionSource = "JallaTra";
        private string focusStat;
        /// <summary>
        /// Read from the "useOptimal" preference, default true. Here it is only logged.
        /// </summary>
        private bool mUseOptimal;
        /// <summary>
        /// Default shared preferences of the host activity, created lazily in OnCreate.
        /// UpdateAdapter and GetFilteredProjections read it, so they need OnCreate to have run
        /// first.
        /// </summary>
        private ISharedPreferences Preferences;

        /// <summary>
        /// Android recreates fragments through a public parameterless constructor. In that case
        /// mSportId keeps the preferred sport unless Arguments supply SPORT_KEY.
        /// </summary>
        public PlayerProjectionsFragment()
        {
        }

        /// <summary>
        /// A null id keeps the preferred sport set by the field initializer.
        /// </summary>
        public PlayerProjectionsFragment(Java.Lang.Long sportId = null)
        {
            if (sportId != null)
            {
                mSportId = (long)sportId;
            }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Log.Debug(Class.SimpleName, "OnCreate called");
            // The screen name uses mSportId before Arguments are read. A fragment started with
            // SPORT_KEY therefore reports the sport from the constructor or the preferred sport.
            AnalyticsManager.Manager.SetScreen("Projections-" + DataManager.Manager.PreferredSite.Name + "-" + DataManager.Manager.GetSport(mSportId).Hashtag);

            if (Arguments != null)
            {
                // The default of 1 applies when Arguments exist but lack the key, and it still
                // overrides a constructor-supplied id.
                mSportId = Arguments.GetLong(PlayerProjectionsFragment.SPORT_KEY, 1);
            }

            if (Preferences == null)
            {
                Preferences = PreferenceManager.GetDefaultSharedPreferences(Activity);
            }

            // A null default tells "never saved" apart from an empty set. When the set was never
            // saved, mStatsFilter stays null.
            if (Preferences.GetStringSet("statsFilters", null) != null)
            {
                mStatsFilter = Preferences.GetStringSet("statsFilters", null);
                foreach (string filterIter in mStatsFilter)
                {
                    Log.Debug(Class.SimpleName, "stat filter: " + filterIter);
                }
            }

            // When no set is stored, mPositionFilter stays null and UpdateFilter skips position
            // filtering.
            if (Preferences.GetStringSet("positionFilters", null) != null)
            {
                mPositionFilter = Preferences.GetStringSet("positionFilters", null);
                foreach (string filterIter in mPositionFilter)
                {
                    Log.Debug(Class.SimpleName, "position filter: " + filterIter);
                }
            }

            // Read through the application context. The default preferences file belongs to the
            // app, so this sees the same values as Preferences.
            if (PreferenceManager.GetDefaultSharedPreferences(global::Android.App.Application.Context).GetStringSet("teamFilters", null) != null)
            {
                mTeamsToRemoveFilter = PreferenceManager.GetDefaultSharedPreferences(global::Android.App.Application.Context).GetStringSet("teamFilters", null);
                foreach (string filterIter in mTeamsToRemoveFilter)
                {
                    Log.Debug(Class.SimpleName, "team filter: " + filterIter);
                }
            }

            // Defaults to true when the key was never written.
            mUseOptimal = Preferences.GetBoolean("useOptimal", true);
            Log.Debug(Class.SimpleName, "Use optimal: " + mUseOptimal);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            Log.Debug(Class.SimpleName, "OnCreateView called");
            // attachToRoot is false because the fragment manager adds the returned view to the
            // container itself.
            return inflater.Inflate(Resource.Layout.fragment_player_projections_list, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            Log.Debug(Class.SimpleName, "OnViewCreated called");

            mProgressBar = view.FindViewById<ProgressBar>(Resource.Id.projections_progress_bar);
            mRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.playerProjectionsRecyclerView);

            // Needed for OnCreateOptionsMenu and OnOptionsItemSelected to be called for this
            // fragment.
            HasOptionsMenu = true;
            // The host is cast to AppCompatActivity, so a different host type gives null here and
            // the next line throws. The layout's toolbar becomes the action bar with title and
            // home button hidden.
            var activity = Activity as AppCompatActivity;
            activity.SetSupportActionBar(view.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.main_top_toolbar));
            activity.SupportActionBar.SetHomeButtonEnabled(false);
            activity.SupportActionBar.SetDisplayHomeAsUpEnabled(false);
            activity.SupportActionBar.SetDisplayShowTitleEnabled(false);

            // Moves the load off the UI thread. GetAllProjections posts its own view changes
            // through RunOnUiThread, and each new view starts a fresh load.
            System.Threading.Tasks.Task.Run(GetAllProjections);
        }

        public override void OnPause()
        {
            base.OnPause();
            // Pairs with OnResume: SPORTS_CARDS_SPORT is removed from DataManager while this
            // screen is visible and added back when it pauses.
            DataManager.Manager.addSport(DataManager.Manager.SPORTS_CARDS_SPORT);
        }

        public override void OnResume()
        {
            base.OnResume();
            Log.Debug(Class.SimpleName, "OnResume called");

            EventLogger.Logger.setCurrentScreen((Activity) Activity, "ProjectionsPage");
            
            DataManager.Manager.removeSport(DataManager.Manager.SPORTS_CARDS_SPORT);

            // Only the field is refreshed here. The shown list is not filtered again until
            // UpdateFilter or a new load runs.
            if (PreferenceManager.GetDefaultSharedPreferences(global::Android.App.Application.Context).GetStringSet("teamFilters", null) != null)
            {
                mTeamsToRemoveFilter = PreferenceManager.GetDefaultSharedPreferences(global::Android.App.Application.Context).GetStringSet("teamFilters", null);
                foreach (string filterIter in mTeamsToRemoveFilter)
                {
                    Log.Debug(Class.SimpleName, "team filter: " + filterIter);
                }
            }
        }

        public override void OnStart()
        {
            base.OnStart();
            Log.Debug(Class.SimpleName, "OnStart called");
        }

        /// <summary>
        /// Runs on a worker thread. It shows the progress bar, empties mAllProjections and chains
        /// onto the DataManager load. On failure it hides the bar and shows a toast; on success it
        /// checks for a product for the site and sport, then processes the data or shows
        /// PremiumPrompt. The returned task finishes when that continuation does.
        /// </summary>
        private System.Threading.Tasks.Task GetAllProjections()
        {

            EventLogger.Logger.logEvent("projections_page_set_projections", null, null);

            ((Activity)Activity).RunOnUiThread(() =>
            {
                mProgressBar.Visibility = ViewStates.Visible;
            });

            mAllProjections = new List<ILegacyProjection>();

            return DataManager.Manager.GetAllProjectionsForSport(DataManager.Manager.GetSport(mSportId)).ContinueWith((task) =>
            {
                // Activity is null once the fragment is detached. Returning early keeps the
                // continuation from touching views or dialogs that no longer have a host.
                var hostActivity = (Activity)Activity;
                if (hostActivity == null)
                {
                    return;
                }

                // task.Exception is null when the task was cancelled, hence the null-conditional
                // in the log message.
                if (task.IsFaulted || task.IsCanceled)
                {
                    Log.Error(Class.SimpleName, "Projection load failed: " + task.Exception?.ToString());
                    hostActivity.RunOnUiThread(() =>
                    {
                        mProgressBar.Visibility = ViewStates.Gone;
                        Toast.MakeText(hostActivity, "An error occurred. Please try again later.", ToastLength.Short).Show();
                    });
                    return;
                }

                // Ids are narrowed to int for this lookup. When this is true, setupProjections
                // receives true and AddEcr runs for every kept entry.
                bool hasProduct = DataManager.Manager.checkForProductIdBySiteAndSport((int)DataManager.Manager.PreferredSite.Id, (int)mSportId, true);

                if (hasProduct)
                {
                    setupProjections(task, hasProduct);
                }
                else
                {
                    ((Activity)Activity).RunOnUiThread(() =>
                    {
                        // PremiumPrompt touches views and builds a dialog, so it is posted to the
                        // UI thread.
                        PremiumPrompt();
                    });
                }

            });
        }

        /// <summary>
        /// Called from the load continuation after the task ends without fault or cancel, so Result
        /// returns without blocking. It walks a copy of the data, queues entries to drop, caches
        /// per-site values and records one game per entry. Then it removes the queued entries,
        /// stops with a dialog when none remain, sorts, builds team pairs, filters and binds the
        /// adapter on the UI thread.
        /// </summary>
        public void setupProjections(System.Threading.Tasks.Task<List<ILegacyProjection>> task, bool hasProduct)
        {
            mMaxSalary = 0f;
            // Seeds chosen so the first parsed salary becomes both bounds. For salaries 5000 then
            // 9000, the maximum ends at 9000 and the minimum at 5000.
            mMinSalary = 100000000f;
            mAllProjections = task.Result;
            // Deletions are queued in deleteList and applied after the loop, because removing from
            // a List inside foreach throws InvalidOperationException.
            List<ILegacyProjection> tempCopy = mAllProjections.ToArray().ToList();
            List<ILegacyProjection> deleteList = new List<ILegacyProjection>();
            foreach (ILegacyProjection entry in tempCopy)
            {
                if (entry == null)
                {
                    deleteList.Add(entry);
                    continue;
                }

                // Entries with no salary object, or with a salary of zero, for the preferred site
                // are dropped before the float.Parse calls below run on them.
                if (entry.schedule.GetSalary(DataManager.Manager.PreferredSite.Id) == null)
                {
                    deleteList.Add(entry);
                    continue;
                }

                if (entry.schedule.GetSalaryFloat(DataManager.Manager.PreferredSite.Id) == 0)
                {
                    deleteList.Add(entry);
                    continue;
                }

                string teamHashtag = entry.getTeamHashTag();
                // There is no continue here, so a team-filtered entry still gets its cached
                // values, still counts toward the salary range and still adds its game to
                // mGameList.
                if (mTeamsToRemoveFilter.Contains(teamHashtag))
                {
                    deleteList.Add(entry);
                }

                // Caches per-site values on the entry itself. The projection sort below reads the
                // cached projection field.
                entry.ptsPerSalary = entry.getPtsPerSalary(DataManager.Manager.PreferredSite.Id);
                entry.projection = entry.getProjection(DataManager.Manager.PreferredSite.Id);
                entry.deviationFloat = entry.getDeviationFloat(DataManager.Manager.PreferredSite.Id);

                // float.Parse follows the device culture and throws on non-numeric text, which
                // would end this continuation before the list is shown.
                if (float.Parse(entry.schedule.GetSalary(DataManager.Manager.PreferredSite.Id).salary) > mMaxSalary)
                {
                    mMaxSalary = float.Parse(entry.schedule.GetSalary(DataManager.Manager.PreferredSite.Id).salary);
                }
                if (float.Parse(entry.schedule.GetSalary(DataManager.Manager.PreferredSite.Id).salary) < mMinSalary)
                {
                    mMinSalary = float.Parse(entry.schedule.GetSalary(DataManager.Manager.PreferredSite.Id).salary);
                }

                // hasProduct is true on every call reached from GetAllProjections.
                if(hasProduct)
                    entry.AddEcr(DataManager.Manager.PreferredSite.Id);


                // The game id is turned into a string so the later grouping compares strings. The
                // team casts throw InvalidCastException if the schedule's team objects do not
                // implement IProjectionTeam.
                ProjectionSlateGame pg = new ProjectionSlateGame();
                pg.id = entry.schedule.id + "";
                pg.date = entry.schedule.date;
                pg.team_away = (IProjectionTeam)entry.schedule.team_away;
                pg.team_home = (IProjectionTeam)entry.schedule.team_home;
                pg.sport_id = entry.schedule.sport_id;
                mGameList.Add(pg);
            }

            foreach (ILegacyProjection entry in deleteList)
            {
                tempCopy.Remove(entry);
            }

            // When nothing survives cleaning, a warning appears and the method returns.
            // mAllProjections then still holds the raw Result, including any dropped entries.
            if (tempCopy.Count <= 0)
            {
                ((Activity)Activity).RunOnUiThread(() =>
                {
                    string message = "No projections available currently for " + DataManager.Manager.GetSport(mSportId).Hashtag + ", please check back later or change sport and filter settings.";
                            
                    var builder = new AndroidX.AppCompat.App.AlertDialog.Builder(Activity);
                    builder.SetTitle("Warning");
                    builder.SetMessage(message);
                    builder.SetCancelable(true);
                    builder.SetPositiveButton("OK", (a, b) => { });
                    builder.Show();

                    mProgressBar.SetVisibility(global::Android.Views.ViewStates.Gone);
                });
                return;
            }

            // Highest cached projection first. UpdateFilter keeps this order, so it is the default
            // order of the shown list.
            tempCopy = tempCopy.OrderByDescending(o => o.projection).ToList();

            // For sport id 6 the game list is neither grouped nor turned into team pairs.
            if (mSportId != 6)
            {
                // Keeps the first entry per game id. Three players from game "42" collapse into
                // one game entry.
                mGameList = mGameList.GroupBy(schedule => schedule.id).Select(group => group.First()).ToList();

                foreach (ProjectionSlateGame entry in mGameList)
                {
                    ProjectionTeam tempTeamHome = new ProjectionTeam();
                    ProjectionTeam tempTeamAway = new ProjectionTeam();

                    // A cast returns the same reference, so isHome, date and opponent are written
                    // onto the team objects held by the game entry; the objects created just above
                    // are replaced.
                    tempTeamHome = (ProjectionTeam)entry.team_home;
                    tempTeamHome.isHome = true;
                    tempTeamHome.date = entry.date;

                    tempTeamAway = (ProjectionTeam)entry.team_away;
                    tempTeamAway.isHome = false;
                    tempTeamAway.date = entry.date;

                    // Each side's opponent is the other side's hashtag.
                    tempTeamHome.opponent = tempTeamAway.hashtag;
                    tempTeamAway.opponent = tempTeamHome.hashtag;

                    mTeamList.Add(tempTeamHome);
                    mTeamList.Add(tempTeamAway);
                }
            }
            // The cleaned, sorted list replaces the raw Result before filtering reads it.
            mAllProjections = tempCopy;

            // Must run before the adapter is built, because it sets mOptimalList. On a later load,
            // UpdateFilter also pushes the new data into the existing adapter.
            GetFilteredProjections();

            ((Activity)Activity).RunOnUiThread(() =>
            {
                mProgressBar.Visibility = ViewStates.Gone;
                // A new adapter is made on each load from the filtered list, together with a
                // vertical layout manager and a divider decoration.
                mAdapter = new PlayerProjectionsAdapter(mOptimalList, mRecyclerView, this);
                mRecyclerView.SetAdapter(mAdapter);
                mRecyclerView.SetLayoutManager(new LinearLayoutManager(Activity, LinearLayoutManager.Vertical, false));
                mRecyclerView.AddItemDecoration(new DividerItemDecoration(Activity, DividerItemDecoration.Vertical));
                mAdapter.NotifyDataSetChanged();
            });
        }

        /// <summary>
        /// Sorts mOptimalList by the tapped stat and rebuilds the adapter with a type code from 0
        /// to 4. statPos is shifted down by 4 before it is used as an index into stats and allStats
        /// and passed to the adapter, so position 6 becomes index 2. A position below 4 gives a
        /// negative index, which throws on the default path.
        /// </summary>
        public void UpdateAdapter(IStat stat, List<IStat> stats, int statPos)
        {
            statPos -= 4;
            int type;

            // Known column names use per-site getters and fixed type codes, all sorted highest
            // first.
            switch (stat.name)
            {
                case "Floor":
                    mOptimalList = mOptimalList.OrderByDescending(o => o.getFloor(DataManager.Manager.PreferredSite.Id)).ToList();
                    type = 0;

                break;
                case "Ceiling":
                    mOptimalList = mOptimalList.OrderByDescending(o => o.getProjection(DataManager.Manager.PreferredSite.Id)).ToList();
                    type = 1;

                break;
                case "Proj. Pts":
                    mOptimalList = mOptimalList.OrderByDescending(o => o.getProjection(DataManager.Manager.PreferredSite.Id)).ToList();
                    type = 2;

                break;
                case "Pt/$/K":
                    mOptimalList = mOptimalList.OrderByDescending(o => o.getPtsPerSalary(DataManager.Manager.PreferredSite.Id)).ToList();
                    type = 3;

                break;
                // Any other stat name gets type 4. Its key is read from each projection's own
                // allStats at statPos. OrderByDescending computes each key once per projection.
                default:
                    type = 4;
                    mOptimalList = mOptimalList.OrderByDescending(o =>
                            {
                                // Stats named in the stored filter are removed from the
                                // projection's own allStats, which shifts the indexes of the stats
                                // after them.
                                if (Preferences.GetStringSet("statsFilters", null) != null)
                                {
                                    mStatsFilter = Preferences.GetStringSet("statsFilters", null).ToList();
                                    // Iterates a copy because allStats is modified inside the
                                    // loop.
                                    List<Stat> tempCopy = o.allStats.ToList();
                            
				                          
                                    foreach (Stat entry in tempCopy)
                                    {
                                        if (mStatsFilter.Contains(entry.name))
                                            o.allStats.Remove(entry);
                                    }
                                }
                            
                                // When statPos is past the end of stats, the key is 0.
                                // OrderByDescending is stable, so those projections keep their
                                // relative order.
                                if (statPos >= stats.Count)
                                {
                                    return 0.0f;
                                }
                                else if (stats[statPos].value.Contains("%"))
                                {

                                    return float.Parse(o.allStats[statPos].value.Replace("%", ""));

                                }
                                else
                                {
                                    // stat.value is parsed too, so a non-numeric value in the
                                    // tapped stat throws before the key is read.
                                    float val = float.Parse(stat.value);
                                    return float.Parse(o.allStats[statPos].value);
                                }

                            }).ToList(); break;


            }

            
            // The adapter is rebuilt with the sort type, the shifted stat index and the stats list
            // it should show.
            mAdapter = new PlayerProjectionsAdapter(mOptimalList, mRecyclerView, type, statPos, this, stats);
            mRecyclerView.SetAdapter(mAdapter);
            mRecyclerView.SetLayoutManager(new LinearLayoutManager(Activity, LinearLayoutManager.Vertical, false));
            mRecyclerView.AddItemDecoration(new DividerItemDecoration(Activity, DividerItemDecoration.Vertical));
            mAdapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// Starts from mAllProjections and loads the salary bounds from preferences (defaults 0 and
        /// 10000000). It then runs UpdateFilter and returns the resulting mOptimalList. Because
        /// UpdateFilter builds its result with Where(...).ToList(), filtering never removes items
        /// from mAllProjections.
        /// </summary>
        private List<ILegacyProjection> GetFilteredProjections()
        {

            mOptimalList = mAllProjections;
            Log.Debug(Class.SimpleName, "optimal list count: " + mOptimalList.Count);
            mMinSalary = Preferences.GetFloat("minSalary", 0);
            Log.Debug(Class.SimpleName, "minimum Salary: " + mMinSalary.ToString());
            mMaxSalary = Preferences.GetFloat("maxSalary", 10000000);
            Log.Debug(Class.SimpleName, "maximum salary: " + mMaxSalary);
            UpdateFilter();
            return mOptimalList;
        }

        /// <summary>
        /// Builds the shown list in three passes: the union of position matches (or all entries
        /// when there are none), then the inclusive salary range, then team exclusion. When an
        /// adapter exists, the result is pushed to it on the UI thread.
        /// </summary>
        public void UpdateFilter()
        {
            List<List<ILegacyProjection>> tempList = new List<List<ILegacyProjection>>();

            Log.Debug(Class.SimpleName, "tempList count: " + tempList.Count);

            if (mPositionFilter != null)
            {
                Log.Debug(Class.SimpleName, "Position filter is not null");
                if (mPositionFilter.Count > 0)
                {
                    Log.Debug(Class.SimpleName, "position filter is not empty");
                    foreach (string filterIter in mPositionFilter)
                    {
                        Log.Debug(Class.SimpleName, "site ID: " + mSiteId);
                        Log.Debug(Class.SimpleName, "including: " + filterIter);
                        // Positions match by substring of the site's position string, so a filter
                        // "G" matches both "PG" and "SG". It uses mSiteId, which was captured when
                        // the instance was built.
                        List<ILegacyProjection> partial = mOptimalList.Where(proj => proj.schedule.GetPositionString(mSiteId).Contains(filterIter)).ToList();
                        // Positions with no matching players add nothing to the union.
                        if (partial.Count == 0)
                            continue;
                        Log.Debug(Class.SimpleName, "partial list count: " + partial.Count);
                        tempList.Add(partial);
                        Log.Debug(Class.SimpleName, "tempList Count: " + tempList.Count);
                    }
                }
            }

            List<ILegacyProjection> myList = new List<ILegacyProjection>();

            if (tempList.Count > 0)
            {
                Log.Debug(Class.SimpleName, "myList count:" + myList.Count);
                foreach (List<ILegacyProjection> entry in tempList)
                {
                    myList.AddRange(entry);
                }
                Log.Debug(Class.SimpleName, "myList count:" + myList.Count);

                // A player matched by more than one filter, such as a "PG/SG" player under both
                // "PG" and "SG", is kept only once.
                myList = myList.Distinct().ToList();
                Log.Debug(Class.SimpleName, "myList count:" + myList.Count);
            }
            else
            {
                // Also taken when filters exist but none matched, so the user then sees every
                // player.
                myList = mOptimalList;
                Log.Debug(Class.SimpleName, "myList count:" + myList.Count);
            }

            tempList.Clear();

            Log.Debug(Class.SimpleName, "tempList Count: " + tempList.Count);

            if (tempList.Count > 0)
            {
                foreach (List<ILegacyProjection> projectionList in tempList)
                {
                    foreach (ILegacyProjection proj in projectionList)
                    {
                        myList.Remove(proj);
                    }
                }
            }

            tempList.Clear();

            if (tempList.Count > 0)
            {
                Log.Debug(Class.SimpleName, "tempList Count: " + tempList.Count);
                foreach (List<ILegacyProjection> projectionList in tempList)
                {
                    foreach (ILegacyProjection proj in projectionList)
                    {
                        myList.Remove(proj);
                    }
                }
                Log.Debug(Class.SimpleName, "myList count:" + myList.Count);
            }

            tempList.Clear();

            Log.Debug(Class.SimpleName, "max salary: " + mMaxSalary);
            Log.Debug(Class.SimpleName, "min salary:" + mMinSalary);

            // Bounds are inclusive and the result is a new list. With a minimum of 3000 and a
            // maximum of 8000, salaries of exactly 3000 and 8000 stay.
            myList = myList.Where(proj => proj.schedule.GetSalaryFloat(mSiteId) <= mMaxSalary && proj.schedule.GetSalaryFloat(mSiteId) >= mMinSalary).ToList();

            Log.Debug(Class.SimpleName, "myList count:" + myList.Count);
            List<ILegacyProjection> listToRemove = new List<ILegacyProjection>();

            // Matches are collected first and removed afterwards, because removing from myList
            // while enumerating it would throw.
            foreach (ILegacyProjection entry in myList)
            {
                string teamHashtag = entry.getTeamHashTag();
                if (mTeamsToRemoveFilter.Contains(teamHashtag))
                {
                    listToRemove.Add(entry);
                }
            }

            foreach (ILegacyProjection remove in listToRemove)
            {
                myList.Remove(remove);
            }

            mOptimalList = myList;
            Log.Debug(Class.SimpleName, "mOptimalList count:" + mOptimalList.Count);

            // On the first load mAdapter is still null. setupProjections creates it right after
            // this call, using the updated mOptimalList.
            if (mAdapter != null)
            {
                ((Activity)Activity).RunOnUiThread(() =>
                {
                    mAdapter.UpdateData(mOptimalList);
                });
            }
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            // Runs only because OnViewCreated set HasOptionsMenu.
            inflater.Inflate(Resource.Menu.projections_toolbar_menu, menu);
            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            Bundle bundle = new Bundle();
            // The JSON is built for every menu tap, including the source chooser. Both navigation
            // targets receive it under "PROJECTIONS_DATA".
            string dataProjections = JsonConvert.SerializeObject(mAllProjections);
            bundle.PutString("PROJECTIONS_DATA", dataProjections);
            switch (item.ItemId)
            {
                case Resource.Id.settings_icon:
                    {
                        Navigation.FindNavController(View).Navigate(Resource.Id.action_PlayerProjections_to_projectionsFilterFragment, bundle);
                        return true;
                    }
                case Resource.Id.stats_icon:
                    {
                        Navigation.FindNavController(View).Navigate(Resource.Id.action_PlayerProjections_to_fantasyStandingFragment, bundle);
                        return true;
                    }
                case Resource.Id.source_icon:
                    {
                        EventLogger.Logger.logEvent("projections_page_sort_by_clicked", null, null);

                        // Every sport gets the default source. Sports 1 and 2 each add two paid
                        // source labels.
                        string[] items = new string[] { "JallaTra" };

                        if (mSportId == 1)
                        {
                            string[] tempList = new string[] { "JallaTra", "The BLITZ ($)", "TheSeige NFL ($)" };
                            items = tempList;
                        }
                        else if (mSportId == 2)
                        {
                            string[] tempList = new string[] { "JallaTra", "The BAT ($)", "TheSeige MLB ($)" };
                            items = tempList;
                        }

                        // Starts at 0 and the list opens with nothing checked (-1), so pressing OK
                        // without choosing picks the first item.
                        int currentSelection = 0;
                        // Declared before the builder so the Cancel handler can capture it. It is
                        // assigned once Create returns.
                        AndroidX.AppCompat.App.AlertDialog dialog = null;

                        var builder = new AndroidX.AppCompat.App.AlertDialog.Builder(Activity);
                        builder.SetTitle("Make your selection");
                        builder.SetSingleChoiceItems(items, -1, (sender3, e3) =>
                        {
                            currentSelection = e3.Which;
                        });
                        builder.SetPositiveButton("OK", (sender2, e2) =>
                        {
                            var colorsItem = items[currentSelection];
                            if (colorsItem.Equals("JallaTra"))
                            {
                                EventLogger.Logger.logEvent("projections_page_source_jallatra_clicked", null, null);

                            }
                            // Runs for every OK, so picking the default source again reloads the
                            // data.
                            selectProjections(colorsItem);
                        });
                        builder.SetNegativeButton("Cancel", (sender, args) =>
                        {
                            EventLogger.Logger.logEvent("projections_page_source_cancel_clicked", null, null);
                            dialog?.Dismiss();
                        });

                        dialog = builder.Create();
                        dialog.Show();
                        return true;
                    }
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        /// <summary>
        /// Matches the chosen label by substring. For each paid label, owning the matching product
        /// id applies expert values; otherwise a warning appears, worded by whether a user is
        /// logged in. Any other label reloads the default data on a worker thread. The NFL label is
        /// tested before the shorter label it contains, because the general substring test would
        /// also accept it.
        /// </summary>
        private void selectProjections(string proj)
        {
            currentProjectionSource = proj;

            if (currentProjectionSource.Contains("The BAT"))
            {
                EventLogger.Logger.logEvent("projections_page_source_thebat_clicked", null, null);

                if (DataManager.Manager.hasProductWithId(300))
                {
                    useExpertProjections(1842806);
                }
                else
                {
                    // A null user gets the login message, and a logged-in user without the product
                    // gets the account message.
                    if (DataManager.Manager.thisUser == null)
                    {
                        ((Activity)Activity).RunOnUiThread(() =>
                        {
                            var builder = new AndroidX.AppCompat.App.AlertDialog.Builder(Activity);
                            builder.SetTitle("Warning");
                            builder.SetMessage("This feature requires login to access. Please login to your account and try again.");
                            builder.SetCancelable(true);
                            builder.SetPositiveButton("OK", (a, b) => { });
                            builder.Show();
                        });
                    }
                    else
                    {
                        ((Activity)Activity).RunOnUiThread(() =>
                        {
                            var builder = new AndroidX.AppCompat.App.AlertDialog.Builder(Activity);
                            builder.SetTitle("Warning");
                            builder.SetMessage("This feature isn't available for your account.");
                            builder.SetCancelable(true);
                            builder.SetPositiveButton("OK", (a, b) => { });
                            builder.Show();
                        });
                    }
                }
            }

            else if (currentProjectionSource.Contains("The BLITZ"))
            {
                EventLogger.Logger.logEvent("projections_page_source_theblitz_clicked", null, null);

                if (DataManager.Manager.hasProductWithId(380))
                {
                    useExpertProjections(2009661);
                }
                else
                {
                    if (DataManager.Manager.thisUser == null)
                    {
                        ((Activity)Activity).RunOnUiThread(() =>
                        {
                            var builder = new AndroidX.AppCompat.App.AlertDialog.Builder(Activity);
                            builder.SetTitle("Warning");
                            builder.SetMessage("This feature requires login to access. Please login to your account and try again.");
                            builder.SetCancelable(true);
                            builder.SetPositiveButton("OK", (a, b) => { });
                            builder.Show();
                        });
                    }
                    else
                    {
                        ((Activity)Activity).RunOnUiThread(() =>
                        {
                            var builder = new AndroidX.AppCompat.App.AlertDialog.Builder(Activity);
                            builder.SetTitle("Warning");
                            builder.SetMessage("This feature isn't available for your account.");
                            builder.SetCancelable(true);
                            builder.SetPositiveButton("OK", (a, b) => { });
                            builder.Show();
                        });
                    }
                }
            }
            else if (currentProjectionSource.Contains("TheSeige NFL"))
            {

                if (DataManager.Manager.hasProductWithId(378))
                {
                    // The post id passed depends on the preferred site; both ids read the same
                    // lists and slot.
                    if (DataManager.Manager.PreferredSite.Id == 2) {
                        useExpertProjections(2047498);
                    } else {
                        useExpertProjections(2047472);
                    }
                }
                else
                {
                    if (DataManager.Manager.thisUser == null)
                    {
                        ((Activity)Activity).RunOnUiThread(() =>
                        {
                            var builder = new AndroidX.AppCompat.App.AlertDialog.Builder(Activity);
                            builder.SetTitle("Warning");
                            builder.SetMessage("This feature requires login to access. Please login to your account and try again.");
                            builder.SetCancelable(true);
                            builder.SetPositiveButton("OK", (a, b) => { });
                            builder.Show();
                        });
                    }
                    else
                    {
                        ((Activity)Activity).RunOnUiThread(() =>
                        {
                            var builder = new AndroidX.AppCompat.App.AlertDialog.Builder(Activity);
                            builder.SetTitle("Warning");
                            builder.SetMessage("This feature isn't available for your account.");
                            builder.SetCancelable(true);
                            builder.SetPositiveButton("OK", (a, b) => { });
                            builder.Show();
                        });
                    }
                }
            }
            else if (currentProjectionSource.Contains("TheSeige"))
            {

                if (DataManager.Manager.hasProductWithId(356))
                {
                    useExpertProjections(1783142);

                }
                else
                {
                    if (DataManager.Manager.thisUser == null)
                    {
                        ((Activity)Activity).RunOnUiThread(() =>
                        {
                            var builder = new AndroidX.AppCompat.App.AlertDialog.Builder(Activity);
                            builder.SetTitle("Warning");
                            builder.SetMessage("This feature requires login to access. Please login to your account and try again.");
                            builder.SetCancelable(true);
                            builder.SetPositiveButton("OK", (a, b) => { });
                            builder.Show();
                        });
                    }
                    else
                    {
                        ((Activity)Activity).RunOnUiThread(() =>
                        {
                            var builder = new AndroidX.AppCompat.App.AlertDialog.Builder(Activity);
                            builder.SetTitle("Warning");
                            builder.SetMessage("This feature isn't available for your account.");
                            builder.SetCancelable(true);
                            builder.SetPositiveButton("OK", (a, b) => { });
                            builder.Show();
                        });
                    }
                }
            }
            else
            {
                // Runs on a worker thread, like the first load in OnViewCreated.
                System.Threading.Tasks.Task.Run(GetAllProjections);
            }
        }

        /// <summary>
        /// Filters again, then picks the expert rows and slot index for post_id. It writes each
        /// row's value columns into the fpts of the first filtered projection whose player_id
        /// equals the row's id column. Row 0 is skipped as a header, and rows without a matching
        /// player are ignored. Since filteredList is mOptimalList and holds the same projection
        /// objects, the edited values show after the adapter update.
        /// </summary>
        private void useExpertProjections(int post_id)
        {

            List<ILegacyProjection> filteredList = GetFilteredProjections();

            List<String> projectionList = new List<String>();
            List<String> projectionListDK = new List<String>();

            int sportSlot = 0;

            if (post_id == 1842806)
            {
                sportSlot = 0;
                // Builds "rg_id,fpts" rows with a header prepended so the loop's skip of row 0
                // lines up. All three value columns for slot 0 are set to column 1: the row
                // "123,18.4" splits into ["123","18.4"], and "18.4" goes under every key.
                projectionList = DataManager.Manager.theBatList.ConvertAll(p => p.rg_id + "," + p.fpts).Prepend("player_id,fpts").ToList();
                DataManager.Manager.fdProjSlot[sportSlot] = DataManager.Manager.dkProjSlot[sportSlot] = DataManager.Manager.fdraftProjSlot[sportSlot] = 1;
            }
            else if (post_id == 1797496)
            {
                sportSlot = 1;
                projectionList = DataManager.Manager.LucrorList;
            }
            else if (post_id == 1783142 || post_id == 1783144)
            {
                // These sources keep separate lists for the two site columns, each read by its own
                // loop below.
                sportSlot = 2;
                projectionList = DataManager.Manager.theSeigeListFD;
                projectionListDK = DataManager.Manager.theSeigeListDK;
            }
            else if (post_id == 2009661)
            {
                sportSlot = 3;
                projectionList = DataManager.Manager.theBlitzList.ConvertAll(p => p.rg_id + "," + p.fpts).Prepend("player_id,fpts").ToList();
                DataManager.Manager.fdProjSlot[sportSlot] = DataManager.Manager.dkProjSlot[sportSlot] = DataManager.Manager.fdraftProjSlot[sportSlot] = 1;
            }
            else if (post_id == 2047472)
            {
                sportSlot = 4;
                projectionList = DataManager.Manager.theSeigeListFD_NFL;
                projectionListDK = DataManager.Manager.theSeigeListDK_NFL;
            }
            else if (post_id == 2047498)
            {
                sportSlot = 4;
                projectionList = DataManager.Manager.theSeigeListFD_NFL;
                projectionListDK = DataManager.Manager.theSeigeListDK_NFL;
            }

            // Expert CSV lists that may hold quoted fields use the quote-aware split. The rest
            // split on plain commas.
            switch (post_id)
            {
                case 1783142:
                case 1783144:
                case 2047472:
                case 2047498:
                    for (int i = 1; i < projectionList.Count; i++)
                    {
                        // Splits only on commas followed by an even number of quotes, so commas
                        // inside quotes are kept. The row 7,"Smith, J",12.5 gives three fields,
                        // with the quotes left on the middle one.
                        List<String> temp = Regex.Split(projectionList[i], ",(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)").ToList();
                        
                        // Only the value column is checked against the field count; the player id
                        // column is not.
                        if (temp.Count > DataManager.Manager.fdProjSlot[sportSlot])
                        {
                            string playerID = temp[DataManager.Manager.playerIDSlot[sportSlot]];
                            List<ILegacyProjection> list = filteredList.Where(proj2 => proj2.player_id.Equals(playerID)).ToList();
                            if (list.Count > 0)
                            {
                                // Remove before Add replaces the value, because Dictionary.Add
                                // throws when the key already exists. double.Parse follows the
                                // device culture.
                                list[0].fpts.Remove("2");
                                list[0].fpts.Add("2", double.Parse(temp[DataManager.Manager.fdProjSlot[sportSlot]]));
                            }
                        }
                    }

                    // The second list fills key "20" the same way key "2" was filled from the
                    // first.
                    for (int i = 1; i < projectionListDK.Count; i++)
                    {
                        List<String> temp = Regex.Split(projectionListDK[i], ",(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)").ToList();
                        if (temp.Count > DataManager.Manager.dkProjSlot[sportSlot])
                        {
                            string playerID = temp[DataManager.Manager.playerIDSlot[sportSlot]];
                            List<ILegacyProjection> list = filteredList.Where(proj2 => proj2.player_id.Equals(playerID)).ToList();
                            if (list.Count > 0)
                            {
                                list[0].fpts.Remove("20");
                                list[0].fpts.Add("20", double.Parse(temp[DataManager.Manager.dkProjSlot[sportSlot]]));
                            }
                        }
                    }
                break;
                default:
                    for (int i = 1; i < projectionList.Count; i++)
                    {
                        // RemoveEmptyEntries drops empty fields, so "5,,9" gives ["5","9"] and
                        // every later column shifts left by one.
                        List<String> temp = projectionList[i].Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries).ToList();
                        // Only the third value slot is checked against the field count. For the
                        // two sources that set slots here, all three slots are 1.
                        if (temp.Count > DataManager.Manager.fdraftProjSlot[sportSlot])
                        {
                            string playerID = temp[DataManager.Manager.playerIDSlot[sportSlot]];
                            List<ILegacyProjection> list = filteredList.Where(proj2 => proj2.player_id.Equals(playerID)).ToList();
                            if (list.Count > 0)
                            {
                                list[0].fpts.Remove("2");
                                list[0].fpts.Add("2", double.Parse(temp[DataManager.Manager.fdProjSlot[sportSlot]]));
                                list[0].fpts.Remove("20");
                                list[0].fpts.Add("20", double.Parse(temp[DataManager.Manager.dkProjSlot[sportSlot]]));
                                list[0].fpts.Remove("43");
                                list[0].fpts.Add("43", double.Parse(temp[DataManager.Manager.fdraftProjSlot[sportSlot]]));
                            }
                        }
                    }
                break;
            }
            // Reached from the dialog's button handler, so it runs on the UI thread. mAdapter is
            // null if no load has finished.
            mAdapter.UpdateData(mOptimalList);
                
        }

        /// <summary>
        /// Must run on the UI thread, as GetAllProjections ensures. It hides the progress bar and
        /// offers Login (navigate to the account screen), cancel, or Learn More (start
        /// PremiumUpsellActivity).
        /// </summary>
        public void PremiumPrompt()
        {
            mProgressBar.Visibility = ViewStates.Gone;
            AndroidX.AppCompat.App.AlertDialog dialog = null;

            var builder = new AndroidX.AppCompat.App.AlertDialog.Builder(Activity);
            builder.SetTitle("Premium");
            builder.SetMessage("This is a premium feature. Please login to access, or click Learn More to gain access.");
            builder.SetPositiveButton("Login", (a, b) =>
            {
                // dialog is assigned by Show before any button can be pressed, so it is set when
                // this handler runs.
                dialog.Dismiss();
                EventLogger.Logger.logEvent("projection_page_premium_alert_login_clicked", null, null);
                Navigation.FindNavController(View).Navigate(Resource.Id.action_global_accountFragment);

            });
            builder.SetNegativeButton("cancel", (sender, args) =>
            {
                EventLogger.Logger.logEvent("projection_page_premium_alert_cancel_clicked", null, null);
                dialog.Dismiss();
            });

            builder.SetNeutralButton("Learn More", (sender, args) =>
            {
                EventLogger.Logger.logEvent("projection_page_premium_alert_learn_more_clicked", null, null);
                dialog?.Dismiss();
                // Activity may already be null if the fragment detached while the dialog was open,
                // hence the null-conditional on StartActivity.
                Intent intent = new Intent(Activity, typeof(PremiumUpsellActivity));
                Activity?.StartActivity(intent);
            });

            // Show both builds and displays the dialog, and its return value is what the button
            // handlers dismiss.
            dialog = builder.Show();

            EventLogger.Logger.logEvent("projection_page_premium_alert_shown", null, null);
        }
    }
}
