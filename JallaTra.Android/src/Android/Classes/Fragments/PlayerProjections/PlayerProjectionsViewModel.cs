/*
 * Holds the state behind a player projections screen and publishes filtered, sorted projection
 * lists through LiveData for the UI to observe. setupProjections cleans mAllProjections for the
 * preferred site and sport, fills derived fields, builds game and team lists, and posts the first
 * list sorted by points per salary. Later calls narrow or reorder that result: UpdateFilter
 * applies the salary range and excluded teams, UpdatePositionFilter selects positions, and
 * UpdateAdapter re-sorts. mAllProjections is the base set, and mOptimalList is the current working
 * result, which each of these steps reads and replaces. Values go to observers through PostValue,
 * so posts can come from any thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Util;
using AndroidX.Lifecycle;
using Java.Lang;
//using JallaTra.Android.Classes.DialogFragments.Helpers;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using Xamarin.Essentials;
using Boolean = Java.Lang.Boolean;
using Double = Java.Lang.Double;
using Exception = System.Exception;
using List = System.Collections.Generic.List<JallaTra.Core.Models.IProjection>;
using Long = Java.Lang.Long;

namespace JallaTra.Android.Classes.Fragments.PlayerProjections
{
    public class PlayerProjectionsViewModel : AndroidX.Lifecycle.ViewModel
    {
        /// <summary>
        /// Each MutableLiveData holds a Java object, so ids and flags are boxed as Java Long and
        /// Boolean before posting.
        /// </summary>
        public MutableLiveData playerProjections = new MutableLiveData();
        /// <summary>
        /// Seeded from the preferred sport and site at construction; SetPreferredSport and
        /// SetPreferredSite post later changes.
        /// </summary>
        public MutableLiveData sportId = new MutableLiveData(new Long(DataManager.Manager.PreferredSport.Id));
        private MutableLiveData siteId = new MutableLiveData(new Long(DataManager.Manager.PreferredSite.Id));
        public MutableLiveData isLoading = new MutableLiveData(new Boolean(false));
        public List<IProjection> mOptimalList = new List<IProjection>();
        public List<IProjection> mAllProjections = new List<IProjection>();
        public List<ProjectionSlateGame> mGameList = new List<ProjectionSlateGame>();
        public List<ProjectionTeam> mTeamList = new List<ProjectionTeam>();
        /// <summary>
        /// 1e+8 and -1e+8 mark a bound that is not yet known; Init replaces them with values
        /// computed from the projections.
        /// </summary>
        public float maxPossibleSalary = 1e+8f;
        public float minFilteredSalary = -1e+8f;
        public float maxFilteredSalary = 1e+8f;
        public IList<string> mStatsFilter = new List<string>();
        public IList<string> mPositionFilter = new List<string>();
        public IList<string> mTeamsFilter = new List<string>();
        /// <summary>
        /// Zero means not yet computed; Init then fills it from the lowest positive salary.
        /// </summary>
        public float minPossibleSalary;
        /// <summary>
        /// Read once from Preferences when the view model is created, defaulting to true.
        /// </summary>
        public bool mUseOptimal = Preferences.Get("useOptimal", true);
        public string currentProjectionSource = "JallaTra";
        public string currentStatGroup = "mlb-hitter";
        private string focusStat;
        public int mSortingPosition;
        public string mSortingStatName;
        public bool mPitcherSelected;
        private string sendStatGroup;
        public List<IProjection> mProjList;

        public void Init()
        {
            // Compared against a value just under the 1e+8 marker, so a max still at the marker is
            // recomputed; with salaries 5000 and 7200 it becomes 7200.
            if (maxPossibleSalary >= 9.999999e+07f)
            {
                maxPossibleSalary = GetMaxSalary(mAllProjections);
            }

            // Clamps the selected range to the real one: a filtered max of 1e+8 becomes 7200 in
            // the example above.
            if (maxFilteredSalary > maxPossibleSalary)
            {
                maxFilteredSalary = maxPossibleSalary;
            }

            if (minPossibleSalary <= 0)
            {
                minPossibleSalary = GetMinSalary(mAllProjections);
            }

            // The initial -1e+8 is raised to the smallest positive salary, so the range starts
            // fully open.
            if (minFilteredSalary < minPossibleSalary)
            {
                minFilteredSalary = minPossibleSalary;
            }
        }

        /// <summary>
        /// Puts every bound back to its marker value so Init recomputes them all from the current
        /// mAllProjections.
        /// </summary>
        public void ResetSalaryFilterValues()
        {
            minPossibleSalary = 0;
            maxPossibleSalary = 1e+8f;
            minFilteredSalary = -1e+8f;
            maxFilteredSalary = 1e+8f;
            Init();
        }

        /// <summary>
        /// Raises the loading flag before setupProjections, which clears it on both the empty and
        /// the success path.
        /// </summary>
        public bool GetAllProjections()
        {
            isLoading.PostValue(new Boolean(true));
            EventLogger.Logger.logEvent("projections_page_set_projections");
            return setupProjections();
        }

        public void UpdatePositionFilter()
        {
            // Entries are compared with the upper-cased player position, so a filter entry only
            // matches when it is given in upper case.
            IList<string> tempPositionFilter = mPositionFilter;
            List<List<IProjection>> tempList = new List<List<IProjection>>();
            if (tempPositionFilter != null && tempPositionFilter.Count > 0)
            {
                foreach (var position in tempPositionFilter)
                {
                    List<IProjection> tempNameList = mOptimalList.Where(arg => arg.player.position.ToUpper().Equals(position)).ToList();
                    tempList.Add(tempNameList);
                }
            }
            List myList = new List();
            // Builds the union of all selected positions and removes players matched twice; with
            // no filter the whole mOptimalList is posted unchanged.
            if (tempList.Count > 0)
            {
                foreach (List lst in tempList)
                {
                    myList.AddRange(lst);
                }
                myList = myList.Distinct().ToList();
            }
            else
            {
                myList = mOptimalList;
            }

            tempList.Clear();
            // Only the posted list is narrowed; mOptimalList itself is left as it was.
            var temp = new PlayerProjections
            {
                projections = myList
            };
            playerProjections.PostValue(temp);
        }

        public bool setupProjections()
        {
            var checkId = DataManager.Manager.checkForProductIdBySiteAndSport((int) DataManager.Manager.PreferredSite.Id, (int) DataManager.Manager.PreferredSport.Id);

            // For sports other than 2 this is the same list object as mAllProjections, so the
            // removals below change it directly; for sport 2 the Where/ToList makes a new list
            // first.
            var projections = mAllProjections;
            List removeList = new List();

            if (DataManager.Manager.PreferredSport.Id == 2)
            { // Only MLB
                projections = mPitcherSelected ? projections.Where(arg => arg.player.position.ToLower().Equals("sp")).ToList() : projections.Where(arg => !arg.player.position.ToLower().Equals("sp")).ToList();
            }

            mGameList.Clear();
            // get salary for every player
            foreach (var doc in projections)
            {
                // Projections that are null, have no salary for the preferred site, or have a
                // salary of zero are collected and removed after the loop, since a list cannot be
                // changed while it is being enumerated.
                if (doc == null)
                {
                    removeList.Add(doc);
                    continue;
                }
                var salaryObj = doc.schedule.GetSalary(DataManager.Manager.PreferredSite.Id);
                if (salaryObj == null)
                {
                    removeList.Add(doc);
                    continue;
                }
                float salaryFloat = doc.schedule.GetSalaryFloat(DataManager.Manager.PreferredSite.Id);

                if (salaryFloat == 0)
                {
                    removeList.Add(doc);
                    continue;
                }
                // These derived values are stored on each projection so the sorts and filters
                // below can read them without recomputing.
                doc.ptsPerSalary = doc.getPtsPerSalary(DataManager.Manager.PreferredSite.Id);
                doc.projection = doc.getProjection(DataManager.Manager.PreferredSite.Id);
                doc.deviationFloat = doc.getDeviationFloat(DataManager.Manager.PreferredSite.Id);

                // Only widens the possible range: a salary above the current max or below the
                // current min replaces that bound.
                if (float.Parse(salaryObj.salary) > maxPossibleSalary)
                {
                    maxPossibleSalary = float.Parse(salaryObj.salary);
                }

                if (float.Parse(salaryObj.salary) < minPossibleSalary)
                {
                    minPossibleSalary = float.Parse(salaryObj.salary);
                }

                if (checkId)
                {
                    doc.AddEcr(DataManager.Manager.PreferredSite.Id);
                }

                // One game entry is added per projection, so a game appears once for each player
                // in it until the GroupBy below removes the repeats.
                ProjectionSlateGame tempGame = new ProjectionSlateGame
                {
                    id = doc.schedule.id,
                    date = doc.schedule.date,
                    team_away = doc.schedule.team_away,
                    team_home = doc.schedule.team_home,
                    sport_id = doc.schedule.sport_id
                };

                mGameList.Add(tempGame);
            }

            foreach (var remove in removeList)
            {
                projections.Remove(remove);
            }

            // When nothing survives, loading is cleared and false is returned without posting,
            // leaving mOptimalList and the team list as they were.
            if (projections.Count <= 0)
            {
                isLoading.PostValue(new Boolean(false));
                return false;
            }

            if (DataManager.Manager.PreferredSport.Id == 6)
            {
                mTeamsFilter.Clear();
            }

            // The first list is ordered by points per salary, highest first, and is posted and
            // kept as mOptimalList.
            projections = projections.OrderByDescending(o => o.ptsPerSalary).ToList();
            mSortingPosition = 3;
            var pp = new PlayerProjections
            {
                projections = projections
            };
            playerProjections.PostValue(pp);
            mOptimalList = projections;

            if (DataManager.Manager.PreferredSport.Id != 6)
            {
                // Keeps the first entry for each game id, so each game yields one home and one
                // away team.
                mGameList = mGameList.GroupBy(schedule => schedule.id)
                    .Select(group => group.First()).ToList();

                mTeamList.Clear();
                foreach (var projectionSlateGame in mGameList)
                {
                    ProjectionTeam team1 = new ProjectionTeam();
                    ProjectionTeam team2 = new ProjectionTeam();

                    // The team objects taken from the schedule are changed in place: home and away
                    // flags, the game date, and each team's opponent hashtag.
                    team1 = (ProjectionTeam)projectionSlateGame.team_home;
                    team1.isHome = true;
                    team1.date = projectionSlateGame.date;

                    team2 = (ProjectionTeam)projectionSlateGame.team_away;
                    team2.isHome = false;
                    team2.date = projectionSlateGame.date;

                    team1.opponent = team2.hashtag;
                    team2.opponent = team1.hashtag;

                    mTeamList.Add(team1);
                    mTeamList.Add(team2);
                }
            }

            // From here on, mAllProjections is the cleaned and sorted list, so later filtering
            // starts from it.
            mAllProjections = projections;
            isLoading.PostValue(new Boolean(false));
            return true;
        }

        public void UpdateAdapter(string stat)
        {
            if (mOptimalList == null)
            {
                return;
            }

            // Each case sorts descending by the named stat and stores the result in mOptimalList;
            // any label that is not listed falls back to points per salary.
            switch (stat)
            {
                case "Floor":
                    mOptimalList = mOptimalList.OrderByDescending(o => o.getFloor(DataManager.Manager.PreferredSite.Id)).ToList();
                    break;
                case "CVR":
                    mOptimalList = mOptimalList.OrderByDescending(o => o.getCeiling(DataManager.Manager.PreferredSite.Id)).ToList();
                    break;
                case "Proj. Pts":
                    mOptimalList = mOptimalList.OrderByDescending(o => o.projection).ToList();
                    break;
                case "Pt/$":
                    mOptimalList = mOptimalList.OrderByDescending(o => o.ptsPerSalary).ToList();
                    break;
                case "Salary":
                    mOptimalList = mOptimalList.OrderByDescending(o => o.schedule.GetSalaryFloat(DataManager.Manager.PreferredSite.Id)).ToList();
                    break;
                default:
                    mOptimalList = mOptimalList.OrderByDescending(o => o.ptsPerSalary).ToList();
                    break;
            }

            var pp = new PlayerProjections
            {
                projections = mOptimalList
            };
            playerProjections.PostValue(pp);
        }

        private List GetFilteredProjections()
        {
            // Restarts from the full set, so filters already applied to mOptimalList do not carry
            // over.
            mOptimalList = mAllProjections;
            Log.Debug(Class.SimpleName, $"optimal list count: {mOptimalList.Count}");

            // Loads the possible salary range from Preferences with defaults of 0 and 1e+7, while
            // UpdateFilter itself compares against the filtered bounds.
            minPossibleSalary = Preferences.Get("minSalary", 0f);
            Log.Debug(Class.SimpleName, $"minimum Salary: {minPossibleSalary.ToString(System.Globalization.CultureInfo.CurrentCulture)}");
            maxPossibleSalary = Preferences.Get("maxSalary", (float) 1e+7);
            Log.Debug(Class.SimpleName, "maximum salary: " + maxPossibleSalary);

            UpdateFilter();
            return mOptimalList;
        }

        public void UpdateFilter()
        {
            List<List<IProjection>> tempList = new List<List<IProjection>>();

            Log.Debug(Class.SimpleName, $"tempList count: {tempList.Count}");

            long siteId = DataManager.Manager.PreferredSite.Id;

            List myList = new List();
            if (tempList.Count > 0)
            {
                Log.Debug(Class.SimpleName, $"myList count:{myList.Count}");
                foreach (List lst in tempList)
                {
                    myList.AddRange(lst);
                }
                Log.Debug(Class.SimpleName, $"myList count:{myList.Count}");

                myList = myList.Distinct().ToList();
                Log.Debug(Class.SimpleName, $"myList count:{myList.Count}");

            }
            else
            {
                myList = mOptimalList;
                Log.Debug(Class.SimpleName, $"myList count:{myList.Count}");

            }


            tempList.Clear();
            Log.Debug(Class.SimpleName, $"tempList Count: {tempList.Count}");

            if (tempList.Count > 0)
            {
                Log.Debug(Class.SimpleName, $"tempList Count: {tempList.Count}");
                foreach (List<IProjection> lst in tempList)
                {
                    foreach (IProjection doc in lst)
                    {
                        myList.Remove(doc);
                    }
                }
                Log.Debug(Class.SimpleName, $"myList count:{myList.Count}");

            }
            tempList.Clear();

            Log.Debug(Class.SimpleName, $"max salary: {maxPossibleSalary}");
            Log.Debug(Class.SimpleName, $"min salary:{minPossibleSalary}");
            // Both bounds are inclusive: with a range of 3000 to 6000, a salary of 6000 is kept
            // and 6100 is dropped.
            myList = myList.Where(proj => proj.schedule.GetSalaryFloat(siteId) <= maxFilteredSalary && proj.schedule.GetSalaryFloat(siteId) >= minFilteredSalary).ToList();

            Log.Debug(Class.SimpleName, $"myList count:{myList.Count}");


            // mTeamsFilter lists teams to leave out, so players whose team hashtag is in it are
            // removed; an empty filter keeps everyone.
            List onKickoff = new List();
            foreach (IProjection doc in myList)
            {
                string current = doc.getTeamHashTag();
                if (mTeamsFilter.Contains(current))
                {
                    onKickoff.Add(doc);
                }
            }

            foreach (IProjection doc in onKickoff)
            {
                myList.Remove(doc);
            }

            // The narrowed list becomes mOptimalList, so a later sort or position filter works on
            // it.
            mOptimalList = myList;
            Log.Debug(Class.SimpleName, $"mOptimalList count:{mOptimalList.Count}");

            var pp = new PlayerProjections
            {
                projections = myList
            };

            playerProjections.PostValue(pp);
        }

        public void useExpertProjections(int post_id)
        {
            // Resets the filters from the full set and stores the result in mOptimalList, which is
            // what gets posted below.
            List myList = GetFilteredProjections();
            List<GridJsonPlayerObject> expertList = new List<GridJsonPlayerObject>();
            // Two specific post ids each choose one of DataManager's expert lists; any other id
            // leaves the list empty.
            if (post_id == 3372516)
            {
                expertList = DataManager.Manager.theBatList;
            }
            else if (post_id == 2009661)
            {
                expertList = DataManager.Manager.theBlitzList;
            }
            for (int i = 0; i < expertList.Count; i++)
            {
                string temp = expertList[i].partner_id;
                string rg_temp = expertList[i].rg_id;
                // Matches a player when their id, as a string, equals the expert row's partner_id
                // or its rg_id.
                List temp_list = myList.Where(proj2 => object.Equals(proj2.player.id.ToString(), temp) || object.Equals(proj2.player.id.ToString(), rg_temp)).ToList();
                if (temp_list.Count > 0)
                {
                    double? current = temp_list[0].getProjection(DataManager.Manager.PreferredSite.Id);
                    double.TryParse(expertList[i].fpts, out var new_proj);
                }
            }

            var pp = new PlayerProjections
            {
                projections = mOptimalList
            };
            playerProjections.PostValue(pp);
        }

        public static float GetMinSalary(List<IProjection> proj)
        {
            // Starts at 1e+7 and ignores salaries that are zero or below; a null or empty list, or
            // one with no positive salary, returns 1e+7.
            float min = 1e+7f;

            if (proj == null)
            {
                return min;
            }
            foreach (IProjection doc in proj)
            {
                if (doc.schedule.GetSalary(DataManager.Manager.PreferredSite.Id) != null)
                {
                    if (float.Parse(doc.schedule.GetSalary(DataManager.Manager.PreferredSite.Id).salary) < min &&
                        float.Parse(doc.schedule.GetSalary(DataManager.Manager.PreferredSite.Id).salary) > 0)
                    {
                        min = float.Parse(doc.schedule.GetSalary(DataManager.Manager.PreferredSite.Id).salary);
                    }
                }
            }

            return min;
        }

        public static float GetMaxSalary(List<IProjection> proj)
        {
            // Returns 0 for a null or empty list, or when no projection has a salary for the
            // preferred site.
            float max = 0;

            long siteId = DataManager.Manager.PreferredSite.Id;
            if (proj == null)
            {
                return max;
            }

            foreach (IProjection doc in proj)
            {
                if (doc.schedule.GetSalary(siteId) != null)
                {
                    if (float.Parse(doc.schedule?.GetSalary(DataManager.Manager.PreferredSite.Id)?.salary) > max)
                    {
                        max = float.Parse(doc.schedule.GetSalary(DataManager.Manager.PreferredSite.Id).salary);
                    }
                }
            }

            return max;
        }

        public void SetPreferredSite(long siteId)
        {
            // Changes the shared DataManager setting first, so the id posted next is the one now
            // in effect.
            DataManager.Manager.PreferredSite = DataManager.Manager.GetSite(siteId);
            this.siteId.PostValue(new Long(DataManager.Manager.PreferredSite.Id));
        }

        public void SetPreferredSport(long sportId)
        {
            DataManager.Manager.PreferredSport = DataManager.Manager.GetSport(sportId);
            this.sportId.PostValue(new Long(DataManager.Manager.PreferredSport.Id));
        }
    }
}
