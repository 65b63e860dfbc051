/*
 * Binds a list of player projections to cards in a RecyclerView. OnCreateViewHolder inflates a
 * card and CorePlayViewHolder caches its child views. OnBindViewHolder then either turns the card
 * into an upsell prompt, when DataManager reports no product for the preferred site and sport, or
 * fills in name, position, team, salary, opponent and projected points and loads a circular
 * headshot with Picasso. The constructor keeps the caller's list by reference and ItemCount reads
 * it directly, so whoever changes that list must notify the adapter.
 */
using System;
using Android.Animation;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Square.Picasso;
using JallaTra.Core.Networking;

using Newtonsoft.Json;
using JallaTra.Android.Classes.Transformations;
using JallaTra.Core.Models;
using System.Collections.Generic;

namespace JallaTra.Android.Classes.Fragments.HomePage
{
    public class CorePlayRecyclerAdapter : AndroidX.RecyclerView.Widget.RecyclerView.Adapter
    {

        private List<JallaTra.Core.Models.ILegacyProjection> mProjections;

        public CorePlayRecyclerAdapter(List<JallaTra.Core.Models.ILegacyProjection> projections)
        {
            mProjections = projections;
        }


        public override void OnBindViewHolder(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder, int position)
        {
            var vh = holder as CorePlayViewHolder;

            // The product check runs on every bind against the currently preferred site and sport,
            // so a change to either preference affects the next bind, not cards already on screen.
            if (DataManager.Manager.hasLHQproductBySiteAndSport((int) DataManager.Manager.PreferredSite.Id, (int) DataManager.Manager.PreferredSport.Id) == false) {

              // Each branch sets both upsell_text and salary visibility because holders are
              // recycled: a card last bound as an upsell must get its salary back on a later bind,
              // and the reverse.
              vh.upsell_text.Visibility = ViewStates.Visible;
              vh.salary.Visibility = ViewStates.Gone;

              // Tapping a locked card opens PremiumUpsellActivity from the card's own context.
              vh.ItemView.Click += delegate {
                  var intent = new Intent(vh.ItemView.Context, typeof(PremiumUpsellActivity));
                  vh.ItemView.Context.StartActivity(intent);
              };
              return;
            }

            vh.salary.Visibility = ViewStates.Visible;
            vh.upsell_text.Visibility = ViewStates.Gone;

            // Shortens the first name to its upper-cased initial: first_name "ab" with last_name
            // "Cd" gives "A. Cd". An empty first_name makes Substring throw.
            vh.playerName.Text = mProjections[position].player.first_name.Substring(0, 1).ToUpper() + ". " + mProjections[position].player.last_name;
            // Position text for the preferred site, followed by the player's own team hashtag in
            // parentheses as chosen by GetHomeTeamName.
            vh.position.Text = mProjections[position].schedule.GetPositionString(DataManager.Manager.PreferredSite.Id) + " (" + GetHomeTeamName(mProjections[position]) + ")";
            vh.salary.Text = mProjections[position].schedule.GetSalaryString(DataManager.Manager.PreferredSite.Id);
            vh.opponent.Text = GetOpponent(mProjections[position]);
            // The projection for the preferred site is shown with "K" appended under this fixed
            // label.
            vh.stat_label.Text = "PROJ PTS";
            vh.stat_value.Text = mProjections[position].getProjection(DataManager.Manager.PreferredSite.Id) + "K";

            // The headshot is keyed by the player's xml_id and the preferred sport's hashtag, and
            // the placeholder drawable shows while it loads.
            var imageURL = createHeadshotUrlString(mProjections[position].player.xml_id, DataManager.Manager.PreferredSport.Hashtag.ToLower());
            Picasso.With(vh.playerImage.Context).Load(imageURL).Transform(new CircleTransformation(0, "00000000")).Placeholder(Resource.Drawable.headshot_placeholder).Into(vh.playerImage);
        }

        public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // The card is inflated without attaching it to parent, because RecyclerView adds the
            // view itself.
            return new CorePlayViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.corerx_card_item, parent, false));
        }

        public override int ItemCount
        {
            get
            {
                return mProjections.Count;
            }
        }

        /// <summary>
        /// This function creates the headshot URL for the RX screen.
        /// </summary>
        /// <param name="xmlID"></param>
        /// <param name="sport"></param>
        /// <returns></returns>
        public static string createHeadshotUrlString(string xmlID, string sport)
        {
            // The lower-cased sport goes into the bucket name and xmlID becomes the file name
            // under the 250x250 folder. A null sport makes ToLower throw.
            var result = "https://s3.amazonaws.com/rical-players-" + sport.ToLower() + "/250x250/" + xmlID + ".jpg";
            return result;
        }

        private string GetOpponent(JallaTra.Core.Models.ILegacyProjection proj)
        {
            var awayTeam = proj.schedule.team_away;
            var homeTeam = proj.schedule.team_home;
            // Compares the player's team_id, converted to a 64-bit integer, with the home team's
            // id. For example, home id 7 and team_id 7 give "vs " plus the away hashtag, and any
            // other team_id gives "@ " plus the home hashtag.
            var playerTeamID = Convert.ToInt64(proj.player.team_id);
            string result = "";
            // When the preferred sport id is 6, no opponent text is shown at all.
            if (DataManager.Manager.PreferredSport.Id == 6) {
                result = "";
            } else if (playerTeamID == homeTeam.id) {
                result = "vs " + awayTeam.hashtag;
            } else {
                result = "@ " + homeTeam.hashtag;
            }

            return result;
        }

        private string GetHomeTeamName(JallaTra.Core.Models.ILegacyProjection proj)
        {
            var awayTeam = proj.schedule.team_away;
            var homeTeam = proj.schedule.team_home;
            var playerTeamID = Convert.ToInt64(proj.player.team_id);
            string result;
            // Any player whose team is not the home team counts as away, so a team_id matching
            // neither side still yields the away hashtag.
            if (playerTeamID == homeTeam.id) {
                result = homeTeam.hashtag;
            } else {
                result = awayTeam.hashtag;
            }

            return result;
        }

        /// <summary>
        /// Holds one card's child views so each bind reuses them instead of searching the layout
        /// again.
        /// </summary>
        public class CorePlayViewHolder : AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder
        {
            public TextView playerName;
            public TextView position;
            public TextView salary;
            public TextView opponent;
            public TextView stat_label;
            public TextView stat_value;
            public TextView upsell_text;
            public ImageView playerImage;

            public CorePlayViewHolder(View itemView) : base(itemView)
            {
                // Locate and cache view references:
                var animator = AnimatorInflater.LoadStateListAnimator(global::Android.App.Application.Context, Resource.Animation.scale_anim);
                // The scale_anim state list animator is loaded from the application context rather
                // than the card's context, and it is attached to the card before the child views
                // are cached.
                itemView.StateListAnimator = animator;
                playerName = itemView.FindViewById<TextView>(Resource.Id.player_name);
                position = itemView.FindViewById<TextView>(Resource.Id.player_position);
                salary = itemView.FindViewById<TextView>(Resource.Id.salary_project_text);
                opponent = itemView.FindViewById<TextView>(Resource.Id.opponent_text);
                stat_label = itemView.FindViewById<TextView>(Resource.Id.projected_point_label);
                stat_value = itemView.FindViewById<TextView>(Resource.Id.projected_point_value);
                playerImage = itemView.FindViewById <ImageView>(Resource.Id.player_image);
                upsell_text = itemView.FindViewById<TextView>(Resource.Id.upsell_text);
            }
        }
    }
}
