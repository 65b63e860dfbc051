/*
 * Holds the views of one lineup player row. It looks them up once, then on each bind fills order,
 * name, hand, position, salary and projected ownership. It shows either the ownership figure or a
 * premium icon, depending on whether a product exists for the preferred site and sport. The icon
 * opens a dialog offering login, cancel or a learn-more upsell screen, and each choice is logged
 * as an event. PrepareForReuse clears text and colors; it runs right after the views are found and
 * whenever the bound item is null.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using JallaTra.Android.Classes.Fragments.Login;
using JallaTra.Core.Models;
using AlertDialog = Android.App.AlertDialog;

namespace JallaTra.Android
{
    public class LineupPlayerCellHolder : BaseModelListCellHolder<ILineupPlayer>
    {
        public TextView OrderTextView { get; set; }
        public TextView PlayerNameTextView { get; set; }
        public TextView PositionTextView { get; set; }
        public TextView HandTextView { get; set; }
        public TextView SalaryTextView { get; set; }
        public ImageView PremiumIcon { get; set; }
        public TextView P_own { get; set; }

        public override void SetSubviewsFromParentView(View parentView)
        {
            base.SetSubviewsFromParentView(parentView);

            this.OrderTextView = parentView.FindViewById<TextView>(Resource.Id.order_text_view);
            this.PlayerNameTextView = parentView.FindViewById<TextView>(Resource.Id.player_name_text_view);
            this.PositionTextView = parentView.FindViewById<TextView>(Resource.Id.position_text_view);
            this.HandTextView = parentView.FindViewById<TextView>(Resource.Id.hand_text_view);
            this.SalaryTextView = parentView.FindViewById<TextView>(Resource.Id.salary_text_view);
            this.P_own = parentView.FindViewById<TextView>(Resource.Id.p_own_text_view);
            this.PremiumIcon = parentView.FindViewById<ImageView>(Resource.Id.premium_icon);

            // Called only after every view is assigned, because PrepareForReuse writes to these
            // views.
            this.PrepareForReuse();
        }

        public AppCompatActivity _activity;

        /// <summary>
        /// Click handler for the premium icon. It derives from Java.Lang.Object so Android can call
        /// it as a Java listener. It keeps the activity that hosts the dialog and the later
        /// navigation.
        /// </summary>
        private class OnClickPremium : Java.Lang.Object, View.IOnClickListener
        {
            AppCompatActivity _activity;

            public OnClickPremium(AppCompatActivity activity)
            {
                this._activity = activity;
            }

            public void OnClick(View v)
            {
                this.PremiumPrompt();
            }

            public void PremiumPrompt()
            {
                // Declared before the buttons so their callbacks can dismiss the dialog. It is set
                // from Show below, which runs before any button can be pressed.
                AlertDialog dialog = null;
                AlertDialog.Builder alert = new AlertDialog.Builder(this._activity);
                alert.SetTitle("Premium");
                alert.SetMessage("Projected Ownership is a premium feature. Please login to access, or click Learn More to gain access.");

                alert.SetPositiveButton("Login", (sender, args) =>
                {
                    EventLogger.Logger.logEvent("lineup_page_premium_alert_login_clicked", null, null);
                    // Replaces the activity's whole content area with the login screen and adds it
                    // to the back stack, so Back returns to the lineup.
                    this._activity.SupportFragmentManager.BeginTransaction()
                                              .Replace(global::Android.Resource.Id.Content, new LoginFragment())
                                              .AddToBackStack("")
                                              .Commit();
                });

                alert.SetNegativeButton("cancel", (sender, args) =>
                {
                    EventLogger.Logger.logEvent("lineup_page_premium_alert_cancel_clicked", null, null);
                    dialog?.Dismiss();
                });

                alert.SetNeutralButton("Learn More", (sender, args) =>
                {
                    EventLogger.Logger.logEvent("lineup_page_premium_alert_learn_more_clicked", null, null);
                    dialog?.Dismiss();
                    var intent = new Intent(this._activity, typeof(PremiumUpsellActivity));
                    this._activity?.StartActivity(intent);
                });

                dialog = alert.Show();

                EventLogger.Logger.logEvent("lineups_page_premium_alert_shown", null, null);
            }
        }

        public void UpdateWithLineupPlayer(ILineupPlayer lineupPlayer, long? siteId, bool order, bool handedness, bool unconfirmed, List<ILegacyProjection> projectionsList, AppCompatActivity activity)
        {
            this.UpdateWithItem(lineupPlayer);

            if (lineupPlayer != null)
            {
                // The order gets a trailing period, so 3 is shown as "3.".
                this.OrderTextView.Text = $"{lineupPlayer.Order}.";
                this.PlayerNameTextView.Text = lineupPlayer.DisplayName;

                var player = lineupPlayer.Player;
                if (player != null)
                {
                    this.HandTextView.Text = player.Hand;
                    
                    // Without a site id, position and salary keep whatever text they already had.
                    if (siteId != null)
                    {

                        var salary = player.GetSalary(siteId.Value);
                        // The site-specific position wins; the player's general position is the
                        // fallback when the player has no salary entry for that site.
                        this.PositionTextView.Text = salary?.Position ?? player.Position;
                        this.SalaryTextView.Text = player.GetSalaryString(siteId.Value);
                    }

                    // Matches projections by comparing each projection's player_id with the lineup
                    // player's id converted to a string. A null list is treated as empty.
                    var projectionsWithPlayerId = (projectionsList ?? new List<ILegacyProjection>()).Where(arg => arg.player_id.Equals(lineupPlayer.player_id.ToString())).ToList();

                    // Only the first matching projection is used, showing its ownership for the
                    // preferred site followed by a percent sign. No match leaves the field blank.
                    if (projectionsWithPlayerId.Count > 0)
                    {
                        P_own.Text = projectionsWithPlayerId[0].getOwnership(DataManager.Manager.PreferredSite.Id).ToString() + "%";
                    }
                    else
                    {
                        P_own.Text = "";
                    }
                }

                // Hand and order are set to Gone, not Invisible, for sports without them, so the
                // remaining columns close the gap.
                this.HandTextView.Visibility = handedness ? ViewStates.Visible : ViewStates.Gone;
                this.OrderTextView.Visibility = order ? ViewStates.Visible : ViewStates.Gone;


                // With a product for the preferred site and sport, the ownership value is shown.
                // Otherwise the value is hidden and the premium icon takes its place, getting a
                // new click listener on each bind.
                if (DataManager.Manager.checkForProductIdBySiteAndSport((int)DataManager.Manager.PreferredSite.Id, (int)DataManager.Manager.PreferredSport.Id))
                {
                    P_own.Visibility = ViewStates.Visible;
                    PremiumIcon.Visibility = ViewStates.Gone;
                }
                else
                {
                    P_own.Visibility = ViewStates.Gone;
                    PremiumIcon.Visibility = ViewStates.Visible;
                    PremiumIcon.SetOnClickListener(new OnClickPremium(activity));
                }

                var textColor = unconfirmed ? Constants.Colors.Unconfirmed : Constants.Colors.Confirmed;
                this.SetTextColor(textColor);
            }
            else
            {
                this.PrepareForReuse();
            }
        }

        /// <summary>
        /// Only order and name take the given color; position, hand and salary always use the
        /// confirmed color, so an unconfirmed lineup tints just those two fields.
        /// </summary>
        private void SetTextColor(Color textColor)
        {
            this.OrderTextView.SetTextColor(textColor);
            this.PlayerNameTextView.SetTextColor(textColor);
            this.PositionTextView.SetTextColor(Constants.Colors.Confirmed);
            this.HandTextView.SetTextColor(Constants.Colors.Confirmed);
            this.SalaryTextView.SetTextColor(Constants.Colors.Confirmed);
        }

        public override void PrepareForReuse()
        {
            base.PrepareForReuse();
            // Restores the hand column that an earlier bind may have hidden.
            this.HandTextView?.SetVisibility(ViewStates.Visible);

            this.OrderTextView.Text = "";
            this.PlayerNameTextView.Text = "";
            this.PositionTextView.Text = "";
            this.HandTextView.Text = "";
            this.SalaryTextView.Text = "";
            this.SetTextColor(Constants.Colors.Confirmed);
        }
    }
}
