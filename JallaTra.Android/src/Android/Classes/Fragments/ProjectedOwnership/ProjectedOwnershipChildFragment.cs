/*
 * Shows the projected-ownership list for one position on the preferred site. NewInstance stores
 * the position code in a field and in the Arguments bundle. OnViewCreated selects matching
 * projections from LHQManager.Manager.optimalList, orders them by ownership, filters them through
 * CleanOptimal, and passes the result to a ProjectedOwnershipRecyclerAdapter shown as a vertical
 * list with dividers. Every site-dependent value is read from
 * DataManager.Manager.PreferredSite.Id, so a preferred site must be set before the view is
 * created.
 */
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using JallaTra.Android.Classes.Fragments.Premium;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using JallaTra.Core.Networking;

namespace JallaTra.Android.Classes.Fragments.ProjectedOwnership;

public class ProjectedOwnershipChildFragment : Fragment
{
    /// <summary>
    /// Position code for this tab, such as "QB".
    /// </summary>
    private string position;
    private RecyclerView recyclerView;
    private ProjectedOwnershipRecyclerAdapter adapter;
    private PremiumViewModel viewModel;

    /// <summary>
    /// The code also goes into Arguments because the system recreates fragments through their
    /// default constructor, and after that this field starts out null.
    /// </summary>
    public static ProjectedOwnershipChildFragment NewInstance(string position)
    {
        var args = new Bundle();
        args.PutString("position", position);
        return new ProjectedOwnershipChildFragment
        {
            position = position,
            Arguments = args
        };
    }

    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
        return inflater.Inflate(Resource.Layout.fragment_child_projected_ownership, container, false);
    }

    public override void OnViewCreated(View view, Bundle savedInstanceState)
    {
        base.OnViewCreated(view, savedInstanceState);

        // The bundle value takes precedence, and the field is used only when the bundle has no
        // value.
        position = Arguments?.GetString("position") ?? position;
        recyclerView = view.FindViewById<RecyclerView>(Resource.Id.recycler_view);

        // Contains is a substring test, so any schedule whose position string for the site
        // contains this code anywhere is kept. The result is sorted with the highest ownership
        // first.
        List<IProjection> unCleanedOptimalList =
            LHQManager.Manager.optimalList
                .Where(proj => proj.schedule.GetPositionString(DataManager.Manager.PreferredSite.Id).Contains(position))
                .ToList()
                .OrderByDescending(arg => arg.getOwnership(DataManager.Manager.PreferredSite.Id))
                .ToList();


        List<IProjection> optimalList = CleanOptimal(unCleanedOptimalList);

        adapter = new ProjectedOwnershipRecyclerAdapter(Activity);

        recyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
        recyclerView.AddItemDecoration(new DividerItemDecoration(Activity, DividerItemDecoration.Vertical));
        recyclerView.SetAdapter(adapter);

        adapter.SetData(optimalList);
    }

    /// <summary>
    /// Drops null entries and entries whose salary for the preferred site is null or zero. For each
    /// kept entry it caches points per salary, projection and deviation. The list passed in is
    /// changed in place and then returned.
    /// </summary>
    private List<IProjection> CleanOptimal(List<IProjection> list)
    {
        List<IProjection> projectionsToRemove = new List<IProjection>();

        long preferredSiteId = DataManager.Manager.PreferredSite.Id;

        foreach (var projection in list)
        {
            // Check if the projection is null
            if (projection == null)
            {
                projectionsToRemove.Add(projection);
            }
            else
            {
                if (projection.schedule.GetSalary(preferredSiteId) == null)
                {
                    projectionsToRemove.Add(projection);
                    continue;
                }

                if (projection.schedule.GetSalaryFloat(preferredSiteId) == 0)
                {
                    projectionsToRemove.Add(projection);
                    continue;
                }


                projection.ptsPerSalary = projection.getPtsPerSalary(preferredSiteId, null);
                projection.projection = projection.getProjection(preferredSiteId);
                projection.deviationFloat = projection.getDeviationFloat(preferredSiteId);
            }
        }


        // Removal happens after the loop because changing a List while a foreach walks it throws.
        foreach (var projection in projectionsToRemove)
        {
            list.Remove(projection);
        }

        return list;
    }
}
