/*
 * Shows a list of games in a RecyclerView. OnCreateViewHolder inflates a row and attaches a click
 * handler that opens LineupsActivity with no extras. OnBindViewHolder fills the cached views from
 * the game at the given position. Each row shows both team hashtags, the first Vegas line's team
 * totals and over/under when one exists, and the game's local weekday and time. The list is kept
 * by reference, so later changes show only after the adapter is notified.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Provider;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Java.Lang;
using Java.Text;
using Newtonsoft.Json;
using JallaTra.Core.Models;

namespace JallaTra.Android.Classes.Fragments.GamesList
{
    public class GameRecyclerAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// This is the caller's list as passed in, not a copy.
        /// </summary>
        List<IGame> mGames;

        public List<IProjection> projections;

        public GameRecyclerAdapter(List<IGame> games) {
            mGames = games;
        }

        public GameRecyclerAdapter(global::Android.App.Activity activity, List<IGame> games) : this(games) {
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position) {
            GameViewHolder vh = holder as GameViewHolder;
            // Holders that are not GameViewHolder are left unbound.
            if (vh == null) {
                return;
            }
                
            // TeamAway may be null, which leaves the text null. TeamHome is dereferenced directly,
            // so every game needs a home team.
            vh.awayTeam.Text = mGames[position].TeamAway?.Hashtag;
            vh.homeTeam.Text = mGames[position].TeamHome.Hashtag;
            var vegasLines = new List<IGameVegas>();
            // Only the first value of the Vegas collection is used, in its enumeration order.
            if (mGames[position].Vegas != null) {
                vegasLines = mGames[position].Vegas.Values.ToList();
            }
            if (vegasLines.Count > 0) {
                var line = vegasLines[0];
                // If TeamTotal is null, the ?. yields null text. The "0.00" format gives two
                // decimals, so 24.5 becomes "24.50".
                vh.awayProjection.SetText(line.TeamTotal?.team_total_visiting.ToString("0.00"));
                vh.homeProjection.SetText(line.TeamTotal?.team_total_home.ToString("0.00"));
                vh.overUnderValue.SetText(line.Total?.TotalPoints.ToString("0.00"));
                vh.overUnderValue.Visibility = ViewStates.Visible;
                vh.overUnderLabel.Visibility = ViewStates.Visible;
            }
            else {
                // Recycled holders keep the previous game's text, so both fields are cleared when
                // there is no line.
                vh.awayProjection.Text = "";
                vh.homeProjection.Text = "";
                // Invisible, unlike Gone, keeps the space these views take, so the row layout does
                // not shift.
                vh.overUnderValue.Visibility = ViewStates.Invisible;
                vh.overUnderLabel.Visibility = ViewStates.Invisible;
            }


            // A null Date leaves both texts null. ToLocalTime uses the device time zone.
            // DayOfWeek.ToString gives the enum name, such as "Sunday".
            vh.dayOfWeek.SetText(mGames[position].Date?.ToLocalTime().DayOfWeek.ToString(), TextView.BufferType.Normal);
            vh.time.SetText(mGames[position].Date?.ToLocalTime().ToShortTimeString(), TextView.BufferType.Normal);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType) {
            var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.game_view_holder, parent, false);
            var vh = new GameViewHolder(itemView);
            // The handler is attached once per holder and does not read the position, so every row
            // opens the same screen.
            vh.ItemView.Click += (object sender, EventArgs args) => {
                var context = vh.ItemView.Context;
                Intent intent = new Intent(context, typeof(LineupsActivity));
                context.StartActivity(intent);
            };
            return vh;
        }

        /// <summary>
        /// A null list reports zero rows.
        /// </summary>
        public override int ItemCount => mGames?.Count ?? 0;


        /// <summary>
        /// Caches the row's text views once, so binding does not repeat FindViewById.
        /// </summary>
        class GameViewHolder : RecyclerView.ViewHolder
        {
            public TextView homeTeam;
			public TextView awayTeam;
			public TextView homeProjection;
			public TextView awayProjection;
			public TextView overUnderValue;
			public TextView overUnderLabel;
			public TextView dayOfWeek;
			public TextView time;
            public GameViewHolder(View itemView) : base(itemView) {
                homeTeam = itemView.FindViewById<TextView>(Resource.Id.home_team_hashtag);
                awayTeam = itemView.FindViewById<TextView>(Resource.Id.away_team_hashtag);
                homeProjection = itemView.FindViewById<TextView>(Resource.Id.home_projection_value);
                awayProjection = itemView.FindViewById<TextView>(Resource.Id.away_projection_value);
                overUnderValue = itemView.FindViewById<TextView>(Resource.Id.lineup_summary_over_under_value);
                overUnderLabel = itemView.FindViewById<TextView>(Resource.Id.lineup_summary_over_under_label);
                dayOfWeek = itemView.FindViewById<TextView>(Resource.Id.day_of_week);
                time = itemView.FindViewById<TextView>(Resource.Id.time);
            }
        }
    }
}
