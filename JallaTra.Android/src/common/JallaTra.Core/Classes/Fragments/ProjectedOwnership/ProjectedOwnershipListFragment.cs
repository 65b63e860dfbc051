/*
 * Shows projections for one sport, sorted by projected ownership and filtered by position buttons
 * that are built at runtime. UpdateData runs getProjectedOwnership on a pool thread. That method
 * loads every projection for mSportId, drops entries without a usable salary for the preferred
 * site, and caches the rest in myOptimalList. It then rebuilds the buttons and fills the adapter
 * on the UI thread. Each button tap sets current_position and reruns setupTable against the cached
 * list, so changing the filter does not reload data. The sport comes from the fragment arguments,
 * or from the preferred sport when there are none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.OS;
//using JallaTra.Core.Managers;
//using JallaTra.Core.Managers.Sites;
//using JallaTra.Core.Classes.Fragments;
//using JallaTra.Core.Classes.Views;
using JallaTra.Core.Models;
using Newtonsoft.Json;
using Square.Picasso;
using JallaTra.Core.Networking;
using Android.Content;
using Android.App;
using Android.Content.PM;
using Android.Text;
using Android.Widget;
//using JallaTra.Android.Resources.drawable;
using Android.Graphics;

namespace JallaTra.Android.Classes.Fragments.ProjectedOwnership
{
    public class ProjectedOwnershipListFragment : BaseModelListFragment<ILegacyProjection, ProjectedOwnershipCellHolder, ProjectedOwnershipListAdapter>
    {
        /// <summary>
        /// Bundle key that OnCreate reads to pick the sport.
        /// </summary>
        public const string P_OWN_SPORT_KEY = "P_OWN_SPORT_KEY";

        /// <summary>
        /// Cleaned projections from the last load. This is null until the first load finishes, and
        /// setupTable returns without changes while it is null.
        /// </summary>
        public List<ILegacyProjection> myOptimalList;
        /// <summary>
        /// Position code matched as a substring by setupTable; when null, every projection is
        /// shown.
        /// </summary>
        public string current_position;
        private long mSportId;
        /// <summary>
        /// Assigned in OnViewCreated; setupPositionFilters adds buttons to it, so the view must
        /// exist before a load completes.
        /// </summary>
        private LinearLayout positionLayout { get; set; }
        /// <summary>
        /// Buttons currently inside positionLayout, kept so a rebuild can remove them and a tap can
        /// recolour all of them.
        /// </summary>
        private List<Button> positionButtons = new List<Button>();

        /// <summary>
        /// Android recreates fragments through the parameterless constructor, so this one defaults
        /// to the preferred sport.
        /// </summary>
        public ProjectedOwnershipListFragment() : this(DataManager.Manager.PreferredSport.Id)
        {
        }

        public ProjectedOwnershipListFragment(long sportId)
        {
            mSportId = sportId;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Arguments override the constructor value. With no Bundle the preferred sport is
            // used, but a Bundle that lacks the key makes GetLong return 0.
            mSportId = Arguments?.GetLong(P_OWN_SPORT_KEY) ?? DataManager.Manager.PreferredSport.Id;
        }

        public override global::Android.Views.View OnCreateView(global::Android.Views.LayoutInflater inflater, global::Android.Views.ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // Inflate the layout for this fragment
            return inflater.Inflate(Resource.Layout.fragment_projected_ownership, container, false);
        }

        public override void OnViewCreated(global::Android.Views.View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            positionLayout = (LinearLayout)view.FindViewById(Resource.Id.position_linearlayout);
        }

        #region private funcitons
        private void setupPositionFilters()
        {

            // Removes the buttons from the previous load so that repeated loads do not stack
            // duplicates in the layout.
            foreach (var posButton in positionButtons)
            {
                positionLayout.RemoveView(posButton);
            }
            positionButtons.Clear();

            var positions = new List<string>();
            // Sport ids 1, 2, 3, 4 and 6 each map to a fixed set of position codes; any other id
            // leaves the list empty.
            if (mSportId == 1)
            {
                positions = new List<string> { "QB", "RB", "WR", "TE", "K", "D" };
            }
            else if (mSportId == 2)
            {
                positions = new List<string> { "P", "C", "1B", "2B", "3B", "SS", "OF" };
            }
            else if (mSportId == 3)
            {
                positions = new List<string> { "PG", "SG", "SF", "PF", "C" };
            }
            else if (mSportId == 4)
            {
                positions = new List<string> { "G", "W", "D", "C" };
            }
            else if (mSportId == 6)
            {
                positions = new List<string> { "G" };
            }

            // Each button gets an equal share of the screen width, truncated. For example, 1080 px
            // with 6 positions gives 180 px each.
            int x = (int)(((float)base.Resources.DisplayMetrics.WidthPixels) / positions.Count);

            float scale = global::Android.App.Application.Context.Resources.DisplayMetrics.Density;
            // Converts 50 dp to pixels with rounding. At density 2.75, 50 × 2.75 + 0.5 = 138.0,
            // which gives 138 px.
            int pixel = (int)(50 * scale + 0.5f);

            #region set up buttons for sport positions 
            for (int i = 0; i < positions.Count; i++)
            {

                Button posButton = new Button(global::Android.App.Application.Context);
                posButton.SetText(positions[i]);
                posButton.SetTextColor(Color.LightGray);
                posButton.SetBackgroundColor(Color.White);

                LinearLayout.LayoutParams posButtonLayoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);
                posButtonLayoutParams.Width = (int)x;
                posButtonLayoutParams.Height = pixel;
                posButton.LayoutParameters = posButtonLayoutParams;
                positionLayout.AddView(posButton, posButtonLayoutParams);

                positionButtons.Add(posButton);

                posButton.RequestLayout();
                // On a tap, every button is greyed, the tapped one is highlighted, and its text
                // becomes the filter before the table is rebuilt.
                posButton.Click += delegate (object sender, EventArgs e)
                {
                    Button posButt = (Button)sender;
                    current_position = posButt.Text;
                    foreach (var button in positionButtons)
                    {
                        button.SetTextColor(Color.LightGray);
                    }
                    posButt.SetTextColor(ColorHelper.GetColor(global::Android.App.Application.Context, Resource.Color.secondaryDark));
                    Activity?.RunOnUiThread(() =>
                    {
                        setupTable();
                    });
                };
            }
            // The first position starts selected, so the first table shown is already filtered to
            // it.
            current_position = positions[0];
            #endregion
            positionButtons[0].SetTextColor(ColorHelper.GetColor(global::Android.App.Application.Context, Resource.Color.secondaryDark));
            Activity.RunOnUiThread(() =>
            {
                setupTable();
                positionLayout.RequestLayout();
            });

        }

        public void updatePageWithSportSite(long sport, long site)
        {
            this.UpdateData();
        }

        private void getProjectedOwnership()
        {
            List<ILegacyProjection> projList = new List<ILegacyProjection>();
            // This waits synchronously on the load. UpdateData already runs this method on a pool
            // thread, so the UI thread is not the one blocked.
            projList = Task.Run(() => 
            {
                return DataManager.Manager.GetAllProjectionsForSport(DataManager.Manager.GetSport(mSportId));
            }).Result;

            // cleanOptimal removes items from the list it receives, so it is handed a copy made by
            // ToList.
            myOptimalList = cleanOptimal(projList.ToList());

            // Button creation and adapter changes touch views, so they run on the UI thread.
            Activity.RunOnUiThread(() =>
            {
                setupPositionFilters();
                setupTable();
            });

        }

        private void setupTable()
        {
            List<ILegacyProjection> projList = new List<ILegacyProjection>();
            if (myOptimalList == null)
            {
                return;
            }
            if (current_position != null)
            {
                // Substring matching means a position string that contains several codes matches
                // each of them.
                projList = myOptimalList.Where(proj => proj.schedule.GetPositionString(DataManager.Manager.PreferredSite.Id).Contains(current_position)).ToList();
            }
            else
            {
                projList = myOptimalList.ToList();
            }

            // Sorts with the highest ownership for the preferred site first.
            projList = projList.OrderByDescending(o => o.getOwnership(DataManager.Manager.PreferredSite.Id)).ToList();

            ListAdapter.ModelObjects.Clear();
            ListAdapter.ModelObjects = projList.ToList();
        }

        /// <summary>
        /// Drops null projections and those whose salary for the preferred site is missing or 0,
        /// and fills the derived fields of the rest. Removal waits until after the loop because
        /// changing a List during foreach throws InvalidOperationException.
        /// </summary>
        private List<ILegacyProjection> cleanOptimal(List<ILegacyProjection> list)
        {

            List<ILegacyProjection> nullProjections = new List<ILegacyProjection>();
            long siteId = DataManager.Manager.PreferredSite.Id;

            foreach (ILegacyProjection projection in list)
            {

                if (projection == null)
                {
                    // Each null is queued once, and each Remove(null) call deletes one null entry,
                    // so every null is removed.
                    nullProjections.Add(projection);

                }
                else if (projection.schedule.GetSalary(siteId) == null)
                {

                    nullProjections.Add(projection);

                }
                else if (projection.schedule.GetSalaryFloat(siteId) == 0)
                {
                    nullProjections.Add(projection);

                }
                else
                {

                    // Copies the preferred site's values into plain fields on each kept
                    // projection.
                    projection.ptsPerSalary = projection.getPtsPerSalary(siteId);
                    projection.projection = projection.getProjection(siteId);
                    projection.deviationFloat = projection.getDeviationFloat(siteId);

                }
            }

            foreach (ILegacyProjection projection in nullProjections)
            {
                list.Remove(projection);
            }
            return list;
        }
        #endregion
        public override int ContentViewResourceId
        {
            get
            {
                return Resource.Layout.fragment_projected_ownership;
            }
        }
        public override int CellResourceId
        {
            get
            {
                return Resource.Layout.fragment_projected_ownership_cell_view;
            }
        }

        /// <summary>
        /// Loads in the background, then asks the adapter to redraw on the UI thread. The activity
        /// is captured before the task starts, so the redraw is skipped if the fragment has no
        /// activity by then.
        /// </summary>
        public override Task UpdateData()
        {
            var activity = this.Activity;
            var context = this.Activity;
            var listAdapter = this.ListAdapter;
            var isRefreshing = Refresher != null ? Refresher.Refreshing : false;

            // ContinueWith runs whether getProjectedOwnership completed or threw, because the
            // task's state is not checked.
            return Task.Run(() => getProjectedOwnership())
                .ContinueWith(task => {
                    activity?.RunOnUiThread(() => 
                    {
                        ListAdapter.NotifyDataSetInvalidated();
                        ListAdapter.NotifyDataSetChanged();
                    });
                });
        }
        /// <summary>
        /// This resolver writes property names in camelCase.
        /// </summary>
        private static readonly JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings
        {
            ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver()
        };
    }
    
}
