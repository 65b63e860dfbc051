/*
 * Pages through the expert filters one at a time and lists the projections in the selected filter.
 * The currentFilter index picks both the expert's name and title from LHQManager's expertFilters
 * and the projection list at the same position in the view model's filters value. The arrow views
 * step the index within bounds and rebuild the list, and the title color follows the index. While
 * resumed, the fragment observes the filters; each change rebuilds the list for the current index.
 * The shortcut opens the LHQ destination.
 */
using Android.Graphics;
using AndroidX.Lifecycle;
using AndroidX.Navigation;
using Android.OS;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Android.Provider;
using JallaTra.Android.Classes.Data;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using JallaTra.Core.Data;
using JallaTra.Core.Models;

namespace JallaTra.Android.Classes.Fragments.Premium
{
    public class PremiumExpertPlaysFragment : Fragment, IObserver, View.IOnClickListener
    {
        /// <summary>
        /// This one index reads both LHQManager's experts list and the view model's filters list,
        /// so those two lists must be in the same order.
        /// </summary>
        int currentFilter = 0;
        PremiumViewModel viewModel;
        TextView expertName;
        TextView filterTitle;
        TextView lhqxShortcut;
        ImageView leftArrow;
        ImageView rightArrow;
        RecyclerView recyclerView;
        NavController navController;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            viewModel = new ViewModelProvider(ParentFragment).Get(Java.Lang.Class.FromType(typeof(PremiumViewModel))) as PremiumViewModel;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.fragment_premium_xtop_lhq, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            expertName = view.FindViewById<TextView>(Resource.Id.expertName);
            filterTitle = view.FindViewById<TextView>(Resource.Id.filterTitle);
            leftArrow = view.FindViewById<ImageView>(Resource.Id.left_arrow);
            rightArrow = view.FindViewById<ImageView>(Resource.Id.right_arrow);
            recyclerView = view.FindViewById<RecyclerView>(Resource.Id.recyclerView);
            lhqxShortcut = view.FindViewById<TextView>(Resource.Id.lhqxShortcut);
        }

        public override void OnResume()
        {
            base.OnResume();
            navController = Navigation.FindNavController(Activity, Resource.Id.nav_host_fragment);
            // OnChanged ignores the value it is passed, and SetupFilters re-reads
            // viewModel.filters.Value instead.
            viewModel.filters.Observe(this, this);
            leftArrow.SetOnClickListener(this);
            rightArrow.SetOnClickListener(this);
            lhqxShortcut.SetOnClickListener(this);
            // Reapplied on resume so the title color matches the index the fragment kept while
            // paused.
            SetFilterColors();
        }

        public override void OnPause()
        {
            base.OnPause();
            viewModel.filters.RemoveObserver(this);
            leftArrow.SetOnClickListener(null);
            rightArrow.SetOnClickListener(null);
            lhqxShortcut.SetOnClickListener(null);
        }

        public void OnChanged(Java.Lang.Object p0)
        {
            SetupFilters();
        }

        void SetupFilters()
        {
            // If Manager, expertFilters or experts is null, expert is null and both text views are
            // cleared.
            Expert expert = LHQManager.Manager?.expertFilters?.experts?[currentFilter];
            expertName.Text = expert?.expert;
            filterTitle.Text = expert?.title;

            PremiumObjectWrappers.Filters filters = viewModel?.filters.Value as PremiumObjectWrappers.Filters;
            // An empty list returns early and keeps the previous adapter. A null Filters object is
            // not treated as empty, because null < 1 is false. It falls through and hands the
            // adapter a null list, which shows zero rows.
            if(filters?.filters.Count < 1)
            {
                return;
            }

            // A fresh adapter is built for each change or page turn rather than updating the old
            // one.
            PremiumExpertPlaysAdapter adapter = new PremiumExpertPlaysAdapter(Activity, filters?.filters[currentFilter]);
            recyclerView.SetAdapter(adapter);
            recyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
        }

        void SetFilterColors()
        {
            // Indexes 0 to 3 each have their own title color, and any higher index shares the
            // default color.
            switch (currentFilter)
            {
                case 0:
                    filterTitle.SetTextColor(Color.ParseColor("#DF0039"));
                    break;
                case 1:
                    filterTitle.SetTextColor(Color.ParseColor("#2696DF"));
                    break;
                case 2:
                    filterTitle.SetTextColor(Color.ParseColor("#cd58e0"));
                    break;
                case 3:
                    filterTitle.SetTextColor(Color.ParseColor("#f98c13"));
                    break;
                default:
                    filterTitle.SetTextColor(Color.ParseColor("#70c06e"));
                    break;
            }
        }

        public void OnClick(View v)
        {
            // Clicks are routed by the view's Tag string, so the arrows and shortcut must carry
            // the tags "left", "right" and "lhqx_shortcut" in the layout. A click with any other
            // tag only reapplies the color.
            switch (v?.Tag?.ToString())
            {
                case "left":
                    if (currentFilter > 0)
                    {
                        currentFilter--;
                        SetupFilters();
                    }
                    break;
                case "right":
                    // The upper bound is Count - 1; with 5 experts the index stops at 4. If any
                    // part of the chain is null, comparing with null is false and the right arrow
                    // does nothing.
                    if (currentFilter < LHQManager.Manager?.expertFilters?.experts?.Count - 1)
                    {
                        currentFilter++;
                        SetupFilters();
                    }
                    break;
                case "lhqx_shortcut":
                    // The pop target is the current destination with inclusive set to false, so
                    // that entry itself stays on the stack. The saveState flag is set to true.
                    // destination_lhq is then navigated to with these options.
                    NavOptions.Builder navOptions = new NavOptions.Builder().SetLaunchSingleTop(false).SetRestoreState(false);
                    if (navController.CurrentDestination != null)
                    {
                        navOptions.SetPopUpTo(navController.CurrentDestination.Id, false, true);
                    }
                    navController.Navigate(Resource.Id.destination_lhq, null, navOptions.Build());
                    break;
            }
            // Runs after every click, so the title color always matches currentFilter even when
            // the index did not change.
            SetFilterColors();
        }
    }
}
