/*
 * Shows the lineup optimizer panel for the current slate and turns the shared player-pool state
 * held by LHQManager into generated lineups. When the view is created, the fragment binds its
 * widgets and list adapter and looks for a user-lineup fragment to refresh; when it resumes, it
 * attaches the button handlers (once) and fills in the slate header. The optimize and randomize
 * buttons build a request body with LHQManager on a background task and POST it to DataManager's
 * optimal URL. A successful reply is parsed back into LHQManager, and for site 20 it is also
 * turned into export JSON that the enter button later passes to LHQExportFragment.
 * UpdateFooterView decides which footer controls are visible from the locked-player count, the
 * slot count and the remaining salary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using Newtonsoft.Json;
using JallaTra.Android;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using JallaTra.Core.Networking;

namespace JallaTra.Android
{
    public class LHQLineupOptimizer : AndroidX.Fragment.App.Fragment
    {
        /// <summary>
        /// Receives this fragment as well as the activity; finishLineup calls
        /// PopulateLockedPlayerCells on it for each locked player after a successful optimization.
        /// </summary>
        LHQOptimizerListAdapter filterListAdapter;
        ListView listView;
        Button optimizeButton;
        Button randomizeButton;
        Button enterButton;
        TextView slate_text;
        TextView capExceededTv;
        TextView replaceTv;
        ImageView mSiteIcon;
        LinearLayout capExceededContainer;
        ProgressBar mProgressBar;
        /// <summary>
        /// Public so another component can assign it before the view is created; otherwise
        /// OnViewCreated searches for it, and it can remain null, so every use in this class checks
        /// for null first.
        /// </summary>
        public LHQUserLineupFragment userLineupFragment = null;
        ImageButton clearButton;
        /// <summary>
        /// Both JSON fields are written by setupDKExport on the request's background path and read
        /// by the enter button; they stay null until a site-20 optimization succeeds.
        /// </summary>
        string mLineupListJson;
        string mPositionListJson;
        /// <summary>
        /// Event handlers are added with +=, so wiring them on every resume would stack duplicates
        /// and one click would start several requests; this flag limits wiring to once per view.
        /// </summary>
        bool mClickHandlersSet;
        /// <summary>
        /// Shared by the LBResult deserialization and the export serialization, so both use
        /// camelCase property names.
        /// </summary>
        private static JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings
        {
            ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver()
        };
        public LHQLineupOptimizer()
        {

        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {

            /*Inflate our layout into this fragments view */
            return inflater.Inflate(Resource.Layout.lhq_lineup_optimizer, container, false);
        }
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            listView = view.FindViewById<ListView>(Resource.Id.lhqOptimizerList);
            filterListAdapter = new LHQOptimizerListAdapter(this.Activity, this);
            listView.Adapter = filterListAdapter;
            // Reset here because a recreated view has new buttons that do not yet have handlers.
            mClickHandlersSet = false;

            mSiteIcon = view.FindViewById<ImageView>(Resource.Id.site_image);
            optimizeButton = view.FindViewById<Button>(Resource.Id.optimize_button);
            randomizeButton = view.FindViewById<Button>(Resource.Id.randomize_button);
            enterButton = view.FindViewById<Button>(Resource.Id.enter_button);
            mProgressBar = view.FindViewById<ProgressBar>(Resource.Id.progressBar);
            clearButton = view.FindViewById<ImageButton>(Resource.Id.clear_button);
            slate_text = view.FindViewById<TextView>(Resource.Id.slate_text);
            capExceededTv = view.FindViewById<TextView>(Resource.Id.cap_exceeded_tv);
            replaceTv = view.FindViewById<TextView>(Resource.Id.replaces_tv);
            capExceededContainer = view.FindViewById<LinearLayout>(Resource.Id.cap_exceeded_container);

            mProgressBar.Visibility = ViewStates.Gone;
            // If no preferred site is set, the null-conditional chain makes the label end with
            // nothing after "on ".
            enterButton.Text = "Enter this lineup on " + DataManager.Manager?.PreferredSite?.Name;
            if (Activity is LHQPlayerPoolActivity)
            {
                // Paired with addStub in OnStop, so the stub is removed while this panel is
                // showing and restored when it stops.
                LHQPlayerPoolParentFragment.removeStub();
            }


            if (userLineupFragment == null)
            {
                // Each top-level fragment's child manager is checked for user_lineup_fragment, and
                // the first hit wins. If the fragment found there is a different type, the cast
                // throws; that exception is logged and the loop moves on to the next fragment.
                foreach (var fragment in Activity.SupportFragmentManager.Fragments)
                {
                    try
                    {
                        var found = (LHQUserLineupFragment)fragment.ChildFragmentManager.FindFragmentById(Resource.Id.user_lineup_fragment);
                        if (found == null)
                        {
                            continue;
                        }
                        userLineupFragment = found;
                        Log.Debug(Tag, "userLineupFragment found in " + fragment.Class.SimpleName);
                        break;
                    }
                    catch (Exception e)
                    {
                        Crashlytics.Crashlytics.LogException(new Java.Lang.Throwable(Logging.GetStackTrace(e, Class.SimpleName) + e.Message));
                        Log.Debug(Tag, "userLineupFragment not found");
                    }
                }
            }
            UpdateFooterView();
            SetHeaderColors();
        }
        public override void OnResume()
        {
            base.OnResume();
            EventLogger.Logger.setCurrentScreen(Activity, "LHQCurrentLineupPage");
            if (!mClickHandlersSet)
            {
            mClickHandlersSet = true;
            optimizeButton.Click += (a, b) =>
            {
                // Only site 20 has this rule: locked, liked and excluded players together must
                // number at least two. For example, 1 locked plus 1 excluded gives 2 and passes,
                // while 1 locked alone shows the toast. Other sites always proceed.
                if (LHQManager.Manager.lockedPlayers.Count + LHQManager.Manager.likedPlayers.Count + LHQManager.Manager.excludedPlayers.Count < 2
                        && DataManager.Manager.PreferredSite.Id == 20)
                {
                    Toast.MakeText(Activity, "Can't build without at least 2 player pool modifications (lock or exclude).", ToastLength.Short).Show();
                }
                else
                {
                    Activity.RunOnUiThread(() =>
                    {
                        mProgressBar.SetVisibility(ViewStates.Visible);
                    });
                    // The request runs off the UI thread; the progress bar is hidden again by
                    // whichever path in GetOptimalLineup finishes.
                    Task.Run(() => Optimize());
                }
            };

            randomizeButton.Click += (a, b) =>
            {
                // Same gate as the optimize button, and the same work except that Randomize is
                // called.
                if (LHQManager.Manager.lockedPlayers.Count + LHQManager.Manager.likedPlayers.Count + LHQManager.Manager.excludedPlayers.Count < 2
                       && DataManager.Manager.PreferredSite.Id == 20)
                {
                    Toast.MakeText(Activity, "Can't build without at least 2 player pool modifications (lock or exclude).", ToastLength.Short).Show();
                }
                else
                {
                    Activity.RunOnUiThread(() =>
                    {
                        mProgressBar.SetVisibility(ViewStates.Visible);
                    });
                    Task.Run(() => Randomize());
                }
            };

            clearButton.Click += (a, b) =>
            {
                // Clearing is offered only when at least one player is locked.
                if (LHQManager.Manager.lockedPlayers.Count == 0)
                {
                    Toast.MakeText(Activity, "No Locked Players", ToastLength.Short).Show();
                }
                else
                {
                    // The Cancel lambda captures this variable; it is assigned by builder.Show
                    // before any button can be pressed.
                    AlertDialog alert = null;
                    AlertDialog.Builder builder = new AlertDialog.Builder(Activity);
                    builder.SetTitle("Clear Lineup?")
                           .SetPositiveButton("Clear", (object senderAlert, DialogClickEventArgs args) =>
                           {
                               LHQManager.Manager.clearLineup();
                               // After LHQManager clears the lineup, the footer, the user lineup
                               // and the list are all refreshed so they match the cleared state.
                               Activity.RunOnUiThread(() =>
                               {
                                   UpdateFooterView();
                                   userLineupFragment?.updateLineup();
                                   filterListAdapter.NotifyDataSetChanged();
                               });

                           })
                           .SetNegativeButton("Cancel", (object senderAlert, DialogClickEventArgs args) =>
                           {
                               alert.Dismiss();
                           });
                    alert = builder.Show();

                }
            };

            enterButton.Click += (a, b) =>
            {
                if (DataManager.Manager.PreferredSite.Id == 20L)//DraftKings
                {
                    string position_list = mPositionListJson;
                    string lineup_list = mLineupListJson;

                    // If no site-20 optimization has succeeded yet, both JSON arguments are null;
                    // a null result from NewInstance aborts without navigating.
                    var export_fragment = LHQExportFragment.NewInstance(lineup_list, position_list);
                    if (export_fragment == null)
                    {
                        return;
                    }
                    FragmentTransaction transaction = Activity.SupportFragmentManager.BeginTransaction();
                    transaction.Replace(Resource.Id.fragment_lhq_container, export_fragment);
                    transaction.AddToBackStack(null);
                    transaction.Commit();
                }
                else
                {
                    var contest_fragment = new LHQContestFragment();

                    FragmentTransaction transaction = Activity.SupportFragmentManager.BeginTransaction();
                    transaction.Replace(Resource.Id.fragment_lhq_container, contest_fragment);
                    // This transaction gets a back-stack name, unlike the export transaction, so
                    // it can be identified when popping.
                    transaction.AddToBackStack("optimizer_fragment");
                    transaction.Commit();
                }
            };
            }

            // Sites other than 2, 20, 43 and 50 leave the slate text and icon exactly as the
            // layout set them.
            switch (DataManager.Manager.PreferredSite.Id)
            {
                case 2://Fanduel
                    slate_text.Text = "FANDUEL / " + DataManager.Manager.PreferredSport.Hashtag + " / " + LHQManager.Manager.currentSlate.name.ToUpper();
                    mSiteIcon.SetImageResource(Resource.Drawable.FANDUEL_DOT);
                    break;
                case 20://DraftKings
                    slate_text.Text = "DRAFTKINGS / " + DataManager.Manager.PreferredSport.Hashtag + " / " + LHQManager.Manager.currentSlate.name.ToUpper();
                    mSiteIcon.SetImageResource(Resource.Drawable.DK_DOT);
                    break;
                case 43://Fantasy Draft
                    slate_text.Text = "FANTASYDRAFT / " + DataManager.Manager.PreferredSport.Hashtag + " / " + LHQManager.Manager.currentSlate.name.ToUpper();
                    mSiteIcon.SetImageResource(Resource.Drawable.FD_DOT);
                    break;
                case 50://Yahoo
                    slate_text.Text = "YAHOO / " + DataManager.Manager.PreferredSport.Hashtag + " / " + LHQManager.Manager.currentSlate.name.ToUpper();
                    mSiteIcon.SetImageResource(Resource.Drawable.ic_123);
                    break;
                default:
                    break;
            }
            // Runs on every resume, not just the first, so changes to the lineup made while this
            // panel was hidden are shown.
            UpdateFooterView();
            userLineupFragment?.updateLineup();
        }
        public override void OnStop()
        {
            base.OnStop();
            if (Activity is LHQPlayerPoolActivity)
            {
                LHQPlayerPoolParentFragment.addStub();
            }
        }
        void Optimize()
        {
            // Optimize and Randomize differ only in the third formatOptimal argument (0 here, 100
            // in Randomize); both send the result through the same request path.
            string json = LHQManager.Manager.formatOptimal((Sport)DataManager.Manager.PreferredSport, (Site)DataManager.Manager.PreferredSite, 0, 1, false);
            GetOptimalLineup(json);
        }
        void Randomize()
        {
            string json = LHQManager.Manager.formatOptimal((Sport)DataManager.Manager.PreferredSport, (Site)DataManager.Manager.PreferredSite, 100, 1, false);
            GetOptimalLineup(json);
        }
        /// <summary>
        /// Declared async void, so callers cannot await it or see its exceptions. Failures inside
        /// the try block hide the progress bar and show a toast instead. There are four outcomes:
        /// an empty reply hides the spinner silently, a reply parseLineup rejects shows the
        /// settings toast, an exception shows the generic toast, and success ends in finishLineup.
        /// </summary>
        public async void GetOptimalLineup(string json)
        {
            string url = DataManager.Manager.optimalUrl;
            using (var client = new HttpClient())
            {
                var content = new StringContent(json, Encoding.UTF8, "application/json");

                try
                {
                    var result = await client.PostAsync(url, content);
                    string res = await result.Content.ReadAsStringAsync();
                    if (res.Equals(""))
                    {
                        Activity?.RunOnUiThread(() => mProgressBar.Visibility = ViewStates.Gone);
                        return;
                    }
                    // parseLineup updates LHQManager's lineup state from the reply; finishLineup
                    // relies on that state to redraw.
                    bool success = LHQManager.Manager.parseLineup(res);
                    if(!success)
                    {
                        Activity.RunOnUiThread(() =>
                        {
                            mProgressBar.Visibility = ViewStates.Gone;
                            Toast.MakeText(Activity, "Unable to make a lineup with these settings. Please change your settings and try again.", ToastLength.Long).Show();
                        });
                        return;
                    }
                    if (DataManager.Manager.PreferredSite.Id == 20L)
                    {


                        // For site 20 the same reply text is parsed a second time, as LBResult, to
                        // build the export lists.
                        LBResult lb_result = JsonConvert.DeserializeObject<LBResult>(res, DefaultSerializerSettings);
                        setupDKExport(lb_result);
                    }
                    finishLineup();
                }
                catch (Exception e)
                {
                    Log.Debug(this.Class.SimpleName, e.Message);
                    // Activity is read once into a local so that the null check and the toast's
                    // context refer to the same instance.
                    var activity = Activity;
                    activity?.RunOnUiThread(() =>
                    {
                        mProgressBar.Visibility = ViewStates.Gone;
                        Toast.MakeText(activity, "Can't optimize Right Now", ToastLength.Long).Show();
                    });
                }
            }
        }

        /// <summary>
        /// Builds parallel lists with one entry per returned lineup: the projections chosen for its
        /// positions and the matching position names. A projection matches when its player id
        /// string equals pos.player. When hasMultiplier is set, showdown projections also match
        /// when showdownid followed by the lowercased showdownType equals pos.player; for example,
        /// id 123 with type "X" gives "123x". Plain-id matches are collected first, so the first
        /// match taken prefers them. A position with no match is skipped in both lists, which keeps
        /// their indexes aligned.
        /// </summary>
        void setupDKExport(ILBResult result)
        {
            List<List<IProjection>> dk_return = new List<List<IProjection>>();
            List<List<string>> position_list = new List<List<string>>();

            foreach (LBLineups lineup in result.lineups)
            {
                List<IProjection> final_lineup = new List<IProjection>();
                List<string> position_titles = new List<string>();
                foreach (LBPositions pos in lineup.positions)
                {
                    List<IProjection> all_projections;
                    if (!LHQManager.Manager.hasMultiplier)
                    {
                        all_projections = LHQManager.Manager.optimalList.Where(proj => proj.player.id.ToString().Equals(pos.player)).ToList();
                    }
                    else
                    {
                        all_projections = LHQManager.Manager.optimalList.Where(proj => proj.player.id.ToString().Equals(pos.player)).ToList();
                        all_projections.AddRange(LHQManager.Manager.optimalList.Where(proj2 => proj2.isShowdown == true
                                                                                       && pos.player.Equals(proj2.showdownid.ToString() + proj2.showdownType.ToLower())).ToList());
                    }
                    if (all_projections.Count > 0)
                    {
                        IProjection projection = all_projections[0];
                        position_titles.Add(pos.posName);
                        final_lineup.Add((IProjection)projection);
                    }
                }
                dk_return.Add(final_lineup);
                position_list.Add(position_titles);
            }
            // The outer list index is the lineup number, and within each lineup, index i of the
            // projection list corresponds to index i of the position list.
            mLineupListJson = JsonConvert.SerializeObject(dk_return, DefaultSerializerSettings);
            mPositionListJson = JsonConvert.SerializeObject(position_list, DefaultSerializerSettings);
        }

        /// <summary>
        /// In the player-pool context only the clear button is hidden, and the header styling below
        /// is skipped. In every other context the three tab headers get their borders, with the
        /// optimizer tab shown in the highlight colour.
        /// </summary>
        void SetHeaderColors()
        {

            if (userLineupFragment != null && userLineupFragment.currentContext == LHQUserLineupFragment.PLAYER_POOL_TAG)
            {
                View.FindViewById(Resource.Id.clear_button).Visibility = ViewStates.Gone;
                return;
            }
            var header_user_lineup = (TextView)View.FindViewById(Resource.Id.user_lineup);
            header_user_lineup.SetBackgroundDrawable(Activity.Resources.GetDrawable(Resource.Drawable.header_border_bottom));
            header_user_lineup.SetTextColor(Color.Black);

            var header_optimizer = (TextView)View.FindViewById(Resource.Id.optimizer);
            header_optimizer.SetBackgroundDrawable(Activity.Resources.GetDrawable(Resource.Drawable.header_border_bottom));
            header_optimizer.SetTextColor(Activity.Resources.GetColor(Resource.Color.lhq_blue));

            var header_filters = (TextView)View.FindViewById(Resource.Id.friends);
            header_filters.SetBackgroundDrawable(Activity.Resources.GetDrawable(Resource.Drawable.header_border_bottom_stroke));

        }
        /// <summary>
        /// This is reached from GetOptimalLineup's background continuation, so all view work is
        /// posted to the UI thread. Locked-player cells are filled before NotifyDataSetChanged so
        /// the list redraws with them already in place.
        /// </summary>
        void finishLineup()
        {
            Activity.RunOnUiThread(() =>
            {
                for (int i = 0; i < LHQManager.Manager.lockedPlayers.Count; i++)
                {
                    var player = LHQManager.Manager.lockedPlayers[i];
                    filterListAdapter.PopulateLockedPlayerCells(player);
                }
                filterListAdapter.NotifyDataSetChanged();
                mProgressBar.Visibility = ViewStates.Gone;
                if (userLineupFragment != null)
                {
                    userLineupFragment.updateLineup();
                }
                UpdateFooterView();
            });
        }

        /// <summary>
        /// The first check picks the normal controls: once every slot holds a locked player, only
        /// the enter button shows; otherwise only optimize and randomize show. The salary check
        /// runs second so that it can override that choice: a negative salaryRemaining hides all
        /// three buttons and shows the cap message. For example, salaryRemaining of -350 shows "Cap
        /// Exceeded by $350".
        /// </summary>
        public void UpdateFooterView()
        {

            if (LHQManager.Manager.current_slots.Count == LHQManager.Manager.lockedPlayers.Count)
            {
                optimizeButton.Visibility = ViewStates.Gone;
                randomizeButton.Visibility = ViewStates.Gone;
                enterButton.Visibility = ViewStates.Visible;
            }
            else
            {
                optimizeButton.Visibility = ViewStates.Visible;
                randomizeButton.Visibility = ViewStates.Visible;
                enterButton.Visibility = ViewStates.Gone;
            }
            // Zero remaining salary counts as within the cap; only a negative value triggers the
            // cap message.
            if (LHQManager.Manager.salaryRemaining < 0)
            {
                optimizeButton.Visibility = ViewStates.Gone;
                randomizeButton.Visibility = ViewStates.Gone;
                enterButton.Visibility = ViewStates.Gone;
                replaceTv.Visibility = ViewStates.Visible;
                capExceededTv.Visibility = ViewStates.Visible;
                capExceededTv.Text = "Cap Exceeded by $" + Math.Abs(LHQManager.Manager.salaryRemaining).ToString();
                capExceededContainer.Visibility = ViewStates.Visible;
            }
            else
            {
                replaceTv.Visibility = ViewStates.Gone;
                capExceededTv.Visibility = ViewStates.Gone;
                capExceededContainer.Visibility = ViewStates.Gone;
            }
        }
    }
}
