/*
 * Fills a RecyclerView with the teams on a slate and shows a checkmark on each team that is not in
 * teamFilter. SetTeams stores a de-duplicated copy and redraws the list, and every view holder
 * shares the one click listener passed to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Util;
using Android.Views;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
//using JallaTra.Android.Classes.DialogFragments.Helpers;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using Exception = System.Exception;


namespace JallaTra.Android.Classes.Fragments.PlayerProjections
{
    public class TeamsAdapter : RecyclerView.Adapter
    {
        private readonly global::Android.App.Activity activity;

        private List<ProjectionTeam> teams;

        public IList<string> teamFilter;

        private readonly ICheckmarkClickListener checkmarkClickListener;

        public TeamsAdapter(global::Android.App.Activity activity, ICheckmarkClickListener listener)
        {
            this.activity = activity;
            checkmarkClickListener = listener;
        }

        public void SetTeams(List<ProjectionTeam> teams)
        {
            // Duplicates are found using ProjectionTeam's own equality.
            this.teams = teams.Distinct().ToList();
            NotifyDataSetChanged();
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (holder is not TeamsViewHolder teamsViewHolder)
            {
                return;
            }

            var projectionTeam = teams[position];
            teamsViewHolder.BindView(activity, projectionTeam);
            // A team whose hashtag is in teamFilter shows no checkmark; when the filter is null,
            // every team is checked.
            if (teamFilter != null && teamFilter.Contains(projectionTeam.hashtag))
            {
                teamsViewHolder.RemoveCheckmark();
            }
            else
            {
                teamsViewHolder.SetCheckmark();
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return new TeamsViewHolder(LayoutInflater.From(parent.Context)?.Inflate(Resource.Layout.team_list_item, parent, false), checkmarkClickListener);
        }

        /// <summary>
        /// Shows nothing, rather than failing, until SetTeams has been called.
        /// </summary>
        public override int ItemCount => teams?.Count ?? 0;

        public interface ICheckmarkClickListener
        {
            void OnClick(ProjectionTeam projectionTeam);
        }
    }
}
