/*
 * Holds the child views of one alert card in a RecyclerView list, looking each one up by resource
 * id once, when the holder is built, so binding code can set them directly. The premium block is
 * the only view given a click listener. A tap on it opens a dialog offering login, cancel or an
 * upsell screen. Login goes through the Navigation component from the item view, while Learn More
 * starts a separate activity through the host activity captured at construction.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;

using Square.Picasso;

using JallaTra.Core.Models;
using JallaTra.Core.Data;
using JallaTra.Core.Networking;
using Android.Webkit;
using AndroidX.RecyclerView.Widget;
using AndroidX.Navigation;

namespace JallaTra.Android
{
    /// <summary>
    /// Acts as its own click listener, so the premium handler can reach ItemView and the captured
    /// activity without extra objects.
    /// </summary>
    public class AlertViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        /// <summary>
        /// Set with an as-cast, so it is null when the host is not a MainTabActivity; only the
        /// Learn More handler reads it.
        /// </summary>
        private MainTabActivity mainTabActivity { get; set; }
        /// <summary>
        /// The public view properties are filled once in the constructor and left for the binding
        /// code to set; each FindViewById returns null if the inflated layout has no view with that
        /// id.
        /// </summary>
        public TextView name { get; set; }
        public TextView team { get; set; }
        public TextView date { get; set; }
        public TextView title { get; set; }
        public TextView source { get; set; }
        public TextView otherTag { get; set; }

        public ImageView headshot { get; set; }
        public ImageView priorityImage { get; set; }
        public LinearLayout playerLayout { get; set; }
        public LinearLayout sourceLayout { get; set; }
        public LinearLayout otherPlayerTopLayout { get; set; }
        public LinearLayout otherPlayerFirstLayout { get; set; }
        public LinearLayout projectionsLayout { get; set; }
        public LinearLayout expertLayout { get; set; }
        public ImageView expertHeadshot { get; set; }

        public LinearLayout premiumLayout { get; set; }
        public LinearLayout premiumTopLayout { get; set; }
        public LinearLayout premiumBottomLayout { get; set; }
        public TextView premiumTitle { get; set; }
        public TextView premiumDescription { get; set; }

        public LinearLayout analysisLayout { get; set; }
        public TextView analysisText { get; set; }
        public LinearLayout titleLayout { get; set; }

        public TextView fdProj { get; set; }
        public TextView fdPtPerDollar { get; set; }
        public TextView fdSalary { get; set; }
        public TextView dkProj { get; set; }
        public TextView dkPtPerDollar { get; set; }
        public TextView dkSalary { get; set; }
        public TextView expertUsername { get; set; }
        public TextView expertName { get; set; }
        public ImageView fdIcon { get; set; }
        public ImageView dkIcon { get; set; }
        public WebView analysis { get; set; }

        /// <summary>
        /// Every lookup is scoped to itemView, so ids resolve within this card only; premiumLayout
        /// must be found before its listener is attached.
        /// </summary>
        public AlertViewHolder(View itemView, Activity activity) : base(itemView)
        {
            mainTabActivity = activity as MainTabActivity;
            analysis = itemView.FindViewById<WebView>(Resource.Id.alert_analysis);
            analysisText = itemView.FindViewById<TextView>(Resource.Id.alert_analysis_text);

            dkIcon = itemView.FindViewById<ImageView>(Resource.Id.dk_icon);
            fdIcon = itemView.FindViewById<ImageView>(Resource.Id.fd_icon);

            expertName = itemView.FindViewById<TextView>(Resource.Id.expert_name);
            expertUsername = itemView.FindViewById<TextView>(Resource.Id.expert_username);
            dkSalary = itemView.FindViewById<TextView>(Resource.Id.alert_dk_salary);
            dkPtPerDollar = itemView.FindViewById<TextView>(Resource.Id.alert_dk_pt_per_dollar);
            dkProj = itemView.FindViewById<TextView>(Resource.Id.alert_dk_proj);
            fdSalary = itemView.FindViewById<TextView>(Resource.Id.alert_fd_salary);
            fdPtPerDollar = itemView.FindViewById<TextView>(Resource.Id.alert_fd_pt_per_dollar);
            fdProj = itemView.FindViewById<TextView>(Resource.Id.alert_fd_proj);


            titleLayout = itemView.FindViewById<LinearLayout>(Resource.Id.alert_title_layout);
            analysisLayout = itemView.FindViewById<LinearLayout>(Resource.Id.cardview_alert_analysis_layout);

            premiumDescription = itemView.FindViewById<TextView>(Resource.Id.premium_description);
            premiumTitle = itemView.FindViewById<TextView>(Resource.Id.premium_title);
            premiumBottomLayout = itemView.FindViewById<LinearLayout>(Resource.Id.cardview_premium_bottom_layout);
            // base.ItemView is the same view passed to the base constructor, so this matches the
            // other itemView lookups.
            premiumTopLayout = base.ItemView.FindViewById<LinearLayout>(Resource.Id.cardview_top_layout);
            premiumLayout = itemView.FindViewById<LinearLayout>(Resource.Id.cardview_layout);
            // Only this layout routes taps to OnClick; other parts of the card get no handler
            // here.
            premiumLayout.SetOnClickListener(this);

            expertHeadshot = itemView.FindViewById<ImageView>(Resource.Id.expert_headshot);
            expertLayout = itemView.FindViewById<LinearLayout>(Resource.Id.expert_alert_layout);
            projectionsLayout = itemView.FindViewById<LinearLayout>(Resource.Id.alert_projection_layout);
            otherPlayerFirstLayout = itemView.FindViewById<LinearLayout>(Resource.Id.cardview_other_players_layout);
            otherPlayerTopLayout = itemView.FindViewById<LinearLayout>(Resource.Id.cardview_other_tag_layout);
            sourceLayout = itemView.FindViewById<LinearLayout>(Resource.Id.cardview_source_layout);
            playerLayout = itemView.FindViewById<LinearLayout>(Resource.Id.cardview_player_layout);

            priorityImage = itemView.FindViewById<ImageView>(Resource.Id.cardview_priority);
            headshot = itemView.FindViewById<ImageView>(Resource.Id.cardview_alert_headshot);
            otherTag = itemView.FindViewById<TextView>(Resource.Id.cardview_other_tag);
            source = itemView.FindViewById<TextView>(Resource.Id.cardview_source);
            title = itemView.FindViewById<TextView>(Resource.Id.cardview_title);
            name = itemView.FindViewById<TextView>(Resource.Id.cardview_playername);
            team = itemView.FindViewById<TextView>(Resource.Id.cardview_team);
            date = itemView.FindViewById<TextView>(Resource.Id.cardview_time);
        }

        /// <summary>
        /// v is ignored because premiumLayout is the only registered view. The dialog variable is
        /// declared before the buttons so their lambdas capture it, and builder.Show() assigns it
        /// before any button can be pressed.
        /// </summary>
        public void OnClick(View v)
        {
            AlertDialog dialog = null;
            var builder = new AlertDialog.Builder(ItemView.Context);
            builder.SetTitle("Premium");
            builder.SetMessage("This is a premium feature. Please login to access, or click Learn More to gain access.");
            builder.SetPositiveButton("Login", (a, b) =>
            {
                // Navigates with the nav controller that owns this item view, following the
                // to_login action.
                Navigation.FindNavController(ItemView).Navigate(Resource.Id.to_login);
            });
            builder.SetNegativeButton("cancel", (sender, args) =>
            {
                dialog.Dismiss();
            });
            builder.SetNeutralButton("Learn More", (sender, args) =>
            {
                // Closes the dialog before leaving for the upsell screen; if mainTabActivity is
                // null, the null-conditional call starts nothing.
                dialog?.Dismiss();
                var intent = new Intent(mainTabActivity, typeof(PremiumUpsellActivity));
                mainTabActivity?.StartActivity(intent);
            });
            dialog = builder.Show();
        }
    }
}
