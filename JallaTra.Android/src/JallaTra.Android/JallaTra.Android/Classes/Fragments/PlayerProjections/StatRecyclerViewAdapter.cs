/*
 * Builds the horizontal strip of stat cells shown inside one projection row. The strip starts with
 * four values computed for the preferred site: floor, ceiling, projected points and points per
 * salary. The projection's own allStats follow, minus any whose name is in the statsFilters string
 * set in default shared preferences. Each bound cell shows its name above its value and gets a Tag
 * naming the sort it stands for. Unless it is named NAME or ID, it also gets an OnClickStat
 * listener carrying the parent adapter, this row's position and the full projection list.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using JallaTra.Core.Models;
using JallaTra.Android.Classes.Fragments.PlayerProjections;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JallaTra.Android
{
    public class StatRecyclerViewAdapter : RecyclerView.Adapter
    { 
        /// <summary>
        /// Cells in display order, built once in the constructor.
        /// </summary>
        private List<IStat> mStats = new List<IStat>();
        /// <summary>
        /// Stat names hidden from the strip, read from preferences. The list stays empty when no
        /// set is stored.
        /// </summary>
        public List<string> mStatsFilter = new List<string>();
        public IStat mFocusStat;
        private PlayerProjectionsAdapter parentAdapter;
        private int parentViewPosition;
        ISharedPreferences Preferences = global::Android.Preferences.
            PreferenceManager.GetDefaultSharedPreferences(global::Android.App.Application.Context);
        private PlayerProjectionsFragment mFragment;
        private List<ILegacyProjection> projections;



        /// <summary>
        /// The four computed cells use null-conditional calls, so a missing floor or ceiling gives
        /// a cell with a null value.
        /// </summary>
        public StatRecyclerViewAdapter(ILegacyProjection projection, PlayerProjectionsAdapter parentAdapter, int parentViewPosition, PlayerProjectionsFragment fragment, List<ILegacyProjection> projections)
        {
            this.mFragment = fragment;
            this.parentAdapter = parentAdapter;
            this.parentViewPosition = parentViewPosition;
            this.projections = projections;



            IStat floor = new Stat
            {
                name = "Floor",
                value = projection?.getFloor(DataManager.Manager.PreferredSite.Id)?.ToString("0.00")
            };



            IStat ceiling = new Stat
            {
                name = "Ceiling",
                value = projection?.getCeiling(DataManager.Manager.PreferredSite.Id)?.ToString("0.00")
            };



            IStat pts = new Stat
            {
                name = "Proj. Pts",
                value = projection?.getProjection(DataManager.Manager.PreferredSite.Id).ToString()
            };



            IStat ppk = new Stat
            {
                name = "Pt/$/K",
                value = projection?.getPtsPerSalary(DataManager.Manager.PreferredSite.Id).ToString("0.00")
            };



            this.mStats.Add(floor);
            this.mStats.Add(ceiling);
            this.mStats.Add(pts);
            this.mStats.Add(ppk);
            this.mStats.AddRange(projection.allStats);



            if (Preferences.GetStringSet("statsFilters", null) != null)
            {
                this.mStatsFilter = Preferences.GetStringSet("statsFilters", null).ToList();
                // Iterates over a copy so that removing from mStats does not disturb the loop.
                // Every cell with a filtered name is removed, duplicates included.
                foreach (var stat in this.mStats.ToList())
                {
                    if (this.mStatsFilter.Contains(stat.name))
                    {
                        this.mStats.Remove(stat);
                    }

                }
            }


        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            StatRecyclerViewHolder vh = holder as StatRecyclerViewHolder;
            vh.statInfo.Text = this.mStats[position].name + "\n" + this.mStats[position].value;
            vh.StatVhFocusStat = this.mStats[position];

            // Cells named NAME or ID get no click listener.
            if (this.mStats[position].name != "NAME" && this.mStats[position].name != "ID")
            {
                vh.ItemView.SetOnClickListener(new OnClickStat(this.parentAdapter, this.mStats[position], vh, position, this.parentViewPosition, this, this.mFragment, this.projections));
            }

            // The Tag carries the sort name SortProjections expects: each of the four computed
            // stats by its own name, and every other stat as Stat.
            switch (this.mStats[position].name)
            {
                case "Floor":
                    vh.statInfo.Tag = "Floor";
                    break;
                case "Ceiling":
                    vh.statInfo.Tag = "Ceiling";
                    break;
                case "Proj. Pts":
                    vh.statInfo.Tag = "Proj. Pts";
                    break;
                case "Pt/$/K":
                    vh.statInfo.Tag = "Pt/$/K";
                    break;
                default:
                    vh.statInfo.Tag = "Stat";
                    break;
            }

        }



        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View v = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.row_single_stat, parent, false);
            StatRecyclerViewHolder vh = new StatRecyclerViewHolder(v);
            return vh;
        }

        public override int ItemCount
        {
            get
            {
                // A null list reports zero cells.
                if (this.mStats == null) { return 0; }

                return this.mStats.Count;
            }
        }
    }
}
