/*
 * Handles a tap on one stat cell of the player projections list by turning the stat's display name
 * into a numeric sort id and handing that id, the stat and both positions to the parent
 * PlayerProjectionsAdapter, which does the sorting. The constructor captures the stat from the
 * view holder and marks it on the child adapter. OnClick then runs assignSort before
 * SortProjections, so the adapter already holds the new SortId when it sorts.
 */
using Android.Views;
using Java.Lang;
using JallaTra.Android.Classes.Fragments.PlayerProjections;
using JallaTra.Core.Models;
using System.Collections.Generic;
using IInterface = Android.OS.IInterface;

namespace JallaTra.Android
{
    public class OnClickStat : Java.Lang.Object, View.IOnClickListener
    {

        PlayerProjectionsAdapter parentAdapter;
        int sortId;
        IStat stat;
        StatRecyclerViewHolder vh;
        int position;
        int parentViewPosition;
        StatRecyclerViewAdapter childAdapter;
        PlayerProjectionsFragment fragment;
        List<ILegacyProjection> projections;


        public OnClickStat(PlayerProjectionsAdapter parentAdapter, IStat stat, StatRecyclerViewHolder vh,
            int position, int parentViewPosition, StatRecyclerViewAdapter childAdapter, PlayerProjectionsFragment fragment, List<ILegacyProjection> projections)
        {
            this.parentAdapter = parentAdapter;
            this.parentViewPosition = parentViewPosition;
            this.vh = vh;
            // The stat used for sorting comes from the holder's focus stat, so the holder must
            // have it set before this listener is built.
            this.stat = vh.StatVhFocusStat;
            this.position = position;
            this.childAdapter = childAdapter;
            this.childAdapter.mFocusStat = stat;
            this.fragment = fragment;
            this.projections = projections;
        }

        public void OnClick(View v)
        {
            assignSort();
            parentAdapter.SortId = sortId; parentAdapter.SortProjections(stat.name, position, parentViewPosition, stat);
        }

        void assignSort()
        {
            // Names are matched exactly and case-sensitively; e.g. "Salary" gives 6, and any name
            // not listed, such as "Rank", falls to 4.
            if (stat.name.Equals("Floor"))
                sortId = 0;
            else if (stat.name.Equals("Deviation"))
                sortId = 5;
            else if (stat.name.Equals("Salary"))
                sortId = 6;
            else if (stat.name.Equals("Ceiling"))
                sortId = 1;
            else if (stat.name.Equals("Proj. Pts"))
                sortId = 2;
            else if (stat.name.Equals("Pt/$/K"))
                sortId = 3;
            else
                sortId = 4;
        }
    }
}
