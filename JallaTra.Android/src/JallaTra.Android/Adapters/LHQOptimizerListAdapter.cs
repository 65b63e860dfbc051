/*
 * Binds a list of lineup slots to list rows, drawing each slot either as a locked player card or
 * as an empty placeholder that invites the user to pick a player. The slot list and locked-player
 * list both come from the shared LHQ manager, and the slot list is kept in a static field so the
 * nested click listener and the static RemovePlayer can reach it without an adapter reference.
 * GetView stores the row in the view field before calling the populate methods, which read and
 * write that field. Row taps and remove-icon taps go through one listener type, which opens the
 * player pool for an empty slot or removes the player from a filled one and then refreshes the
 * adapter, the lineup fragment and the footer.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using AndroidX.Core.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using JallaTra.Core.Models;
using Square.Picasso;

namespace JallaTra.Android
{
    public class LHQOptimizerListAdapter : BaseAdapter<IProjection>
    {
        /// <summary>
        /// Holds the manager's own list object, not a copy, so changes the manager makes to it are
        /// seen here.
        /// </summary>
        private List<IProjection> lockedPlayers;
        /// <summary>
        /// Static, so every adapter instance shares it and each new constructor call replaces it
        /// with the manager's current slots.
        /// </summary>
        static List<LHQSlots> slots;

        private AndroidX.Fragment.App.FragmentActivity context;
        /// <summary>
        /// The row currently being bound; PopulateLockedPlayerCells reads it, so it is only valid
        /// during a GetView call.
        /// </summary>
        private View view;

        public ImageView removeIndicator;
        private TextView seeAll;
        private string tag = "LHQFilterListAdapter";
        public LHQLineupOptimizer fragmentoptimizer;

        public LHQOptimizerListAdapter(AndroidX.Fragment.App.FragmentActivity context, LHQLineupOptimizer main)
        {
            this.context = context;

            lockedPlayers = LHQManager.Manager.lockedPlayers;
            slots = LHQManager.Manager.current_slots;

            fragmentoptimizer = main;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override IProjection this[int position]
        {
            get { return lockedPlayers[position];  }
        }
        /// <summary>
        /// One row per slot, whether it is filled or empty.
        /// </summary>
        public override int Count
        {
            get { return slots.Count; }
        }

        public IProjection GetProjectionByPosition(int pos)
        {
            return lockedPlayers[pos];
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            view = convertView;
            // A recycled row is reused as is, so every branch below must reset the visibility and
            // listeners it depends on.
            if (view == null)
            {
                view = ((Activity)context).LayoutInflater.Inflate(Resource.Layout.LHQ_optimizer_list_item, null);
            }

            if (slots[position].proj != null)
            {
                // Clears any listener left on a recycled row that was an empty slot before, so
                // tapping a filled row does nothing.
                view.SetOnClickListener(null);
                PopulateLockedPlayerCells(slots[position].proj);
            }
            else
            {
                PopulateEmptySlotCells(view, position);
            }

            // Attached on every bind, so the tap acts on this row's position; on an empty slot
            // this icon opens the player pool just as the row does.
            removeIndicator = view.FindViewById<ImageView>(Resource.Id.removeIndicator);
            removeIndicator.SetOnClickListener(new LHQOnClickListener(context, position, this));

            return view;
        }

        /// <summary>
        /// Shows the weather block and picks an icon, tint and label from the weather color text by
        /// case-insensitive substring match.
        /// </summary>
        private void SetupWeatherUi(IProjection proj, View view)
        {
            var weatherSection = view.FindViewById<LinearLayout>(Resource.Id.rl_weather);
            weatherSection.Visibility = ViewStates.Visible;

            var img = view.FindViewById<ImageView>(Resource.Id.im_weather);
            var txt = view.FindViewById<TextView>(Resource.Id.weather_status_text);

            if (proj.weather != null && proj.weather.color != null)
            {
                // Checks run in order red, orange, yellow, green, so the first match wins; for
                // example "Dark Orange" lowers to "dark orange" and takes the orange branch.
                if (proj.weather.color.ToLower().Contains("red"))
                {
                    img.SetImageDrawable(ContextCompat.GetDrawable(Application.Context, Resource.Drawable.cloud_red_icon));
                    img.SetColorFilter(ColorHelper.GetColor(Application.Context, Resource.Color.greyRed), PorterDuff.Mode.Multiply);
                    txt.Text = "red";
                    txt.SetTextColor(ColorHelper.GetColor(Application.Context, Resource.Color.greyRed));
                    return;
                }

                if (proj.weather.color.ToLower().Contains("orange"))
                {
                    img.SetImageDrawable(ContextCompat.GetDrawable(Application.Context, Resource.Drawable.cloud_orange_icon));
                    img.SetColorFilter(ColorHelper.GetColor(Application.Context, Resource.Color.orangeLight), PorterDuff.Mode.Multiply);
                    txt.Text = "orange";
                    txt.SetTextColor(ColorHelper.GetColor(Application.Context, Resource.Color.orangeLight));
                    return;
                }

                // Yellow and green use the one-argument tint overload, unlike red and orange,
                // which multiply the tint.
                if (proj.weather.color.ToLower().Contains("yellow"))
                {
                    img.SetImageDrawable(ContextCompat.GetDrawable(Application.Context, Resource.Drawable.cloud_yellow_icon));
                    img.SetColorFilter(ColorHelper.GetColor(Application.Context, Resource.Color.yellowClr));
                    txt.Text = "yellow";
                    txt.SetTextColor(ColorHelper.GetColor(Application.Context, Resource.Color.yellowClr));
                    return;
                }

                if (proj.weather.color.ToLower().Contains("green"))
                {
                    img.SetImageDrawable(ContextCompat.GetDrawable(Application.Context, Resource.Drawable.cloud_green_icon));
                    img.SetColorFilter(ColorHelper.GetColor(Application.Context, Resource.Color.greenish));
                    txt.Text = "green";
                    txt.SetTextColor(ColorHelper.GetColor(Application.Context, Resource.Color.greenish));
                    return;
                }
                else
                {
                    img.SetImageDrawable(ContextCompat.GetDrawable(Application.Context, Resource.Drawable.cloud_green_icon));
                    img.SetColorFilter(ColorHelper.GetColor(Application.Context, Resource.Color.greenish));
                    txt.Text = "green";
                    txt.SetTextColor(ColorHelper.GetColor(Application.Context, Resource.Color.greenish));
                    return;
                }
            }
            else // use default graphics
            {
                img.SetImageDrawable(ContextCompat.GetDrawable(Application.Context, Resource.Drawable.cloud_green_icon));
                img.SetColorFilter(ColorHelper.GetColor(Application.Context, Resource.Color.greenish));
                txt.Text = "green";
                txt.SetTextColor(ColorHelper.GetColor(Application.Context, Resource.Color.greenish));
                return;
            }
        }

        private void setSalaryColor(Projection proj)
        {

        }

        /// <summary>
        /// Builds a 250x250 image path from the lowercased sport name and the player's xml id.
        /// </summary>
        private string createHeadshotUrlString(string xmlID, string sport)
        {
            return "https://headshots.example/players-" + sport.ToLower() + "/250x250/" + xmlID + ".jpg";
        }

        private void GetPlayerHeadshot(string urlString, View view)
        {
            ImageView iv = view.FindViewById<ImageView>(Resource.Id.headshot);
            Bitmap mIcon = GetImageBitmapFromUrl(urlString);
            iv.SetImageBitmap(mIcon);
        }

        /// <summary>
        /// Downloads synchronously and returns null on an empty response or any error, which is
        /// only logged.
        /// </summary>
        private Bitmap GetImageBitmapFromUrl(string url)
        {
            Bitmap imageBitmap = null;

            using (var webClient = new System.Net.WebClient())
            {
                try
                {
                    var imageBytes = webClient.DownloadData(url);
                    if (imageBytes != null && imageBytes.Length > 0)
                    {
                        imageBitmap = BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length);
                    }
                }
                catch (Exception ex) { global::Android.Util.Log.Error(tag, ex.Message); }
            }

            return imageBitmap;
        }

        /// <summary>
        /// Needs the view field to be set by GetView first; it shows the player parts of the row
        /// and hides the empty-slot parts.
        /// </summary>
        public void PopulateLockedPlayerCells(IProjection proj)
        {
            view.FindViewById<ImageView>(Resource.Id.headshot).Visibility = ViewStates.Visible;
            view.FindViewById<LinearLayout>(Resource.Id.projection_group).Visibility = ViewStates.Visible;
            view.FindViewById<View>(Resource.Id.player_block_1).Visibility = ViewStates.Visible;
            view.FindViewById<LinearLayout>(Resource.Id.position).Visibility = ViewStates.Visible;
            view.FindViewById<ImageView>(Resource.Id.images).Visibility = ViewStates.Gone;
            view.FindViewById<RelativeLayout>(Resource.Id.empty).Visibility = ViewStates.Gone;

            //Name
            view.FindViewById<TextView>(Resource.Id.player_name).Text = SharedQB.ProjectionUtils.GetNameFromProjection(proj);
            // Position and salary are read for the preferred site, salary also for the current
            // slate's import id.
            view.FindViewById<TextView>(Resource.Id.slot).Text = proj.schedule.GetPositionString(DataManager.Manager.PreferredSite.Id);
            Slate currentSlate = LHQManager.Manager.currentSlate;
            view.FindViewById<TextView>(Resource.Id.salary).Text = proj.schedule.GetSalaryString(DataManager.Manager.PreferredSite.Id, currentSlate.importId);
            view.FindViewById<TextView>(Resource.Id.fantasy_points).Text = proj.getProjection(DataManager.Manager.PreferredSite.Id).ToString() + " PROJ PTS";

            var BatOrOU_Temp = view.FindViewById<TextView>(Resource.Id.proj_2);
            var Opp_Temp = view.FindViewById<TextView>(Resource.Id.confirm_bat_order);

            var displayMetrics = Application.Context.Resources.DisplayMetrics;
            // Screen density, not width, is what scales the dp heights below.
            var dpWidth = displayMetrics.Density;

            // Row block height is 100 dp for sport id 2 and 70 dp otherwise; at density 2.625, 70
            // dp becomes 183.75 and the int cast truncates it to 183 px.
            var headshotLayout = (RelativeLayout.LayoutParams)view.FindViewById<View>(Resource.Id.player_block_1).LayoutParameters;
            if (DataManager.Manager.PreferredSport.Id == 2L)
            {
                headshotLayout.Height = (int)(dpWidth * 100);
            }
            else
            {
                headshotLayout.Height = (int)(dpWidth * 70);
            }
            view.FindViewById<View>(Resource.Id.player_block_1).LayoutParameters = headshotLayout;

            // Picasso loads the image asynchronously, showing the placeholder until it arrives and
            // cropping the result to a circle.
            var urlString = SharedQB.ImageUtils.createHeadshotUrlString(proj.player.xml_id, DataManager.Manager.PreferredSport.Hashtag.ToLower());
            Picasso.With(view.FindViewById<ImageView>(Resource.Id.headshot).Context).
                Load(urlString).
                Placeholder(Resource.Drawable.you).
                Transform(new ObreRaAndroid.Transformations.CircleTransformation()).
                Into(view.FindViewById<ImageView>(Resource.Id.headshot));

            //Opponent
            long sporId = DataManager.Manager.PreferredSport.Id;
            ProjectionTeam away = proj.schedule.team_away;
            ProjectionTeam home = proj.schedule.team_home;
            long playerTeamId = Convert.ToInt64(proj.player.team_id);
            string vsOrAt = "";
            string hashtag = "";

            // For sport id 6 the team and opponent texts both stay empty.
            if (DataManager.Manager.PreferredSport.Id == 6L)
            {
                vsOrAt = "";
            }
            else
            {
                // If the player's team id matches the home team, the row reads "vs" plus the away
                // hashtag; otherwise "@" plus the home hashtag, and the player's own team is the
                // other side.
                if (playerTeamId == home.id)
                {
                    vsOrAt = "vs " + away.hashtag;
                    hashtag = home.hashtag;
                }
                else
                {
                    vsOrAt = "@ " + home.hashtag;
                    hashtag = away.hashtag;
                }
            }

            if (sporId != 6L || sporId != 116L)
            {
                view.FindViewById<TextView>(Resource.Id.player_team).Text = hashtag;
                view.FindViewById<TextView>(Resource.Id.player_opponent).Text = vsOrAt;
            }
            else
            {
                view.FindViewById<TextView>(Resource.Id.player_opponent).Text = vsOrAt;
            }

            // Only sport id 2 fills the pitcher, batting order, betting line and weather; other
            // sports leave these views as the layout or a recycled row left them.
            switch (sporId)
            {
                case 2L:
                    if (proj.pitcher != null)
                    {
                        view.FindViewById<TextView>(Resource.Id.player_pitcher).Text = proj.pitcher.last_name + " (" + proj.pitcher.hand + ")";
                    }
                    // A known batting order hides the line text and shows the order with the
                    // player's hand, for example "Bats: 3 (L)".
                    if (proj.batting_order != null)
                    {
                        Opp_Temp.Visibility = ViewStates.Visible;
                        BatOrOU_Temp.Visibility = ViewStates.Gone;

                        Opp_Temp.Text = "Bats: " + proj.batting_order.order + " (" + proj.player.hand + ")";

                        // A confirmed value above zero turns the text green and shows the check
                        // icon; zero or less keeps it grey.
                        if (proj.batting_order.confirmed > 0)
                        {
                            Opp_Temp.SetTextColor(ColorHelper.GetColor(Application.Context, Resource.Color.greenish));
                            view.FindViewById<ImageView>(Resource.Id.confirmed_batting_order).Visibility = ViewStates.Visible;
                        }
                        else
                        {
                            view.FindViewById<ImageView>(Resource.Id.confirmed_batting_order).Visibility = ViewStates.Gone;
                            Opp_Temp.SetTextColor(ColorHelper.GetColor(Application.Context, Resource.Color.greyLight));
                        }
                    }
                    else
                    { 
                        // Without a batting order the betting line is shown instead, and with
                        // neither all three views are hidden.
                        if (proj.vegas != null)
                        {
                            view.FindViewById<ImageView>(Resource.Id.confirmed_batting_order).Visibility = ViewStates.Gone;
                            Opp_Temp.Visibility = ViewStates.Gone;

                            BatOrOU_Temp.Visibility = ViewStates.Visible;
                            BatOrOU_Temp.SetTextColor(ColorHelper.GetColor(Application.Context, Resource.Color.greyLight));

                            string line = proj.vegas.GetValueOrDefault("line").ToString();
                            BatOrOU_Temp.Text = "Line: " + line;
                        }
                        else
                        {
                            view.FindViewById<ImageView>(Resource.Id.confirmed_batting_order).Visibility = ViewStates.Gone;
                            BatOrOU_Temp.Visibility = ViewStates.Gone;
                            Opp_Temp.Visibility = ViewStates.Gone;
                        }
                    }

                    SetupWeatherUi(proj, view);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Hides every player part, shows the empty block and labels it with the slot's position
        /// name.
        /// </summary>
        private void PopulateEmptySlotCells(View view, int pos)
        {
            view.FindViewById<ImageView>(Resource.Id.headshot).Visibility = ViewStates.Gone;
            view.FindViewById<LinearLayout>(Resource.Id.projection_group).Visibility = ViewStates.Gone;
            view.FindViewById<View>(Resource.Id.player_block_1).Visibility = ViewStates.Gone;
            view.FindViewById<LinearLayout>(Resource.Id.position).Visibility = ViewStates.Gone;
            view.FindViewById<ImageView>(Resource.Id.images).Visibility = ViewStates.Gone;
            view.FindViewById<RelativeLayout>(Resource.Id.empty).Visibility = ViewStates.Visible;

            view.FindViewById<TextView>(Resource.Id.slot_name).Text = slots[pos].posName;
            seeAll = view.FindViewById<TextView>(Resource.Id.see_all);
            seeAll.Text = "see all " + slots[pos].posName; 
            // Tapping anywhere on an empty row opens the player pool for this position.
            view.SetOnClickListener(new LHQOnClickListener(context, pos, this));
        }

        /// <summary>
        /// Does nothing for an empty slot; a filled slot's player is removed through the manager.
        /// </summary>
        public static void RemovePlayer(int pos)
        {
            if (slots[pos].proj != null)
            {
                LHQManager.Manager.removePlayer(slots[pos].proj);
            }
        }

        /// <summary>
        /// Captures the slot index at bind time, so it stays correct only while the slot list keeps
        /// the same order.
        /// </summary>
        public class LHQOnClickListener : Java.Lang.Object, View.IOnClickListener
        {
            int position;
            Activity context;
            LHQOptimizerListAdapter adapter;

            public LHQOnClickListener(Activity context, int pos, LHQOptimizerListAdapter adapter)
            {
                this.position = pos;
                this.context = context;
                this.adapter = adapter;
            }

            public void OnClick(View v)
            {
                // Reads the slot's state at tap time, not bind time, so the same listener opens
                // the pool or removes depending on whether the slot is filled now.
                if (slots[position].proj == null)
                {
                    var intent = new Intent(context, typeof(LHQPlayerPoolActivity));
                    // Passes the slot's position name and a flag so the pool screen knows it was
                    // opened from the lineup.
                    intent.PutExtra(LHQPlayerPoolActivity.selectedPosKey, slots[position].posName);
                    intent.PutExtra(LHQPlayerPoolActivity.comingFromLineupKey, true);
                    context.StartActivity(intent);
                }
                else
                {
                    // Removes first, then redraws the rows and refreshes the lineup fragment and
                    // footer so all show the same lineup.
                    RemovePlayer(position);
                    adapter.NotifyDataSetChanged();
                    adapter.fragmentoptimizer.userLineupFragment.updateLineup();
                    adapter.fragmentoptimizer.UpdateFooterView();
                }
            }
        }
    }
}
