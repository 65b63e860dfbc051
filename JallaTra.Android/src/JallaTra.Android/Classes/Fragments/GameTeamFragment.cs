/*
 * Shows one team's lineup page: a sub-header with the opposing pitcher and a PROJECTED or
 * CONFIRMED label, above a child list of lineup players. The owner sets GameTeam and
 * GameTeamProjections before the view is built. OnCreateView finds the views and the child list
 * fragment and loads the list. OnViewCreated then calls RefreshView, which fills the header and
 * loads the list again. RefreshView is public so the owner can call it after changing the data; it
 * does nothing while the fragment has no view.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using JallaTra.Core.Models;
using Android.Runtime;
using JallaTra.Android.Classes.Fragments.Login;

namespace JallaTra.Android
{
    public class GameTeamFragment : Fragment
    {
        public string Title { get; set; }

        public IGameTeamViewModel GameTeam { get; set; }

        public TextView VsOpposingPitcherTextView { get; set; }
        public TextView OpposingPitcherNameTextView { get; set; }
        public TextView OpposingPitcherHandTextView { get; set; }
        public TextView OpposingPitcherSalaryTextView { get; set; }

        public TextView projectedConfirmedText { get; set; }

        public LinearLayout SubHeaderContainer { get; set; }
        public LinearLayout OpposingPitcherContainer { get; set; }
        public LinearLayout ProjectedLineupContainer { get; set; }

        public List<ILegacyProjection> GameTeamProjections { get; set; }

        public LineupPlayerListFragment LineupPlayerListFragment { get; set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = inflater.Inflate(Resource.Layout.fragment_game_team, container, false);

            VsOpposingPitcherTextView = view.FindViewById<TextView>(Resource.Id.vs_opposing_pitcher_text_view);
            OpposingPitcherNameTextView = view.FindViewById<TextView>(Resource.Id.opposing_pitcher_name_text_view);
            OpposingPitcherHandTextView = view.FindViewById<TextView>(Resource.Id.opposing_pitcher_hand_text_view);
            OpposingPitcherSalaryTextView = view.FindViewById<TextView>(Resource.Id.opposing_pitcher_salary_text_view);

            SubHeaderContainer = view.FindViewById<LinearLayout>(Resource.Id.sub_header_container);
            OpposingPitcherContainer = view.FindViewById<LinearLayout>(Resource.Id.opposing_pitcher_container);
            ProjectedLineupContainer = view.FindViewById<LinearLayout>(Resource.Id.projected_lineup_container);
            projectedConfirmedText = view.FindViewById<TextView>(Resource.Id.projected_confirmed_text);

            // The list is a child fragment declared in the layout; if it is not found, the list is
            // simply not populated.
            this.LineupPlayerListFragment = this.ChildFragmentManager.FindFragmentById(Resource.Id.lineup_player_list) as LineupPlayerListFragment;
            this.LineupPlayerListFragment?.ListAdapter?.PopulateFromGameTeam(this.GameTeam, this.GameTeamProjections, this.Activity as AppCompatActivity);

            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            RefreshView();
        }

        public void RefreshView()
        {
            // Guards calls made before the view exists or after it is torn down, since every step
            // below writes to views found in OnCreateView.
            if (this.View == null)
            {
                return;
            }

            if (this.GameTeam != null)
            {
                var sportId = this.GameTeam.SportId;
                // The pitcher section appears only for sports that have a pitcher; when it is
                // hidden, its text is left as it was.
                var sportHasPitcher = SportsHelper.SportHasPitcher(this.Activity?.ApplicationContext, (int)sportId);

                this.OpposingPitcherContainer.Visibility = sportHasPitcher ? ViewStates.Visible : ViewStates.Gone;
                if (sportHasPitcher)
                {
                    this.OpposingPitcherNameTextView.Text = this.GameTeam?.OpposingPitcherShortName;

                    var opposingPitcherPlayer = this.GameTeam?.OpposingPitcher?.Player;
                    if (opposingPitcherPlayer != null)
                    {
                        this.OpposingPitcherHandTextView.Text = $"({opposingPitcherPlayer.Hand})";
                        this.OpposingPitcherSalaryTextView.Text = opposingPitcherPlayer.GetSalaryString(DataManager.Manager.PreferredSite.Id);
                    }
                    else
                    {
                        // With no known pitcher player, the hand reads TBA and the salary is
                        // blank, while the name still shows OpposingPitcherShortName.
                        this.OpposingPitcherHandTextView.Text = "TBA";
                        this.OpposingPitcherSalaryTextView.Text = "";
                    }
                }

                Color textColor;
                Color backgroundColor;
                // Unconfirmed lineups get a red PROJECTED label and red header text. Confirmed
                // ones get a green CONFIRMED label and the standard confirmed text color. The
                // background is transparent in both cases.
                if (this.GameTeam.Team.IsUnconfirmed)
                {
                    projectedConfirmedText.Text = "PROJECTED";
                    projectedConfirmedText.SetTextColor(Color.Rgb(180, 0, 0));
                    textColor = Color.Rgb(180, 0, 0);
                    backgroundColor = Color.Transparent;
                }
                else
                {
                    projectedConfirmedText.Text = "CONFIRMED";
                    projectedConfirmedText.SetTextColor(Color.Rgb(0, 180, 0));
                    textColor = Constants.Colors.Confirmed;
                    backgroundColor = Color.Transparent;
                }

                this.SetSubHeaderColors(textColor, backgroundColor);
            }
            else
            {
                // Without a team, the pitcher text is cleared and the projected lineup container
                // is hidden.
                this.OpposingPitcherNameTextView.Text = "";
                this.OpposingPitcherHandTextView.Text = "";
                this.OpposingPitcherSalaryTextView.Text = "";
                this.ProjectedLineupContainer.Visibility = ViewStates.Gone;
            }

            // Repeats the adapter load from OnCreateView, so data changed since then reaches the
            // list.
            this.LineupPlayerListFragment?.ListAdapter?.PopulateFromGameTeam(this.GameTeam, this.GameTeamProjections, this.Activity as AppCompatActivity);
        }

        /// <summary>
        /// Applies one background to the three header containers and one text color to the four
        /// pitcher labels.
        /// </summary>
        private void SetSubHeaderColors(Color textColor, Color backgroundColor)
        {
            this.SubHeaderContainer.SetBackgroundColor(backgroundColor);
            this.OpposingPitcherContainer.SetBackgroundColor(backgroundColor);
            this.ProjectedLineupContainer.SetBackgroundColor(backgroundColor);
            this.VsOpposingPitcherTextView.SetTextColor(textColor);
            this.OpposingPitcherNameTextView.SetTextColor(textColor);
            this.OpposingPitcherHandTextView.SetTextColor(textColor);
            this.OpposingPitcherSalaryTextView.SetTextColor(textColor);
        }
    }
}
