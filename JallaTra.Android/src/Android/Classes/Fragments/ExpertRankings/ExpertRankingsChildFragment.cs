/*
 * Shows one page of expert rankings inside the tabbed rankings screen. NewInstance records the tab
 * key and position in the arguments bundle, and OnCreate reads them back and gets the
 * PremiumViewModel shared through the parent fragment. OnViewCreated then asks that view model for
 * the rankings of this position and loads them into a vertical list with dividers.
 */
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;
using AndroidX.Lifecycle;
using AndroidX.RecyclerView.Widget;
using JallaTra.Android.Classes.Fragments.Premium;

namespace JallaTra.Android.Classes.Fragments.ExpertRankings
{
    public class ExpertRankingsChildFragment : Fragment
    {

        public string key;
        int pos;
        RecyclerView recyclerView;
        ExpertRankingsAdapter adapter;
        PremiumViewModel viewModel;

        /// <summary>
        /// Key and position go into Arguments as well as the fields because the framework recreates
        /// fragments through the empty constructor and only restores the bundle.
        /// </summary>
        public static ExpertRankingsChildFragment NewInstance(string key, int pos)
        {
            ExpertRankingsChildFragment expertRankingsChildFragment = new ExpertRankingsChildFragment();
            expertRankingsChildFragment.key = key;
            expertRankingsChildFragment.pos = pos;
            Bundle args = new Bundle();
            args.PutString("key", key);
            args.PutInt("pos", pos);
            expertRankingsChildFragment.Arguments = args;
            return expertRankingsChildFragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (Arguments != null)
            {
                key = Arguments.GetString("key");
                pos = Arguments.GetInt("pos");
            }

            // Scoping to ParentFragment makes every page hosted by the same parent share one
            // PremiumViewModel, and SetupRankings runs once for each page created.
            viewModel = new ViewModelProvider(ParentFragment).Get(Java.Lang.Class.FromType(typeof(PremiumViewModel))) as PremiumViewModel;
            viewModel.SetupRankings();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.fragment_expert_rankings_child, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            recyclerView = view.FindViewById<RecyclerView>(Resource.Id.recyclerView);

            // Rankings are chosen by tab position, not by key.
            var rankings = viewModel.GetExpertRankingsForPosition(pos);
            adapter = new ExpertRankingsAdapter(Activity);
            recyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            recyclerView.AddItemDecoration(new DividerItemDecoration(Activity, (int)DividerItemDecoration.Vertical));
            recyclerView.SetAdapter(adapter);
            adapter.SetData(rankings);
        }
    }
}
