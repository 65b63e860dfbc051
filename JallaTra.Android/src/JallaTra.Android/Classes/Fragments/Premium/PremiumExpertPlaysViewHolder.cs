/*
 * Binds one projection row on the expert plays list: full player name, team hashtag and position,
 * salary, and a row of dots showing which expert filters include the projection. Salary depends on
 * DataManager's preferred site and LHQManager's current slate. The dots are rebuilt on every bind
 * because holders are reused for other projections. First one dot is added per expert, so child i
 * matches expert i. The children are then walked backward, and each dot is either tinted by its
 * index or removed when the projection is not in that filter.
 */
using System.Linq;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using Android.Views;
using JallaTra.Core.Models;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Java.Util;
using JallaTra.Android.Classes;
using JallaTra.Core.Data;
using View = Android.Views.View;
using ViewGroup = Android.Views.ViewGroup;
using Activity = Android.App.Activity;
using static Google.Android.Material.Internal.ScrimInsetsFrameLayout;

namespace JallaTra.Android.Classes.Fragments.Premium {
    public class PremiumExpertPlaysViewHolder : RecyclerView.ViewHolder {
        Activity activity;
        TextView playerName;
        TextView playerTeamAndPosition;
        TextView salary;
        LinearLayout expertDotContainer;

        public PremiumExpertPlaysViewHolder(View itemView, Activity activity) : base(itemView) {
            this.activity = activity;
            playerName = itemView.FindViewById<TextView>(Resource.Id.player_name);
            playerTeamAndPosition = itemView.FindViewById<TextView>(Resource.Id.team_and_position);
            salary = itemView.FindViewById<TextView>(Resource.Id.salary_amount);
            expertDotContainer = itemView.FindViewById<LinearLayout>(Resource.Id.expert_dot_container);
        }

        public void BindView(IProjection projection) {
            // Player, position and schedule are dereferenced without null checks, so a bound
            // projection must have all three set.
            playerName.Text = $"{projection.player.first_name} {projection.player.last_name}";
            playerTeamAndPosition.Text = $"{projection.getTeamHashTag()} ● {projection.player.position.ToUpper()}";
            // The salary is chosen by the globally preferred site and the current slate's import
            // id, so a row's text changes if either changes between binds.
            salary.Text = projection.schedule.GetSalaryString(DataManager.Manager.PreferredSite.Id, LHQManager.Manager.currentSlate.importId);
            SetUpExpertDots(projection);
        }

        private void SetUpExpertDots(IProjection proj) {
            if(LHQManager.Manager.expertFilters == null || LHQManager.Manager.expertFilters?.experts == null) {
                return;
            }

            // A recycled holder still has the previous projection's dots, so they are cleared
            // before new ones are added.
            if(expertDotContainer.ChildCount > 0) {
                expertDotContainer.RemoveViews(0, expertDotContainer.ChildCount);
            }

            expertDotContainer.SetGravity(GravityFlags.Start | GravityFlags.CenterVertical);

            // Adding exactly one dot per expert, in list order, is what lets the loop below use
            // the child index as the expert index.
            foreach (Expert expert in LHQManager.Manager.expertFilters?.experts) {
                View dot = new View(expertDotContainer.Context);
                // These LayoutParams sizes and margins are raw pixels, not density-scaled units.
                LinearLayout.LayoutParams dotLayout = new LinearLayout.LayoutParams(20, 20) {
                    MarginStart = 5,
                    MarginEnd = 5,
                    Gravity = GravityFlags.CenterVertical
                };
                dot.LayoutParameters = dotLayout;
                dot.SetBackgroundResource(Resource.Drawable.player_dot);
                expertDotContainer.AddView(dot);
            }

            // The walk runs backward so removing child i does not shift the children still to be
            // visited. With 3 dots, removing index 2 first leaves 0 and 1 in place. A forward walk
            // that removed index 0 would move the next dot to index 0, and it would be tested
            // against the wrong expert.
            for (int i = expertDotContainer.ChildCount-1; i >= 0; i--) {
                View dot = expertDotContainer.GetChildAt(i);
                if (LHQManager.Manager.isProjectionInFilter(proj, i)) {
                    Color dotColor;
                    // Filters 0 to 3 use theme colors. Later filters use a fixed literal color,
                    // the same one the fragment uses for its default title color.
                    switch (i) {
                        case 0:
                            dotColor = ColorHelper.GetColor(dot.Context, Resource.Color.theme_fba_green);
                            // SrcAtop tints only the drawable's painted pixels, so the dot keeps
                            // its shape and takes the new color.
                            dot.Background.SetColorFilter(dotColor, PorterDuff.Mode.SrcAtop);
                            break;
                        case 1:
                            dotColor = ColorHelper.GetColor(dot.Context, Resource.Color.grinders);
                            dot.Background.SetColorFilter(dotColor, PorterDuff.Mode.SrcAtop);
                            break;
                        case 2:
                            dotColor = ColorHelper.GetColor(dot.Context, Resource.Color.notch);
                            dot.Background.SetColorFilter(dotColor, PorterDuff.Mode.SrcAtop);
                            break;
                        case 3:
                            dotColor = ColorHelper.GetColor(dot.Context, Resource.Color.value_play);
                            dot.Background.SetColorFilter(dotColor, PorterDuff.Mode.SrcAtop);
                            break;
                        default:
                            // Past the fourth filter, an expert whose tagName contains "CVR" gets
                            // no dot even when the projection matches it.
                            if (LHQManager.Manager.expertFilters.experts[i].tagName.Contains("CVR")) {
                                expertDotContainer.RemoveView(dot);
                            } else {
                                dotColor = Color.ParseColor("#70c06e");
                                dot.Background.SetColorFilter(dotColor, PorterDuff.Mode.SrcAtop);
                            }
                            break;
                    }
                } else {
                    expertDotContainer.RemoveView(dot);
                }
            }
        }
    }
}
