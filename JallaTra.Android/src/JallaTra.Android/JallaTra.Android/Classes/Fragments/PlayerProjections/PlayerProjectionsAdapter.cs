/*
 * Fills a vertical list of player projection rows for the preferred site, keeps them sorted by a
 * chosen measure and shows that measure beside each player. A sort code picks both the order and
 * the label that SetStatLabels writes on each row: 0 floor, 1 ceiling, 2 projected points, 3
 * points per salary, 4 a named stat. Each bound row gets its own nested StatRecyclerViewAdapter,
 * whose cell tags use the same names that SortProjections accepts. Open rows are remembered by
 * position in mExpandedPositions, which the OnClickProj listener toggles before it asks for that
 * row to be rebound.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Square.Picasso;
using AndroidX.Transitions;
using JallaTra.Core.Models;
using Android.Preferences;
using JallaTra.Android.Classes.Fragments.PlayerProjections;

namespace JallaTra.Android
{
    public class PlayerProjectionsAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// The rows in display order. Every sort replaces this list with a new sorted copy, and all
        /// positions used elsewhere refer to this order.
        /// </summary>
        public List<ILegacyProjection> mProjections;
        public RecyclerView mRecyclerView;
        private ISharedPreferences mPreferences;
        /// <summary>
        /// Stat cells indexed by sortPosition. Among the constructors, only the second one sets
        /// this list.
        /// </summary>
        private List<IStat> mStats;
        /// <summary>
        /// The stat whose name case 4 of SetStatLabels looks up in each projection's allStats.
        /// </summary>
        public IStat focusStat;
        /// <summary>
        /// Sort code shared by the constructors, SortProjections and SetStatLabels. The switch in
        /// SetStatLabels shows which value means which measure.
        /// </summary>
        private int sortId;
        public int SortId
        {
            get { return this.sortId; }
            set { this.sortId = value; }
        }
        public IStat sortStat;
        /// <summary>
        /// Positions whose details panel is open. They are stored by position, so after a re-sort
        /// the same slots stay open for whichever projections now fill them.
        /// </summary>
        private List<int> mExpandedPositions = new List<int>();
        /// <summary>
        /// Replaced on every bind with the layout manager of the row just bound, so
        /// GetLayoutManager returns the most recent one.
        /// </summary>
        private RecyclerView.LayoutManager mLayoutManager;
        private PlayerProjectionsFragment fragment;
        
        public PlayerProjectionsAdapter(List<ILegacyProjection> projections, RecyclerView recyclerView, PlayerProjectionsFragment fragment)
        {
            // Default order puts the highest points per salary first. This matches sort code 3 set
            // below, so the rows show Pt/$/K.
            this.mProjections = projections.OrderByDescending(o => o.getPtsPerSalary(DataManager.Manager.PreferredSite.Id)).ToList();
            this.fragment = fragment;
            this.sortId = 3;
            mRecyclerView = recyclerView;

            if (mPreferences == null)
            {
                mPreferences = PreferenceManager.GetDefaultSharedPreferences(mRecyclerView.Context);
            }

        }

        public PlayerProjectionsAdapter(List<ILegacyProjection> projections, RecyclerView recyclerView, int sortId, int sortPosition, PlayerProjectionsFragment fragment, List<IStat> stats)
        {
            this.sortId = sortId;
            this.fragment = fragment;
            this.mProjections = projections;
            this.mStats = stats;
            // A negative sortPosition falls back to the sort code as the index. For example,
            // sortId 2 with sortPosition -1 makes mStats[2] the focus stat.
            if (sortPosition < 0) { sortPosition = sortId; }
            focusStat = this.mStats[sortPosition];

            switch (sortId)
            {
                case 0:
                    mProjections = mProjections.OrderByDescending(o => o.getFloor(DataManager.Manager.PreferredSite.Id)).ToList();
                    break;
                case 1:
                    mProjections = mProjections.OrderByDescending(o => o.getCeiling(DataManager.Manager.PreferredSite.Id)).ToList();
                    break;
                case 2:
                    mProjections = mProjections.OrderByDescending(o => o.getProjection(DataManager.Manager.PreferredSite.Id)).ToList();
                    break;
                case 3:
                    mProjections = mProjections.OrderByDescending(o => o.getPtsPerSalary(DataManager.Manager.PreferredSite.Id)).ToList();
                    break;
                case 4:
                    // When the chosen stat is the last cell, rows are sorted ascending instead.
                    // Any value containing N/A gets 9999, so it comes after every value below
                    // 9999.
                    if (sortPosition == this.mStats.Count - 1)
                    {
                        mProjections = mProjections.OrderBy(o => !o.allStats[sortPosition].value.Contains("N/A") ? float.Parse(o.allStats[sortPosition].value) : 9999).ToList();
                    }
                    else
                    {
                        mProjections = mProjections.OrderByDescending(o =>
                        {
                            // An index past the stat list scores every row 0. OrderByDescending is
                            // stable, so the rows then keep their existing order.
                            if (sortPosition >= this.mStats.Count) { return 0; }

                            // A row whose stat at sortPosition has a different name from the focus
                            // stat scores 0. When the cell in mStats holds a percent value, the
                            // percent sign is stripped first, so 45% sorts as 45.
                            if (focusStat.name.Equals(o.allStats[sortPosition].name))
                            {
                                if (this.mStats[sortPosition].value.Contains("%"))
                                {
                                    return float.Parse(o.allStats[sortPosition].value.Replace("%", ""));
                                }
                                else
                                {
                                    return float.Parse(o.allStats[sortPosition].value);
                                }
                            }
                            else
                            {
                                return 0;
                            }
                        }).ToList();
                    }
                   
                    break;
                default:
                    mProjections = mProjections.OrderByDescending(o => o.getPtsPerSalary(DataManager.Manager.PreferredSite.Id)).ToList();
                    break;
            }

            mRecyclerView = recyclerView;

            if (mPreferences == null)
            {
                mPreferences = PreferenceManager.GetDefaultSharedPreferences(mRecyclerView.Context);
            }
        }

        /// <summary>
        /// Fills the row at position from mProjections and picks the visible measure with the
        /// current sortId. It then opens or closes the details panel depending on whether
        /// mExpandedPositions holds that position.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            PlayerProjectionViewHolder vh = holder as PlayerProjectionViewHolder;
            var expanded = mExpandedPositions.Contains(position);

            vh.playerName.Text = mProjections[position].player.first_name + " " + mProjections[position].player.last_name;
            vh.position.Text = mProjections[position].schedule.GetPositionString(DataManager.Manager.PreferredSite.Id) + " (" + this.GetHomeTeamName(mProjections[position]) + ")";
            vh.salary.Text = mProjections[position].schedule.GetSalaryString(DataManager.Manager.PreferredSite.Id);
            vh.opponent.Text = this.GetOpponent(mProjections[position]);

            SetStatLabels(sortId, position, vh);

            if (expanded)
            {
                vh.details.Visibility = ViewStates.Visible;
                vh.expanded = true;
                vh.detailButton.SetImageResource(Resource.Drawable.ic_up_arrow);


            }
            else
            {
                vh.details.Visibility = ViewStates.Gone;
                vh.expanded = false;
                vh.detailButton.SetImageResource(Resource.Drawable.ic_down_arrow);
            }

            // The whole row and the arrow both get a listener that captures the expanded state
            // read here, so a tap toggles against what this bind showed.
            vh.ItemView.SetOnClickListener(new OnClickProj(vh, this, mRecyclerView, expanded));
            vh.detailButton.SetOnClickListener(new OnClickProj(vh, this, mRecyclerView, expanded));

            // A fresh stat adapter and horizontal layout manager are built on every bind, so the
            // nested list always reflects the projection now at this position.
            StatRecyclerViewAdapter statAdapter = new StatRecyclerViewAdapter(mProjections[position], this, position, fragment, mProjections);
            mLayoutManager = new LinearLayoutManager(vh.ItemView.Context, LinearLayoutManager.Horizontal, false);
            vh.statRecyclerView.SetLayoutManager(mLayoutManager);
            vh.statRecyclerView.SetAdapter(statAdapter);
            
            
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View v = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.row_projection, parent, false);
            PlayerProjectionViewHolder vh = new PlayerProjectionViewHolder(v);

            return vh;
        }

        public override int ItemCount
        {
            get { return mProjections.Count; }
        }

        public RecyclerView.LayoutManager GetLayoutManager()
        {
            return this.mLayoutManager;
        }

        /// <summary>
        /// Toggles one row's details. It records or forgets the holder's current adapter position,
        /// starts a delayed transition and rebinds that row; the rebind reads mExpandedPositions to
        /// show or hide the panel.
        /// </summary>
        private class OnClickProj : Java.Lang.Object, View.IOnClickListener
        {
            private PlayerProjectionViewHolder mViewHolder;
            private PlayerProjectionsAdapter mAdapter;
            private RecyclerView mRecyclerView;
            private bool expanded;

            public OnClickProj(PlayerProjectionViewHolder vh, PlayerProjectionsAdapter adapter, RecyclerView recyclerView, bool expanded)
            {
                mViewHolder = vh;
                mAdapter = adapter;
                mRecyclerView = recyclerView;
                this.expanded = expanded;
                Log.Debug(this.Class.SimpleName, "click listener set up for position " + mViewHolder.AdapterPosition.ToString());
            }

            public void OnClick(View v)
            {
                Log.Debug(this.Class.SimpleName, "test expanded: " + expanded.ToString());
                if (expanded)
                {
                    mViewHolder.expanded = false;
                    Log.Debug(this.Class.SimpleName, "View expanded: " + mViewHolder.expanded.ToString());
                    mAdapter.mExpandedPositions.Remove(mViewHolder.AdapterPosition);
                    

                }
                else
                {
                    mViewHolder.expanded = true;
                    Log.Debug(this.Class.SimpleName, "View expanded: " + mViewHolder.expanded.ToString());
                    mAdapter.mExpandedPositions.Add(mViewHolder.AdapterPosition);

                }

                // Must run before NotifyItemChanged, so that the transition captures the layout
                // before the rebind changes it and can animate the difference.
                TransitionManager.BeginDelayedTransition(mRecyclerView);

                mAdapter.NotifyItemChanged(mViewHolder.AdapterPosition);
                Log.Debug(this.Class.SimpleName, "position: " + mViewHolder.AdapterPosition.ToString() + " updated"); 
            }
        }

        /// <summary>
        /// Re-sorts all rows by the measure named in stat and then redraws every row. For Stat,
        /// sortPosition indexes both mStats and each projection's allStats, and the last index is
        /// sorted ascending with N/A given 9999, as in the constructor. Any unknown name falls back
        /// to points per salary.
        /// </summary>
        public void SortProjections(string stat, int sortPosition, int parentPosition, IStat focus)
        {
            this.sortId = SortId;
            switch (stat)
            {
                case "Floor":
                    this.mProjections = this.mProjections.OrderByDescending(o => o.getFloor(DataManager.Manager.PreferredSite.Id)).ToList();
                    break;
                case "Ceiling":
                    this.mProjections = this.mProjections.OrderByDescending(o => o.getCeiling(DataManager.Manager.PreferredSite.Id)).ToList();
                    break;
                case "Proj. Pts":
                    this.mProjections = this.mProjections.OrderByDescending(o => o.getProjection(DataManager.Manager.PreferredSite.Id)).ToList();
                    break;
                case "Pt/$/K":
                    this.mProjections = this.mProjections.OrderByDescending(o => o.getPtsPerSalary(DataManager.Manager.PreferredSite.Id)).ToList();
                    break;
                case "Stat":
                    if (sortPosition == this.mStats.Count - 1)
                    {
                        this.mProjections = this.mProjections.OrderBy(o => !o.allStats[sortPosition].value.Contains("N/A") ? float.Parse(o.allStats[sortPosition].value) : 9999).ToList();
                    }
                    else
                    {
                        this.mProjections = this.mProjections.OrderByDescending(o =>
                     {
                         if (sortPosition >= this.mStats.Count) { return 0; }

                         // When the cell at sortPosition in mStats holds a percent value, the
                         // percent sign is stripped before parsing, so 12.5% sorts as 12.5.
                         if (this.mStats[sortPosition].value.Contains("%"))
                         {
                             return float.Parse(o.allStats[sortPosition].value.Replace("%", ""));
                         }
                         else
                         {
                             float.Parse(focus.value);
                             mLayoutManager.FindViewByPosition(parentPosition);
                             return float.Parse(o.allStats[sortPosition].value);
                         }
                     }).ToList();
                    }
                    break;
                default:
                    this.mProjections = this.mProjections.OrderByDescending(o => o.getPtsPerSalary(DataManager.Manager.PreferredSite.Id)).ToList();
                    break;
            }
            // Rebinds every row, which also rebuilds each nested stat list from the new order.
            this.NotifyDataSetChanged();
        }

        /// <summary>
        /// Writes the label and value for the given sort code into the row: 0 Floor, 1 Ceiling, 2
        /// Proj. Pts, 3 Pt/$/K, 4 the focus stat by name, 5 Deviation, 6 Salary.
        /// </summary>
        public void SetStatLabels(int sortId, int position, PlayerProjectionViewHolder vh)
        {
            switch (sortId)
            {
                case 3:
                    vh.stat_label.Text = "Pt/$/K";
                    vh.stat_value.Text = this.mProjections[position].getPtsPerSalary(DataManager.Manager.PreferredSite.Id).ToString("0.00");
                    break;
                case 2:
                    vh.stat_label.Text = "Proj. Pts";
                    vh.stat_value.Text = this.mProjections[position].getProjection(DataManager.Manager.PreferredSite.Id).ToString();
                    break;
                case 0:
                    vh.stat_label.Text = "Floor";
                    // Floor and ceiling are nullable. When a value is missing, the
                    // null-conditional call assigns null text instead of formatting a number.
                    vh.stat_value.Text = this.mProjections[position].getFloor(DataManager.Manager.PreferredSite.Id)?.ToString("0.00");
                    break;
                case 1:
                    vh.stat_label.Text = "Ceiling";
                    vh.stat_value.Text = this.mProjections[position].getCeiling(DataManager.Manager.PreferredSite.Id)?.ToString("0.00");
                    break;
                case 5:
                    vh.stat_label.Text = "Deviation";
                    vh.stat_value.Text = this.mProjections[position].getDeviationFloat(DataManager.Manager.PreferredSite.Id).ToString();
                    break;
                case 6:
                    vh.stat_label.Text = "Salary";
                    vh.stat_value.Text = this.mProjections[position].schedule.GetSalaryString(DataManager.Manager.PreferredSite.Id);
                    break;
                case 4:
                    var name = this.focusStat.name;
                    // Finds the focus stat by name, not by index, so it matches in any projection
                    // whose allStats holds that name. When none matches, the row keeps whatever
                    // label and value it already had.
                    Stat lStat = this.mProjections[position].allStats.ToList().Find(e => e.name.Equals(name));
                    if (lStat != null)
                    {
                        vh.stat_label.Text = lStat.name;
                        vh.stat_value.Text = lStat.value;
                    }
                    break;
                default:
                    // Any other code re-sorts the rows by ptsPerSalary and sets the sortId field
                    // to 0, so later binds show Floor.
                    this.mProjections = this.mProjections.OrderByDescending(o => o.ptsPerSalary).ToList();
                    this.sortId = 0;
                    break;
            }
            

        }

        /// <summary>
        /// Converts the player's team id to a long and compares it with the home team's id. A home
        /// player gets vs plus the away hashtag, and anyone else gets @ plus the home hashtag. When
        /// the preferred sport's Id is 6, the text is empty.
        /// </summary>
        private string GetOpponent(ILegacyProjection proj)
        {
            ProjectionTeam awayTeam = proj.schedule.team_away;
            ProjectionTeam homeTeam = proj.schedule.team_home;
            long playerTeamId = Convert.ToInt64(proj.player.team_id);
            string opponent = "";
            if (DataManager.Manager.PreferredSport.Id == 6)
            {
                opponent = "";
            }
            else if (playerTeamId == homeTeam.id)
            {
                opponent = "vs " + awayTeam.hashtag;
            }
            else
            {
                opponent = "@ " + homeTeam.hashtag;
            }
            return opponent;
        }

        /// <summary>
        /// Returns the hashtag of the player's own team: the home one when the ids match, otherwise
        /// the away one.
        /// </summary>
        private string GetHomeTeamName(ILegacyProjection proj)
        {
            ProjectionTeam awayTeam = proj.schedule.team_away;
            ProjectionTeam homeTeam = proj.schedule.team_home;
            long playerTeamId = Convert.ToInt64(proj.player.team_id);
            string opponent = "";
            if (playerTeamId == homeTeam.id)
            {
                opponent = homeTeam.hashtag;
            }
            else
            {
                opponent = awayTeam.hashtag;
            }
            return opponent;
        }

        /// <summary>
        /// Takes the rows as given, without re-sorting, and redraws all of them. mExpandedPositions
        /// is left as it was.
        /// </summary>
        public void UpdateData(List<ILegacyProjection> projections)
        {
            mProjections = projections;
            NotifyDataSetChanged();
        }

    }
}
