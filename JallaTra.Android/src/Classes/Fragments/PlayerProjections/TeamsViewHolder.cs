/*
 * Renders one team row in a recycler list from a ProjectionTeam: the team name, a home or away
 * marker, the local start time, the opponent and a logo, and it reports taps to a listener. The
 * adapter must call BindView before any tap, because OnClick passes the team stored by the most
 * recent bind. Checkmark visibility is changed only by SetCheckmark and RemoveCheckmark, not by
 * binding, so a recycled row keeps its earlier checkmark state unless the adapter sets it.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using Bumptech.Glide;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
//using DataManager = JallaTra.Android.Classes.Common.DataManager;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace JallaTra.Android.Classes.Fragments.PlayerProjections
{
    public class TeamsViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        private ImageView logo;
        private TextView teamName;
        private TextView opponentTeam;
        private TextView versus;
        private TextView date;
        public ImageView checkmark;
        private ProjectionTeam team;
        private TeamsAdapter.ICheckmarkClickListener checkmarkClickListener;
        public TeamsViewHolder(View itemView, TeamsAdapter.ICheckmarkClickListener listener) : base(itemView)
        {          
            //This method initializes our views and stores it.                                             
            logo = itemView.FindViewById<ImageView>(Resource.Id.iv_team_image);            
            teamName = itemView.FindViewById<TextView>(Resource.Id.tv_team_name);     
            opponentTeam = itemView.FindViewById<TextView>(Resource.Id.tv_opp_team);
            versus = itemView.FindViewById<TextView>(Resource.Id.tv_vs);
            date = itemView.FindViewById<TextView>(Resource.Id.tv_date);
            checkmark = itemView.FindViewById<ImageView>(Resource.Id.iv_priority_dot);
            checkmarkClickListener = listener;
        }

        public void BindView(Activity activity, ProjectionTeam team)
        {
            //Creates bindings to adapter.
            this.team = team;

            teamName.Text = team.hashtag;
            // Home games show "vs" and away games show "@" before the opponent.
            if (team.isHome)
            { 
                versus.Text = "vs";
            }
            else
            {
                versus.Text = "@";
            }
            // The date string must match this exact pattern, or ParseExact throws a
            // FormatException.
            var convertDate = DateTime.ParseExact(team.date, "yyyy-MM-dd HH:mm:ss", null);
            // The parsed time is marked as UTC so that ToLocalTime shifts it. For example, 18:30
            // on a UTC-5 device is shown as "1:30 PM".
            convertDate = DateTime.SpecifyKind(convertDate, DateTimeKind.Utc);
            convertDate = convertDate.ToLocalTime();
            date.Text = convertDate.ToString("h:mm tt");
            opponentTeam.Text = team.opponent;
            // The logo path depends on the globally preferred sport's lowercased hashtag plus the
            // team id, not on any sport stored in the team.
            var url = $"https://s3.amazonaws.com/rical-images/team_logos/{DataManager.Manager.PreferredSport.Hashtag.ToLower()}/{team.id}.png";
            Glide.With(activity).Load(url).Into(logo);
            // The whole row is the click target, not just the checkmark image.
            ItemView.SetOnClickListener(this);
        }

        public void SetCheckmark()
        {
            checkmark.Visibility = ViewStates.Visible;
        }

        public void RemoveCheckmark()
        {
            checkmark.Visibility = ViewStates.Gone;
        }

        public void OnClick(View? v)
        {
            // The listener receives the team from the last bind, so taps on a recycled row report
            // its current team.
            checkmarkClickListener.OnClick(team);
        }
    }
}
