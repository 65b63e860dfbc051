/*
 * Settings screen for player projections: the user picks a sport, a site, a hitter or pitcher stat
 * group, an optimal or multiple mode, position and stat filters, and a salary range, and each
 * choice is saved in the default shared preferences. OnCreate restores the saved filter lists, and
 * OnViewCreated binds the views, builds the dynamic filter buttons and wires the click handlers.
 * OnResume, and any sport or mode click, starts GetAllProjections on a background task. That fetch
 * drops projections with no usable salary for the preferred site, sorts the rest, and then calls
 * populateUI on the UI thread to rebuild the buttons and salary sliders. The methods share
 * mProjList, mMinSalary, mMaxSalary, the filter lists and one preferences editor.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Common;
using Android.OS;
using Android.Preferences;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Core.Content;
using AndroidX.DrawerLayout.Widget;
using AndroidX.Fragment.App;
using AndroidX.SwipeRefreshLayout.Widget;
using Com.Google.Android.Material.BottomNavigation;
using Com.Google.Android.Material.Tabs;
using Com.Google.Samples.Quickstart.SignInWithGoogle;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using JallaTra.Core;
//using JallaTra.Core.Constants;
using JallaTra.Core.Data;
//using JallaTra.Core.Helpers;
using JallaTra.Core.Models;
using JallaTra.Core.Networking;
//using JallaTra.Core.NotificationServices;
//using JallaTra.Core.NotificationServices.Notifications;
using JallaTra.Core.Push;
using Square.Picasso;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace JallaTra.Android.Classes.Fragments.PlayerProjections
{
    public class PlayerProjectionsSettingsFragment : AndroidX.Fragment.App.Fragment
    {
        private Button mNFLButton;
        private Button mNBAButton;
        private Button mPGAButton;
        private Button mNHLButton;
        private Button mMLBButton;
        private ImageButton mFanDuelButton;
        private ImageButton mDraftKingButton;
        private ImageButton mFantasyDraftButton;
        private ImageButton mYahooButton;
        private TextView mFanDuelTextView;
        private TextView mDraftKingTextView;
        private TextView mFantasyDraftTextView;
        private TextView mYahooTextView;
        private LinearLayout mPositionLayout;
        private LinearLayout mStatGroupLayout;
        private LinearLayout mStatScrollLayout;
        private Button mStatGroupButton1;
        private Button mStatGroupButton2;
        private Button mOptimalButton;
        private Button mMultipleButton;
        /// <summary>
        /// Position buttons that setupPositionFilters added to mPositionLayout, kept so the next
        /// rebuild can remove them from the layout before adding new ones.
        /// </summary>
        private List<Button> mPositionButtons = new List<Button>();
        /// <summary>
        /// Stat buttons added to mStatScrollLayout; setupStatGroupFilters removes them from the
        /// layout and clears this list before every rebuild.
        /// </summary>
        public List<Button> mStatsButtons = new List<Button>();
        private SeekBar mMaxSlider;
        private SeekBar mMinSlider;
        private TextView mMaxValue;
        private TextView mMinValue;
        private TextView mLowMaxValue;
        private TextView mHighMaxValue;
        private TextView mLowMinValue;
        private TextView mHighMinValue;
        private ProgressBar mProgressBar;
        /// <summary>
        /// Number of stats not in mStatsFilter that come before mSortingStatName in the first
        /// projection's allStats order; UpdateStatsFilter recomputes it.
        /// </summary>
        private int mSortingPosition;
        /// <summary>
        /// Stat name that UpdateStatsFilter looks for while counting mSortingPosition.
        /// </summary>
        public string mSortingStatName;
        /// <summary>
        /// Selected position names, restored from the "positionFilters" preference and saved again
        /// by UpdatePositionFilter after every toggle.
        /// </summary>
        private List<string> mPositionFilter = new List<string>();
        /// <summary>
        /// Stat names the user toggled, restored from "statsFilters" and saved by
        /// UpdateStatsFilter.
        /// </summary>
        public List<string> mStatsFilter = new List<string>();
        /// <summary>
        /// Team filter restored from "teamFilters"; every sport button clears it and saves the
        /// empty set.
        /// </summary>
        public List<string> mTeamFilter = new List<string>();
        /// <summary>
        /// One ProjectionSlateGame per kept projection, appended during a fetch; games with the
        /// same schedule id are reduced to one before team pairing.
        /// </summary>
        private List<ProjectionSlateGame> mGameList = new List<ProjectionSlateGame>();
        /// <summary>
        /// Default shared preferences for the host activity, assigned in OnCreate, so any method
        /// that reads them must run after OnCreate.
        /// </summary>
        private ISharedPreferences Preferences;
        /// <summary>
        /// Single editor created in OnCreate and reused for every preference write in this
        /// fragment.
        /// </summary>
        private ISharedPreferencesEditor prefEditor;
        /// <summary>
        /// Starts far above any listed salary so the first real salary replaces it;
        /// GetAllProjections and GetMinSalary start from their own large values.
        /// </summary>
        public float mMinSalary = 9999999f;
        public float mHighestPtPerSalary;
        public float mHighestFloor;
        public float mHighestCeiling;
        public float mHighestDeviation;
        public float mHighestProjPoints;
        /// <summary>
        /// Highest salary for the preferred site, set by GetAllProjections and again by populateUI
        /// through GetMaxSalary.
        /// </summary>
        public float mMaxSalary;
        /// <summary>
        /// Shared formatter that every salary label uses with the "${0:K}" format string.
        /// </summary>
        private static readonly KiloFormatter _KiloFormatter = new KiloFormatter("0.0K");
        /// <summary>
        /// Either "mlb-hitter" or "mlb-pitcher", set by the two stat group buttons.
        /// </summary>
        private string currentStatGroup = "mlb-hitter";
        public bool mIsExpanded;
        public bool mTeamAllSelected = true;
        /// <summary>
        /// When true and the sport id is 2, setupPositionFilters builds no position buttons.
        /// </summary>
        public bool mPitcherSelected;
        /// <summary>
        /// Default for the "useOptimal" preference when it was never saved; the optimal and
        /// multiple buttons overwrite both the field and the preference.
        /// </summary>
        private bool mUseOptimal = true;
        /// <summary>
        /// Read once when the instance is created, so it does not follow later changes made through
        /// the site buttons, which update DataManager.Manager.PreferredSite directly.
        /// </summary>
        private long mSiteId = DataManager.Manager.PreferredSite.Id;
        
        /// <summary>
        /// Newtonsoft settings that write .NET property names as camelCase JSON names.
        /// </summary>
        private static JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver()
        };

        private string sendStatGroup;

        /// <summary>
        /// Current projection list: given by the constructor, set to an empty list when a fetch
        /// starts, then replaced by the fetched and filtered list.
        /// </summary>
        private List<ILegacyProjection> mProjList;
        private IProjectionSalary mSalary;

        /// <summary>
        /// Passing projections lets OnViewCreated work out the salary bounds and build the sliders
        /// before the first fetch finishes.
        /// </summary>
        public PlayerProjectionsSettingsFragment(List<ILegacyProjection> projections)
        {
            mProjList = projections;
        }

        /// <summary>
        /// Android recreates fragments through a public parameterless constructor; in that case
        /// mProjList stays null and the sliders wait for populateUI.
        /// </summary>
        public PlayerProjectionsSettingsFragment()
        { 

        }

        /// <summary>
        /// Restores the saved filter lists before any view exists; a key that was never written
        /// returns null, so the empty default list is kept.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Needs the attached Activity, which is available by OnCreate.
            Preferences = global::Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(Activity);
            prefEditor = Preferences.Edit();

            if (Preferences.GetStringSet("positionFilters", null) != null)
            {
                // ToList copies the stored set into a mutable list that the click handlers can add
                // to and remove from.
                mPositionFilter = Preferences.GetStringSet("positionFilters", null).ToList();
            }

            if (Preferences.GetStringSet("statsFilters", null) != null)
            {
                mStatsFilter = Preferences.GetStringSet("statsFilters", null).ToList();
            }

            if (Preferences.GetStringSet("teamFilters", null) != null)
            {
                mTeamFilter = Preferences.GetStringSet("teamFilters", null).ToList();
            }
        }

        /// <summary>
        /// Inflates the settings layout without attaching it, because the fragment manager attaches
        /// the returned view itself.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Android.Resource.Layout.Layout_Projections_Settings, container, false);
        }

        /// <summary>
        /// Binds every view first; the setup calls below and the handlers read these fields, so
        /// this lookup must come first.
        /// </summary>
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            mNFLButton = view.FindViewById<Button>(Android.Resource.Id.nflButton);
            mNBAButton = view.FindViewById<Button>(Android.Resource.Id.nbaButton);
            mPGAButton = view.FindViewById<Button>(Android.Resource.Id.pgaButton);
            mNHLButton = view.FindViewById<Button>(Android.Resource.Id.nhlButton);
            mMLBButton = view.FindViewById<Button>(Android.Resource.Id.mlbButton);
            mPositionLayout = view.FindViewById<LinearLayout>(Android.Resource.Id.positionButtonLayout);
            mStatGroupLayout = view.FindViewById<LinearLayout>(Android.Resource.Id.statGroupButtonLayout);
            mStatGroupButton1 = view.FindViewById<Button>(Android.Resource.Id.statGroupButton1);
            mStatGroupButton2 = view.FindViewById<Button>(Android.Resource.Id.statGroupButton2);
            mOptimalButton = view.FindViewById<Button>(Android.Resource.Id.optimalButton);
            mMultipleButton = view.FindViewById<Button>(Android.Resource.Id.multipleButton);
            mMaxSlider = view.FindViewById<SeekBar>(Android.Resource.Id.maxSliderBar);
            mMinSlider = view.FindViewById<SeekBar>(Android.Resource.Id.minSliderBar);
            mMaxValue = view.FindViewById<TextView>(Android.Resource.Id.maxValue);
            mMinValue = view.FindViewById<TextView>(Android.Resource.Id.minValue);
            mLowMaxValue = view.FindViewById<TextView>(Android.Resource.Id.lowMaxValue);
            mHighMaxValue = view.FindViewById<TextView>(Android.Resource.Id.highMaxValue);
            mLowMinValue = view.FindViewById<TextView>(Android.Resource.Id.lowMinValue);
            mHighMinValue = view.FindViewById<TextView>(Android.Resource.Id.highMinValue);
            mFanDuelButton = view.FindViewById<ImageButton>(Android.Resource.Id.fanDuelButton);
            mDraftKingButton = view.FindViewById<ImageButton>(Android.Resource.Id.draftKingButton);
            mFantasyDraftButton = view.FindViewById<ImageButton>(Android.Resource.Id.fantasyDraftButton);
            mYahooButton = view.FindViewById<ImageButton>(Android.Resource.Id.yahooButton);
            mFanDuelTextView = view.FindViewById<TextView>(Android.Resource.Id.fanDuelText);
            mDraftKingTextView = view.FindViewById<TextView>(Android.Resource.Id.draftKingTextView);
            mFantasyDraftTextView = view.FindViewById<TextView>(Android.Resource.Id.fantasyDraftTextView);
            mYahooTextView = view.FindViewById<TextView>(Android.Resource.Id.yahooText);
            mStatScrollLayout = view.FindViewById<LinearLayout>(Android.Resource.Id.statScrollLayout);
            mProgressBar = view.FindViewById<ProgressBar>(Android.Resource.Id.progressBar);

            // Buttons are built from whatever mProjList holds now; with no projections yet, the
            // stat row stays empty until populateUI rebuilds it after the fetch.
            setupPositionFilters();
            setupStatGroupFilters();
            SetStatGroupLayout();
            SetSportButton();
            // The stat group row always starts with the first button shown as selected.
            setButtonColor(mStatGroupButton1, true);
            setButtonColor(mStatGroupButton2, false);
            // Highlights the saved mode, falling back to mUseOptimal (true) when "useOptimal" was
            // never stored.
            if (Preferences.GetBoolean("useOptimal", mUseOptimal))
            {
                setButtonColor(mOptimalButton, true);
                setButtonColor(mMultipleButton, false);
            }
            else
            {
                setButtonColor(mOptimalButton, false);
                setButtonColor(mMultipleButton, true);
            }
            SetSiteText();

            // Salary bounds and sliders can only be set up once projections exist; otherwise
            // populateUI does this after the fetch.
            if (mProjList != null)
            {
                mMaxSalary = GetMaxSalary(mProjList);
                mMinSalary = GetMinSalary(mProjList);
                setupSalarySliders();
            }

            #region Click Events
            // Each site handler logs every known site with its list index, sets the preferred site
            // by id and recolors the site labels; site clicks do not start a new fetch.
            mFanDuelButton.Click += (sender, e) =>
            {
                var b = DataManager.Manager.Sites;
                foreach (var s in b)
                {
                    global::Android.Util.Log.Info(this.Class.SimpleName, b.IndexOf(s) + " " + s.Name);
                }

                // Site id 2 matches the first case in SetSiteText, so this label becomes
                // highlighted.
                DataManager.Manager.PreferredSite = DataManager.Manager.GetSite(2);
                SetSiteText();
               
            };

            mDraftKingButton.Click += (sender, e) =>
            {
                var b = DataManager.Manager.Sites;
                foreach (var s in b)
                {
                    global::Android.Util.Log.Info(this.Class.SimpleName, b.IndexOf(s) + " " + s.Name);
                }

                // Site id 20; the following log confirms which site GetSite returned.
                DataManager.Manager.PreferredSite = DataManager.Manager.GetSite(20);
                global::Android.Util.Log.Info(this.Class.SimpleName, "preferred site: " + DataManager.Manager.PreferredSite.Name);
                SetSiteText();
            };

            mFantasyDraftButton.Click += (sender, e) =>
            {
                var b = DataManager.Manager.Sites;
                foreach (var s in b)
                {
                    global::Android.Util.Log.Info(this.Class.SimpleName, b.IndexOf(s) + " " + s.Name);
                }

                // Site id 43, highlighted with the Secondary color in SetSiteText.
                DataManager.Manager.PreferredSite = DataManager.Manager.GetSite(43);
                global::Android.Util.Log.Info(this.Class.SimpleName, "preferred site: " + DataManager.Manager.PreferredSite.Name);
                SetSiteText();
            };

            mYahooButton.Click += (sender, e) =>
            {
                var b = DataManager.Manager.Sites;
                foreach (var s in b)
                {
                    global::Android.Util.Log.Info(this.Class.SimpleName, b.IndexOf(s) + " " + s.Name);
                }

                // Site id 50, also highlighted with the Secondary color.
                DataManager.Manager.PreferredSite = DataManager.Manager.GetSite(50);
                SetSiteText();
            };

            // Stat group buttons only swap highlight colors and set mPitcherSelected and
            // currentStatGroup; the position row keeps its buttons until setupPositionFilters runs
            // again in populateUI.
            mStatGroupButton1.Click += (sender, e) =>
            {
                setButtonColor(mStatGroupButton1, true);
                setButtonColor(mStatGroupButton2, false);
                mPitcherSelected = false;
                currentStatGroup = "mlb-hitter";
            };
            mStatGroupButton2.Click += (sender, e) =>
            {
                setButtonColor(mStatGroupButton1, false);
                setButtonColor(mStatGroupButton2, true);
                mPitcherSelected = true;
                currentStatGroup = "mlb-pitcher";
            };

            // Saves the mode at once with Apply, which updates the in-memory preferences straight
            // away and writes to disk in the background, then fetches again.
            mOptimalButton.Click += (sender, e) =>
            {
                setButtonColor(mOptimalButton, true);
                setButtonColor(mMultipleButton, false);
                mUseOptimal = true;
                prefEditor.PutBoolean("useOptimal", mUseOptimal);
                prefEditor.Apply();
                // Task.Run keeps the start of GetAllProjections off the UI thread; it reaches
                // views only through RunOnUiThread.
                Task.Run(() => GetAllProjections());
             };
            mMultipleButton.Click += (sender, e) =>
            {
                setButtonColor(mOptimalButton, false);
                setButtonColor(mMultipleButton, true);
                mUseOptimal = false;
                prefEditor.PutBoolean("useOptimal", mUseOptimal);
                prefEditor.Apply();
                Task.Run(() => GetAllProjections());
            };

            // Sport ids 3, 1, 2, 4 and 6 match the cases in SetSportButton and the position lists
            // in setupPositionFilters.
            mNBAButton.Click += (sender, e) =>
            {
                DataManager.Manager.PreferredSport = DataManager.Manager.GetSport(3);
                SetSportButton();
                mTeamFilter.Clear();
                // Commit writes the cleared team filter synchronously; the Apply after it has no
                // pending changes left to write.
                prefEditor.PutStringSet("teamFilters", mTeamFilter).Commit();
                prefEditor.Apply();
                // A new sport needs new projections, so a background fetch starts right after the
                // selection.
                Task.Run(() => GetAllProjections());
            };

            mNFLButton.Click += (sender, e) =>
            {
                DataManager.Manager.PreferredSport = DataManager.Manager.GetSport(1);
                SetSportButton();
                mTeamFilter.Clear();
                prefEditor.PutStringSet("teamFilters", mTeamFilter).Commit();
                prefEditor.Apply();
                Task.Run(() => GetAllProjections());
            };

            mMLBButton.Click += (sender, e) =>
            {
                DataManager.Manager.PreferredSport = DataManager.Manager.GetSport(2);
                SetSportButton();
                mTeamFilter.Clear();
                prefEditor.PutStringSet("teamFilters", mTeamFilter).Commit();
                prefEditor.Apply();
                Task.Run(() => GetAllProjections());
            };

            mNHLButton.Click += (sender, e) =>
            {
                DataManager.Manager.PreferredSport = DataManager.Manager.GetSport(4);
                SetSportButton();
                mTeamFilter.Clear();
                prefEditor.PutStringSet("teamFilters", mTeamFilter).Commit();
                prefEditor.Apply();
                Task.Run(() => GetAllProjections());
            };

            mPGAButton.Click += (sender, e) =>
            {
                DataManager.Manager.PreferredSport = DataManager.Manager.GetSport(6);
                SetSportButton();
                mTeamFilter.Clear();
                prefEditor.PutStringSet("teamFilters", mTeamFilter).Commit();
                prefEditor.Apply();
                Task.Run(() => GetAllProjections());
            };
            #endregion
        }

        /// <summary>
        /// Fetches on every resume, so changes made elsewhere while the fragment was hidden show up
        /// when it returns.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();

            Task.Run(() => GetAllProjections());
        }

        /// <summary>
        /// Runs from a thread-pool task, so the progress bar is shown through RunOnUiThread, and
        /// mProjList is replaced by an empty list at once so nothing reads the previous sport's
        /// data while the request runs.
        /// </summary>
        private Task GetAllProjections()
        {
            Activity.RunOnUiThread(() => mProgressBar.Visibility = ViewStates.Visible);
            mProjList = new List<ILegacyProjection>();
            // The continuation also runs off the UI thread; every view change inside it is posted
            // back with RunOnUiThread.
            return DataManager.Manager.GetAllProjectionsForSport(null).ContinueWith(task =>
            {
                // On failure or cancellation the fragment may already be detached, hence
                // Activity?; a toast is shown and mProjList stays empty.
                if (task.IsFaulted || task.IsCanceled)
                {
                    Activity?.RunOnUiThread(() =>
                    {
                        mProgressBar.Visibility = ViewStates.Gone;
                        Toast.MakeText(Activity, "An error occurred. Please try again later.", ToastLength.Short).Show();
                    });
                    return;
                }
                // Worked out once per fetch from the preferred site and sport ids; when true, each
                // kept projection calls AddEcr for the site.
                bool requestEcrData = Core.Data.DataManager.Manager.checkForProductIdBySiteAndSport((int)DataManager.Manager.PreferredSite.Id, (int)DataManager.Manager.PreferredSport.Id, true);
                // Bounds are reset so the first kept salary replaces both: salaries 3500 and 9000
                // end as min 3500 and max 9000.
                mMaxSalary = 0;
                mMinSalary = 99999999;
                mProjList = task.Result;
                // A copy is filtered so that mProjList keeps the raw result; rejected items are
                // collected and removed after the loop, since removing from a List while
                // enumerating it throws.
                List<ILegacyProjection> projToShow = mProjList.ToList();
                List<ILegacyProjection> projToHide = new List<ILegacyProjection>();
                foreach (var proj in projToShow)
                {
                    // A projection is dropped when it is null, has no salary entry for the
                    // preferred site, or has a salary of zero.
                    if (proj == null)
                    {
                        projToHide.Add(proj);
                        continue;
                    }
                    if (proj.schedule.GetSalary(DataManager.Manager.PreferredSite.Id) == null)
                    {
                        projToHide.Add(proj);
                        continue;
                    }
                    if (proj.schedule.GetSalaryFloat(DataManager.Manager.PreferredSite.Id) == 0)
                    {
                        projToHide.Add(proj);
                        continue;
                    }
                    // Stores the site-specific points per salary, projection and deviation on the
                    // projection, so the sort below and later screens use this site's figures.
                    proj.ptsPerSalary = proj.getPtsPerSalary(DataManager.Manager.PreferredSite.Id);
                    proj.projection = proj.getProjection(DataManager.Manager.PreferredSite.Id);
                    proj.deviationFloat = proj.getDeviationFloat(DataManager.Manager.PreferredSite.Id);
                    // float.Parse uses the current culture and throws on a non-numeric salary
                    // string, which faults the task.
                    if (float.Parse(proj.schedule.GetSalary(DataManager.Manager.PreferredSite.Id).salary) > mMaxSalary)
                    {
                        mMaxSalary = float.Parse(proj.schedule.GetSalary(DataManager.Manager.PreferredSite.Id).salary);
                    }
                    if (float.Parse(proj.schedule.GetSalary(DataManager.Manager.PreferredSite.Id).salary) < mMinSalary)
                    {
                        mMinSalary = float.Parse(proj.schedule.GetSalary(DataManager.Manager.PreferredSite.Id).salary);
                    }

                    if (requestEcrData)
                    {
                        proj.AddEcr(DataManager.Manager.PreferredSite.Id);
                    }

                    // Each kept projection appends its schedule as a game; players in the same
                    // game produce duplicates, which are removed further down.
                    ProjectionSlateGame psg = new ProjectionSlateGame();
                    psg.id = proj.schedule.id + "";
                    psg.date = proj.schedule.date;
                    psg.team_away = proj.schedule.team_away;
                    psg.team_home = proj.schedule.team_home;
                    psg.sport_id = proj.schedule.sport_id;
                    mGameList.Add(psg);
                }

                foreach (var o in projToHide)
                {
                    projToShow.Remove(o);
                }

                // With nothing left to show, a warning dialog replaces the normal update;
                // mProjList keeps the unfiltered task result set above.
                if (projToShow.Count <= 0)
                {
                    Activity.RunOnUiThread(() =>
                    {
                        string message = "No projections available currently for " + DataManager.Manager.PreferredSport.Hashtag
                            + ", please check back later or change sport and filter settings.";
                        var builder = new AndroidX.AppCompat.App.AlertDialog.Builder(Activity);
                        builder.SetTitle("Warning");
                        builder.SetMessage(message);
                        builder.SetCancelable(true);
                        // The OK button only closes the dialog.
                        builder.SetPositiveButton("OK", (a, b) =>
                        {
                            return;
                        });
                        builder.Show();
                        mProgressBar.SetVisibility(ViewStates.Gone);
                    });

                    return;
                }

                // Highest projection first, so mProjList[0], the source of the stat button names,
                // becomes the top projected player.
                projToShow = projToShow.OrderByDescending(o => o.projection).ToList();
                // Sport id 6 skips team pairing.
                if (DataManager.Manager.PreferredSport.Id != 6)
                {
                    // Keeps the first game for each schedule id string, so every game is paired
                    // once.
                    mGameList = mGameList.GroupBy(schedule => schedule.id).Select(group => group.First()).ToList();
                    foreach (var game in mGameList)
                    {
                        // Marks the home and away team objects, sets the game date on each and
                        // gives each the other's hashtag as its opponent.
                        ProjectionTeam teamHome = new ProjectionTeam();
                        ProjectionTeam teamAway = new ProjectionTeam();
                        teamHome = (ProjectionTeam)game.team_home;
                        teamHome.isHome = true;
                        teamHome.date = game.date;
                        teamAway = (ProjectionTeam)game.team_away;
                        teamAway.isHome = false;
                        teamAway.date = game.date;
                        teamHome.opponent = teamAway.hashtag;
                        teamAway.opponent = teamHome.hashtag;
                    }
                }
                // The filtered, sorted list is published before populateUI runs, because
                // populateUI reads mProjList for the stat names and salary bounds.
                mProjList = projToShow;
                Activity.RunOnUiThread(() =>
                {
                    mProgressBar.Visibility = ViewStates.Gone;
                    populateUI();
                });
            });

        }

        /// <summary>
        /// Slider progress is an offset from mMinSalary, so Max is the salary span: min 3000 and
        /// max 9500 give Max 6500. The odd preference defaults (0.25 and -0.32) mark a key that was
        /// never written.
        /// </summary>
        private void updateSalarySlidersMinMax()
        {
            mMaxSlider.Max = (int)(mMaxSalary - mMinSalary);
            mMinSlider.Max = (int)(mMaxSalary - mMinSalary);

            if (Preferences.GetFloat("maxSalary", 0.25f) == 0.25f)
            {
                // With no saved maximum, the slider covers the whole span and mMaxSalary itself is
                // stored.
                mMaxSlider.Progress = (int)(mMaxSalary - mMinSalary);
                prefEditor.PutFloat("maxSalary", mMaxSalary).Apply();
            }
            else
            {
                // A saved maximum becomes an offset; SeekBar clamps progress to 0..Max, so a saved
                // 12000 with min 3000 and Max 6500 ends at 6500, and 9500 is stored back.
                mMaxSlider.Progress = (int)(Preferences.GetFloat("maxSalary", 0.25f) - mMinSalary);
                prefEditor.PutFloat("maxSalary", mMaxSlider.Progress + mMinSalary).Apply();
            }

            global::Android.Util.Log.Debug(this.Class.SimpleName, "max Salary: " + mMaxSalary.ToString());
            if (Preferences.GetFloat("minSalary", -0.32f) == -0.32f)
            {
                // With no saved minimum, the slider starts at the lowest salary and that salary is
                // stored.
                mMinSlider.Progress = 0;
                prefEditor.PutFloat("minSalary", mMinSalary).Apply();
            } else
            {
                mMinSlider.Progress = (int)(Preferences.GetFloat("minSalary", -0.32f) - mMinSalary);
            }

            global::Android.Util.Log.Debug(this.Class.SimpleName, "min Salary: " + mMinSalary.ToString());

            // The current labels show absolute salaries (offset plus mMinSalary); both sliders
            // share the same low and high edge labels, recomputed from mProjList.
            mMaxValue.Text = string.Format(_KiloFormatter, "${0:K}", mMaxSlider.Progress + mMinSalary);
            mMinValue.Text = string.Format(_KiloFormatter, "${0:K}", mMinSlider.Progress + mMinSalary);
            mHighMaxValue.Text = string.Format(_KiloFormatter, "${0:K}", GetMaxSalary(mProjList));
            mLowMaxValue.Text = string.Format(_KiloFormatter, "${0:K}", GetMinSalary(mProjList));
            mHighMinValue.Text = string.Format(_KiloFormatter, "${0:K}", GetMaxSalary(mProjList));
            mLowMinValue.Text = string.Format(_KiloFormatter, "${0:K}", GetMinSalary(mProjList));
        }

        /// <summary>
        /// Rebuilds the whole screen on the UI thread after a successful fetch, using the filtered
        /// mProjList for the stat names and salary bounds.
        /// </summary>
        private void populateUI()
        {
            mProgressBar.Visibility = ViewStates.Visible;
            setupPositionFilters();
            setupStatGroupFilters();
            SetStatGroupLayout();
            SetSportButton();
            setButtonColor(mStatGroupButton1, true);
            setButtonColor(mStatGroupButton2, false);
            if (Preferences.GetBoolean("useOptimal", mUseOptimal))
            {
                setButtonColor(mOptimalButton, true);
                setButtonColor(mMultipleButton, false);
            }
            else
            {
                setButtonColor(mOptimalButton, false);
                setButtonColor(mMultipleButton, true);
            }
            SetSiteText();
            // Bounds are recomputed from the filtered list through the shared helpers;
            // GetMinSalary ignores salaries of zero or below.
            mMaxSalary = GetMaxSalary(mProjList);
            mMinSalary = GetMinSalary(mProjList);
            setupSalarySliders();
            mProgressBar.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Sets the slider ranges from saved or default values first, then attaches handlers that
        /// snap, clamp, relabel and save on each change.
        /// </summary>
        public void setupSalarySliders()
        {
            updateSalarySlidersMinMax();
            mMaxSlider.ProgressChanged += (sender, e) =>
            {
                // Snaps to whole hundreds: progress 6543 becomes 6500. Setting Progress raises the
                // event again with the snapped value, and that pass changes nothing.
                mMaxSlider.Progress = mMaxSlider.Progress - mMaxSlider.Progress % 100;
                // The maximum may not fall below the minimum slider; the min handler applies the
                // mirror rule.
                if ((sender as SeekBar).Progress < mMinSlider.Progress)
                {
                    mMaxSlider.Progress = mMinSlider.Progress;
                }
                mMaxValue.Text = string.Format(_KiloFormatter, "${0:K}", mMaxSlider.Progress + mMinSalary);

                // Saved as an absolute salary, the same form updateSalarySlidersMinMax reads back
                // and turns into an offset.
                prefEditor.PutFloat("maxSalary", mMaxSlider.Progress + mMinSalary).Apply();
                global::Android.Util.Log.Debug(this.Class.SimpleName, "max salary saved to preferences: " + Preferences.GetFloat("maxSalary", -0.1f).ToString());
            };
            mMinSlider.ProgressChanged += (sender, e) =>
            {
                // Same snapping as the maximum: 1270 becomes 1200.
                mMinSlider.Progress = mMinSlider.Progress - mMinSlider.Progress % 100;
                if ((sender as SeekBar).Progress > mMaxSlider.Progress)
                {
                    mMinSlider.Progress = mMaxSlider.Progress;
                }
                mMinValue.Text = string.Format(_KiloFormatter, "${0:K}", mMinSlider.Progress + mMinSalary);

                // Stored as offset plus mMinSalary, so an offset of 1200 over a 3000 minimum saves
                // 4200.
                prefEditor.PutFloat("minSalary", mMinSlider.Progress + mMinSalary).Apply();
                global::Android.Util.Log.Debug(this.Class.SimpleName, "min salary saved to preferences: " + Preferences.GetFloat("minSalary", -0.1f).ToString());
            };
        }

        /// <summary>
        /// The hitter and pitcher row is shown only for sport id 2.
        /// </summary>
        private void SetStatGroupLayout()
        {
            if (DataManager.Manager.PreferredSport.Id != 2)
            {
                mStatGroupLayout.SetVisibility(ViewStates.Gone);
            }
            else
            {
                mStatGroupLayout.SetVisibility(ViewStates.Visible);
            }
        }

        /// <summary>
        /// Resets all four site labels to the body color, then highlights the one that matches the
        /// preferred site id: 2 and 20 use Primary, 43 and 50 use Secondary. Any other id leaves
        /// none highlighted.
        /// </summary>
        private void SetSiteText()
        {
            mFanDuelTextView.SetTextColor(ColorHelper.GetColor(Activity, (Android.Resource.Color.Body_Color)));
            mDraftKingTextView.SetTextColor(ColorHelper.GetColor(Activity, (Android.Resource.Color.Body_Color)));
            mFantasyDraftTextView.SetTextColor(ColorHelper.GetColor(Activity, (Android.Resource.Color.Body_Color)));
            mYahooTextView.SetTextColor(ColorHelper.GetColor(Activity, (Android.Resource.Color.Body_Color)));
            global::Android.Util.Log.Debug(this.Class.SimpleName, "preferred site: " + DataManager.Manager.PreferredSite.Name);
            switch (DataManager.Manager.PreferredSite.Id)
            {
                case 2:
                    mFanDuelTextView.SetTextColor(ColorHelper.GetColor(Activity, (Android.Resource.Color.Primary)));
                    break;
                case 20:
                    // This label alone is recolored through RunOnUiThread; the call has the same
                    // effect when already on the UI thread.
                    Activity.RunOnUiThread(() =>
                    {
                        mDraftKingTextView.SetTextColor(ColorHelper.GetColor(Activity, (Android.Resource.Color.Primary)));
                    });
                    break;
                case 43:
                    mFantasyDraftTextView.SetTextColor(ColorHelper.GetColor(Activity, (Android.Resource.Color.Secondary)));
                    break;
                case 50:
                    mYahooTextView.SetTextColor(ColorHelper.GetColor(Activity, (Android.Resource.Color.Secondary)));
                    break;
            }
        }

        /// <summary>
        /// Clears every sport highlight, then selects the one matching the preferred sport id; an
        /// id outside 1, 2, 3, 4 and 6 leaves none selected. The stat group row is updated each
        /// time.
        /// </summary>
        private void SetSportButton()
        {
            setButtonColor(mNBAButton, false);
            setButtonColor(mMLBButton, false);
            setButtonColor(mNFLButton, false);
            setButtonColor(mNHLButton, false);
            setButtonColor(mPGAButton, false);
            switch (DataManager.Manager.PreferredSport.Id)
            {
                case 1:
                    setButtonColor(mNFLButton, true);
                    break;
                case 2:
                    setButtonColor(mMLBButton, true);
                    break;
                case 3:
                    setButtonColor(mNBAButton, true);
                    break;
                case 4:
                    setButtonColor(mNHLButton, true);
                    break;
                case 6:
                    setButtonColor(mPGAButton, true);
                    break;
            }
            SetStatGroupLayout();
        }

        /// <summary>
        /// Replaces the position row with buttons for the current sport: ids 1, 3 and 4 have fixed
        /// lists, sport 2 has hitter positions unless the pitcher group is selected, and any other
        /// sport gets none.
        /// </summary>
        private void setupPositionFilters()
        {
            foreach (Button button in mPositionButtons)
            {
                mPositionLayout.RemoveView(button);
            }
            var positions = new List<string>();
            if (DataManager.Manager.PreferredSport.Id == 1)
            {
                positions = new List<string> { "QB", "RB", "WR", "TE", "K", "D" };
            }

            else if (DataManager.Manager.PreferredSport.Id == 2)
            {
                if (mPitcherSelected == true)
                {
                    positions = new List<string>();
                }
                else
                {
                    positions = new List<string> { "C", "1B", "2B", "3B", "SS", "OF" };
                }
            }

            else if (DataManager.Manager.PreferredSport.Id == 3)
            {
                positions = new List<string> { "PG", "SG", "SF", "PF", "C" };
            }

            else if (DataManager.Manager.PreferredSport.Id == 4)
            {
                positions = new List<string> { "G", "W", "D", "C" };
            }


            // Buttons split the screen width evenly: 1080 px with six positions gives 180 px each.
            int spaceWidth = (int)((float)Resources.DisplayMetrics.WidthPixels / positions.Count);
            var metrics = global::Android.App.Application.Context.Resources.DisplayMetrics;
            //get the metrics for the screen
            var dpHeight = 50;
            // Converts 50 dp to pixels and rounds: at a density of 2.625 this is 131.25 + 0.5 =
            // 131.75, truncated to 131.
            var pixelHeight = (int)((dpHeight * metrics.Density) + 0.5f);

            for (int i = 0; i < positions.Count; i++)
            {
                var posButton = new Button(global::Android.App.Application.Context);
                posButton.SetText(positions[i]);
                // The starting color shows saved selections: Primary when the position is already
                // in mPositionFilter, light gray otherwise.
                if (mPositionFilter.Contains(posButton.Text))
                {
                    Log.Debug(this.Class.SimpleName, posButton.Text + " is already selected");
                    posButton.SetTextColor(ColorHelper.GetColor(global::Android.App.Application.Context, (Android.Resource.Color.Primary)));
                }
                else
                {
                    Log.Debug(this.Class.SimpleName, posButton.Text + " is not already selected");
                    posButton.SetTextColor(global::Android.Graphics.Color.LightGray);
                }
                posButton.SetBackgroundColor(global::Android.Graphics.Color.White);
                var param = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);
                param.Width = spaceWidth;
                param.Height = pixelHeight;
                posButton.LayoutParameters = param;
                mPositionLayout.AddView(posButton, param);
                mPositionButtons.Add(posButton);
                posButton.RequestLayout();

                // Toggles the position in mPositionFilter, recolors the button to match and saves
                // the list right away; posButton is declared inside the loop, so each handler
                // recolors its own button.
                posButton.Click += (sender, e) =>
                {
                    Button thisButton = (Button)sender;
                    if (mPositionFilter.Contains(thisButton.Text))
                    {
                        mPositionFilter.Remove(thisButton.Text);
                        posButton.SetTextColor(global::Android.Graphics.Color.LightGray);
                    }
                    else
                    {
                        mPositionFilter.Add(thisButton.Text);
                        posButton.SetTextColor(ColorHelper.GetColor(global::Android.App.Application.Context, (Android.Resource.Color.Primary)));
                    }
                    UpdatePositionFilter();
                };
            }
            // Posted to the UI thread so the rebuilt row is measured again; View is the fragment's
            // root view.
            Activity.RunOnUiThread(() =>
            {
                mPositionLayout.RequestLayout();
                View.RequestLayout();
            });
        }

        /// <summary>
        /// Writes the current selection under "positionFilters", which OnCreate reads the next time
        /// the fragment is created.
        /// </summary>
        public void UpdatePositionFilter()
        {
            var s = mPositionFilter;
            prefEditor.PutStringSet("positionFilters", s).Apply();
        }

        /// <summary>
        /// Selected shows the Primary background with white text; unselected reverses this to a
        /// white background with Primary text.
        /// </summary>
        private void setButtonColor(Button b, bool selected)
        {
            if (selected)
            {
                b.SetBackgroundColor(ColorHelper.GetColor(global::Android.App.Application.Context, (Android.Resource.Color.Primary)));
                b.SetTextColor(global::Android.Graphics.Color.White);
            }
            else
            {
                b.SetBackgroundColor(global::Android.Graphics.Color.White);
                b.SetTextColor(ColorHelper.GetColor(global::Android.App.Application.Context, (Android.Resource.Color.Primary)));
            }
        }

        /// <summary>
        /// Rebuilds the stat row from the stat names of the first projection only; with no
        /// projections the row stays empty.
        /// </summary>
        private void setupStatGroupFilters()
        {
            foreach (Button s in mStatsButtons)
            {
                mStatScrollLayout.RemoveView(s);
            }
            mStatsButtons.Clear();

            var stats = new List<String>();
            if (mProjList != null && mProjList.Count > 0)
            {
                var proj = mProjList[0];
                for (int x = 0; x < proj.allStats.Count; x++)
                {
                    var stat = proj.allStats[x];
                    stats.Add(stat.name);
                }
            }

            // Each button takes one fifth of the screen width whatever the number of stats: 1080
            // px gives 216 px.
            int spaceWidth = (int)(Resources.DisplayMetrics.WidthPixels / 5f);
            var metrics = global::Android.App.Application.Context.Resources.DisplayMetrics;
            //get the metrics for the screen
            var dpHeight = 50; //get the height you want
            var pixelHeight = (int)((dpHeight * metrics.Density) + 0.5f);

            if (stats != null)
            {
                for (int i = 0; i < stats.Count; i++)
                {
                    var statButton = new Button(global::Android.App.Application.Context);
                    statButton.SetTextColor(ColorHelper.GetColor(global::Android.App.Application.Context, (Android.Resource.Color.Primary)));
                    statButton.SetText(stats[i]);
                    statButton.SetBackgroundColor(global::Android.Graphics.Color.White);
                    // A stat already in mStatsFilter starts in the Checked color; otherwise it
                    // uses Primary.
                    if (mStatsFilter.Contains(statButton.Text))
                    {
                        statButton.SetTextColor(ColorHelper.GetColor(global::Android.App.Application.Context, (Android.Resource.Color.Checked)));
                    }
                    else
                    {
                        statButton.SetTextColor(ColorHelper.GetColor(global::Android.App.Application.Context, (Android.Resource.Color.Primary)));
                    }
                    var param = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);
                    param.Width = spaceWidth;
                    param.Height = pixelHeight;
                    statButton.LayoutParameters = param;
                    mStatScrollLayout.AddView(statButton, param);
                    mStatsButtons.Add(statButton);
                    statButton.RequestLayout();

                    // A click toggles the stat in mStatsFilter: removal sets Primary text, adding
                    // sets light gray, and then the sort position is recounted and the list saved.
                    statButton.Click += (sender, e) =>
                    {
                        Button thisButton = (Button)sender;
                        if (mStatsFilter.Contains(thisButton.Text))
                        {
                            mStatsFilter.Remove(thisButton.Text);
                            statButton.SetTextColor(ColorHelper.GetColor(global::Android.App.Application.Context, (Android.Resource.Color.Primary)));
                        }
                        else
                        {
                            mStatsFilter.Add(thisButton.Text);
                            statButton.SetTextColor(global::Android.Graphics.Color.LightGray);
                        }
                        UpdateStatsFilter();
                    };
                }

                Activity.RunOnUiThread(() =>
                {
                    mStatScrollLayout.RequestLayout();
                    View.RequestLayout();
                });
            }
        }

        /// <summary>
        /// Counts the stats not in mStatsFilter that come before mSortingStatName: with stats A, B,
        /// C, D, filter {B} and name D, A and C are counted, giving 2. If the name is not found,
        /// the count is every stat not in the filter.
        /// </summary>
        private void UpdateStatsFilter()
        {
            if (mProjList.Count() > 0)
            {
                var proj = mProjList[0];

                mSortingPosition = 0;
                for (int x = 0; x < proj.allStats.Count; x++)
                {
                    var stat = proj.allStats[x];
                    if (!mStatsFilter.Contains(stat.name))
                    {
                        if (stat.name.Equals(mSortingStatName))
                        {
                            break;
                        }
                        else
                        {
                            mSortingPosition++;
                        }
                    }
                }
            }

            // Saved whether or not any projection exists, under the "statsFilters" key that
            // OnCreate restores.
            var s = mStatsFilter;
            prefEditor.PutStringSet("statsFilters", s).Apply();
        }

        /// <summary>
        /// Lowest positive salary for the preferred site; missing or non-positive salaries are
        /// skipped, and an empty list returns the starting value 10000000.
        /// </summary>
        public static float GetMinSalary(List<ILegacyProjection> proj)
        {
            float min = 10000000;
            foreach (ILegacyProjection p in proj)
            {
                var s = p.schedule.GetSalary(DataManager.Manager.PreferredSite.Id);
                if (s != null && float.Parse(s.salary) < min && float.Parse(s.salary) > 0)
                {
                    min = float.Parse(s.salary);
                }
            }

            return (min);
        }

        /// <summary>
        /// Highest salary for the preferred site, or 0 when no projection has a salary entry; each
        /// salary string is parsed with float.Parse.
        /// </summary>
        public static float GetMaxSalary(List<ILegacyProjection> proj)
        {
            float max = 0;
            // The null check uses this captured id, while the parse reads PreferredSite.Id again.
            long siteId = DataManager.Manager.PreferredSite.Id;
            foreach (ILegacyProjection p in proj)
            {
                if (p.schedule.GetSalary(siteId) != null)
                {
                    if (float.Parse(p.schedule?.GetSalary(DataManager.Manager.PreferredSite.Id)?.salary) > max)
                    {
                        max = float.Parse(p.schedule.GetSalary(DataManager.Manager.PreferredSite.Id).salary);
                    }
                }
            }

            return (max);
        }

        /// <summary>
        /// Click listener that looks up the four site labels inside a given view and recolors them
        /// by the preferred site when clicked.
        /// </summary>
        private class OnSiteClick : Java.Lang.Object, View.IOnClickListener
        {
            private Context mActivity;
            private View mView;
            private ImageButton fanDuelButton;
            private TextView fanDuelTextView;
            private TextView draftKingTextView;
            private TextView fantasyDraftTextView;
            private TextView yahooTextView;

            /// <summary>
            /// Keeps the context for color lookups and finds the labels once, so every click reuses
            /// them.
            /// </summary>
            public OnSiteClick(View view, Context activity)
            {
                mView = view;
                mActivity = activity;
                fanDuelTextView = mView.FindViewById<TextView>(Android.Resource.Id.fanDuelText);
                draftKingTextView = mView.FindViewById<TextView>(Android.Resource.Id.draftKingTextView);
                fantasyDraftTextView = mView.FindViewById<TextView>(Android.Resource.Id.fantasyDraftTextView);
                yahooTextView = mView.FindViewById<TextView>(Android.Resource.Id.yahooText);
            }

            public void OnClick(View v)
            {
                SetSiteText();
            }

            /// <summary>
            /// Same reset-then-highlight pattern as the fragment's SetSiteText, except that every
            /// highlighted site uses the Secondary color.
            /// </summary>
            private void SetSiteText()
            {
                fanDuelTextView.SetTextColor(ColorHelper.GetColor(mActivity, (Android.Resource.Color.Body_Color)));
                draftKingTextView.SetTextColor(ColorHelper.GetColor(mActivity, (Android.Resource.Color.Body_Color)));
                fantasyDraftTextView.SetTextColor(ColorHelper.GetColor(mActivity, (Android.Resource.Color.Body_Color)));
                yahooTextView.SetTextColor(ColorHelper.GetColor(mActivity, (Android.Resource.Color.Body_Color)));
                global::Android.Util.Log.Debug(this.Class.SimpleName, "preferred site: " + DataManager.Manager.PreferredSite.Name);
                switch (DataManager.Manager.PreferredSite.Id)
                {
                    case 2:
                        fanDuelTextView.SetTextColor(ColorHelper.GetColor(mActivity, (Android.Resource.Color.Secondary)));
                        break;
                    case 20:
                        draftKingTextView.SetTextColor(ColorHelper.GetColor(mActivity, (Android.Resource.Color.Secondary)));
                        break;
                    case 43:
                        fantasyDraftTextView.SetTextColor(ColorHelper.GetColor(mActivity, (Android.Resource.Color.Secondary)));
                        break;
                    case 50:
                        yahooTextView.SetTextColor(ColorHelper.GetColor(mActivity, (Android.Resource.Color.Secondary)));
                        break;
                }
            }
        }
    }
}
