/*
 * Shows a selectable list of teams playing in the current projections and keeps the user's
 * excluded teams in shared preferences under teamFilters. OnCreate deserializes the projections
 * from the fragment arguments, OnCreateView reloads saved exclusions, and OnViewCreated binds the
 * list and calls SetupTeamList. SetupTeamList turns valid projections into one home and one away
 * row per game and auto-excludes teams whose game time has passed. The select button and row
 * clicks both edit mTeamsToRemoveFilter together with the adapter's isSelected flags and write the
 * set back, so the two stay matched by list position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Preferences;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Newtonsoft.Json;
using JallaTra.Core.Models;
using Rivets;

namespace JallaTra.Android.Classes.Fragments.PlayerProjections
{
    public class TeamsListFragment : Fragment
    {
        private ListView mTeamList;
        private TeamsTableListAdapter team_adapter;
        private List<LegacyProjection> mProjections;
        private ISharedPreferences Preferences;
        /// <summary>
        /// True while every team counts as selected; the button reads it to decide whether its next
        /// tap fills or clears the exclusions.
        /// </summary>
        public bool mAllSelected = true;
        /// <summary>
        /// Holds hashtags of excluded teams, not selected ones; saved to preferences after each
        /// change.
        /// </summary>
        public ICollection<string> mTeamsToRemoveFilter = new List<string>();

        /// <summary>
        /// OnCreate still reads PROJECTIONS_DATA from Arguments and overwrites mProjections, so the
        /// bundle is needed with either constructor.
        /// </summary>
        public TeamsListFragment(List<LegacyProjection> projections)
        {
            this.mProjections = projections;
        }
        public TeamsListFragment(){}

        /// <summary>
        /// Rebuilt by SetupTeamList with two rows per game, home then away.
        /// </summary>
        List<ProjectionTeam> teamList = new List<ProjectionTeam>();
        List<ProjectionSlateGame> gameList = new List<ProjectionSlateGame>();

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            string projections = Arguments.GetString("PROJECTIONS_DATA");
            // The shared settings use BaseSpecifiedConcreteClassConverter as contract resolver
            // when reading the list.
            List<LegacyProjection> obj = JsonConvert.DeserializeObject<List<LegacyProjection>>(projections, DefaultSerializerSettings);
            mProjections = obj;
            Preferences = PreferenceManager.GetDefaultSharedPreferences(Activity);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            //player filter settings
            if ((Preferences.GetStringSet("teamFilters", null)) != null)
            {
                // Copied into a HashSet so the stored set can be edited here and repeated hashtags
                // collapse.
                mTeamsToRemoveFilter = new HashSet<string>(Preferences.GetStringSet("teamFilters", null));
                foreach (var team in mTeamsToRemoveFilter)
                {
                    Log.Debug(Class.SimpleName, "team filter: " + team);
                }
            }
            View view = inflater.Inflate(Resource.Layout.table_layout, container, false);

            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            //Lets find our list view
            mTeamList = view.FindViewById<ListView>(Resource.Id.list_items);
            // Bound first to the still-empty list; SetupTeamList replaces this adapter when it
            // builds rows.
            team_adapter = new TeamsTableListAdapter(Activity, teamList);
            mTeamList.Adapter = team_adapter;
            SetupTeamList();
            Button selectButton = view.FindViewById<Button>(Resource.Id.filter_button);

            selectButton.Click += delegate
            {
                // When all are selected, a tap excludes every listed team and unchecks every row;
                // otherwise it clears the exclusions and checks every row. The label names what
                // the next tap will do.
                if (mAllSelected)
                {
                    mTeamsToRemoveFilter.Clear();
                    foreach (ProjectionTeam team in team_adapter.list)
                    {
                        mTeamsToRemoveFilter.Add(team.hashtag);
                    }
                    mAllSelected = false;
                    team_adapter.isSelected = Enumerable.Repeat(false, team_adapter.list.Count).ToArray();
                    selectButton.Text = "Select All";
                }
                else
                {
                    mAllSelected = true;
                    selectButton.Text = "Deselect All";
                    team_adapter.isSelected = Enumerable.Repeat(true, team_adapter.list.Count).ToArray();
                    mTeamsToRemoveFilter.Clear();
                }
                Log.Debug(this.Class.SimpleName, "adding teams");
                // Apply saves in the background, while TeamListClick uses Commit, which writes
                // before returning.
                Preferences.Edit().PutStringSet("teamFilters", mTeamsToRemoveFilter).Apply();
                team_adapter.NotifyDataSetChanged();
            };

        }

        /// <summary>
        /// Toggles one row: a checked team is added to the exclusions and unchecked, an unchecked
        /// one is removed and checked, using the same position in list and isSelected. mAllSelected
        /// is left unchanged.
        /// </summary>
        private void TeamListClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            if (team_adapter.isSelected[e.Position])
            {
                var team = team_adapter.list[e.Position];
                mTeamsToRemoveFilter.Add(team.hashtag);
                team_adapter.isSelected[e.Position] = false;
                Log.Debug(Class.SimpleName, "adding team: " + team.hashtag);
            }
            else
            {
                var team = team_adapter.list[e.Position];
                mTeamsToRemoveFilter.Remove(team.hashtag);
                team_adapter.isSelected[e.Position] = true;
                Log.Debug(Class.SimpleName, "removing team: " + team.hashtag);
            }
            Preferences.Edit().PutStringSet("teamFilters", mTeamsToRemoveFilter).Commit();
            team_adapter.NotifyDataSetChanged();
        }

        static JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings
        {
            ContractResolver = new BaseSpecifiedConcreteClassConverter()
        };

        /// <summary>
        /// Null projections and those without a salary, or with a zero salary, for the preferred
        /// site are set aside and removed after the loop, because removing from mProjections inside
        /// its own foreach would throw.
        /// </summary>
        private void SetupTeamList()
        {
            List<LegacyProjection> nullList = new List<LegacyProjection>();
            teamList.Clear();
            gameList.Clear();
            foreach (var proj in mProjections)
            {
                //prevent null
                if (proj == null)
                {
                    nullList.Add(proj);
                    continue;
                }
                else if (proj.schedule.GetSalary(DataManager.Manager.PreferredSite.Id) == null)
                {
                    nullList.Add(proj);
                    continue;
                }
                else if (proj.schedule.GetSalaryFloat(DataManager.Manager.PreferredSite.Id) == 0)
                {
                    nullList.Add(proj);
                    continue;
                }
                else
                {
                    ProjectionSlateGame g = new ProjectionSlateGame();
                    g.id = proj.schedule.id + "";
                    g.date = proj.schedule.date;
                    g.team_away = proj.schedule.team_away;
                    g.team_home = proj.schedule.team_home;
                    g.sport_id = proj.schedule.sport_id;

                    gameList.Add(g);
                }
            }
            foreach (LegacyProjection proj in nullList)
            {
                mProjections.Remove(proj);
            }
            if (mProjections.Count > 0)
            {
                // Orders the remaining projections by ptsPerSalary, highest first.
                mProjections = mProjections.OrderByDescending(o => o.ptsPerSalary).ToList();
                //we do our work now!
                if (DataManager.Manager.PreferredSport.Id != 6)
                {
                    // Several projections can share one game, so only the first entry per schedule
                    // id is kept; three projections from game 42 give one game and two team rows.
                    gameList = gameList.GroupBy(schedule => schedule.id)
                                       .Select(group => group.First())
                                       .ToList();
                    foreach (ProjectionSlateGame game in gameList)
                    {
                        ProjectionTeam home = new ProjectionTeam();
                        ProjectionTeam away = new ProjectionTeam();

                        // The schedule's own team objects are cast to ProjectionTeam and given
                        // side, date and each other's hashtag as opponent.
                        home = (ProjectionTeam)game.team_home;
                        home.isHome = true;
                        home.date = game.date;
                        away = (ProjectionTeam)game.team_away;
                        away.isHome = false;
                        away.date = game.date;

                        home.opponent = away.hashtag;
                        away.opponent = home.hashtag;

                        teamList.Add(home);
                        teamList.Add(away);
                    }
                    team_adapter = new TeamsTableListAdapter(Activity, teamList);
                    mTeamList.Adapter = team_adapter;

                    team_adapter.imageList.Clear();
                    for (var i = 0; i < teamList.Count; i++)
                    {
                        ProjectionTeam team = teamList[i];

                        // Dates must match yyyy-MM-dd HH:mm:ss exactly or ParseExact throws; the
                        // value is treated as UTC and converted to local time before comparing
                        // with now.
                        DateTime teamTime = DateTime.ParseExact(team.date, "yyyy-MM-dd HH:mm:ss", null);
                        teamTime = DateTime.SpecifyKind(teamTime, DateTimeKind.Utc);
                        teamTime = teamTime.ToLocalTime();
                        if (teamTime.CompareTo(DateTime.Now) < 0)
                        {
                            //if team already finished then exclude it
                            mTeamsToRemoveFilter.Add(team.hashtag);
                            // This overrides any earlier choice for that team; index i matches the
                            // adapter because it was just built from teamList.
                            team_adapter.isSelected[i] = false;
                        }
                    }
                    Log.Debug(this.Class.SimpleName, "adding teams");
                    Preferences.Edit().PutStringSet("teamFilters", mTeamsToRemoveFilter).Apply();

                    // The click handler is attached only once rows exist.
                    mTeamList.ItemClick += TeamListClick;

                    Activity?.RunOnUiThread(() =>
                    {
                        team_adapter.NotifyDataSetChanged();
                    });
                }
            }
            else
            {
                // With no valid projections left, a cancelable warning naming the preferred sport
                // is shown; its OK button does nothing beyond closing.
                Activity.RunOnUiThread(() =>
                {
                    string message = "No projections available currently for " + DataManager.Manager.PreferredSport.Hashtag + ", please check back later or change sport and filter settings.";
                    var alert = new AndroidX.AppCompat.App.AlertDialog.Builder(Activity);
                    alert.SetTitle("Warning");
                    alert.SetMessage(message);
                    alert.SetCancelable(true);
                    alert.SetPositiveButton("OK", (senderAlert, args) =>
                    {
                    });
                    alert.Show();
                });
            }
        }
    }
}
