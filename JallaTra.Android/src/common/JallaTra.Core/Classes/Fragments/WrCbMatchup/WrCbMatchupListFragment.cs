/*
 * A list fragment for projection rows. UpdateData runs getWrCbMatchup on a pool thread. That
 * method loads all projections, passing null as the sport, drops entries without a usable salary
 * for the preferred site into myOptimalList, and calls setupTable on the UI thread. A continuation
 * then tells the adapter its data changed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.OS;
using JallaTra.Core.Models;
using Newtonsoft.Json;
using Square.Picasso;
using JallaTra.Core.Networking;
using Android.Content;
using Android.App;
using Android.Content.PM;

namespace JallaTra.Android.Classes.Fragments.WrCbMatchup
{
    public class WrCbMatchupListFragment : BaseModelListFragment<ILegacyProjection, WrCbMatchupCellHolder, WrCbMatchupListAdapter>
    {
        /// <summary>
        /// Cleaned projections from the last load. It stays null until getWrCbMatchup completes.
        /// </summary>
        public List<ILegacyProjection> myOptimalList;

        public WrCbMatchupListFragment()
        {
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override global::Android.Views.View OnCreateView(global::Android.Views.LayoutInflater inflater, global::Android.Views.ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // Inflate the layout for this fragment
            return inflater.Inflate(Resource.Layout.fragment_wr_cb_matchup, container, false);
        }

        public override void OnViewCreated(global::Android.Views.View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
        }

        public void updatePageWithSportSite(long sport, long site)
        {
            this.UpdateData();
        }

        private void getWrCbMatchup()
        {
            List<ILegacyProjection> projList = new List<ILegacyProjection>();
            // This waits synchronously on the load; UpdateData already runs this method off the UI
            // thread. The null argument is passed straight to GetAllProjectionsForSport as the
            // sport.
            projList = Task.Run(() => 
            {
                return DataManager.Manager.GetAllProjectionsForSport(null);
            }).Result;

            // cleanOptimal removes items in place, so it is given a copy made by ToList.
            myOptimalList = cleanOptimal(projList.ToList());

            // Adapter changes must happen on the UI thread.
            Activity.RunOnUiThread(() =>
            {
                setupTable();
            });

        }
        #region private functions

        /// <summary>
        /// Clears the adapter's items and assigns the new projList as its contents.
        /// </summary>
        private void setupTable()
        {
            List<ILegacyProjection> projList = new List<ILegacyProjection>();

            ListAdapter.ModelObjects.Clear();
            ListAdapter.ModelObjects = projList.ToList();
        }

        /// <summary>
        /// Drops null projections and those whose salary for the preferred site is missing or 0,
        /// and fills ptsPerSalary, projection and deviationFloat on the rest. Removal happens after
        /// the loop because changing a List during foreach throws.
        /// </summary>
        private List<ILegacyProjection> cleanOptimal(List<ILegacyProjection> list)
        {

            List<ILegacyProjection> nullProjections = new List<ILegacyProjection>();
            long siteId = DataManager.Manager.PreferredSite.Id;

            foreach (ILegacyProjection projection in list)
            {

                if (projection == null)
                {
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

                    projection.ptsPerSalary = projection.getPtsPerSalary(siteId);
                    projection.projection = projection.getProjection(siteId);
                    projection.deviationFloat = projection.getDeviationFloat(siteId);

                }
            }

            // Each queued entry is removed once. Duplicate references in the input are queued once
            // per occurrence, so every copy is removed.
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
                return Resource.Layout.fragment_wr_cb_matchup;
            }
        }
        public override int CellResourceId
        {
            get
            {
                return Resource.Layout.wr_cb_matchup_cell_view;
            }
        }

        /// <summary>
        /// Loads in the background, then invalidates and refreshes the adapter on the UI thread,
        /// using the activity captured before the task began.
        /// </summary>
        public override Task UpdateData()
        {
            var activity = this.Activity;
            var context = this.Activity;
            var listAdapter = this.ListAdapter;
            var isRefreshing = Refresher != null ? Refresher.Refreshing : false;

            // ContinueWith runs whether the load finished or threw, because the task's state is
            // not checked.
            return Task.Run(() => getWrCbMatchup())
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
