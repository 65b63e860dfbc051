/*
 * Hosts the projected-ownership screen: a header naming the sport and site, over a ViewPager of
 * position tabs fed by ProjectedOwnershipPagerAdapter. Pages are created through
 * ChildFragmentManager, so the position fragments belong to this fragment. The activity's bottom
 * navigation bar is hidden while this fragment is resumed and shown again when it pauses.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using Google.Android.Material.BottomNavigation;
using Google.Android.Material.Tabs;
using JallaTra.Android.Classes.Fragments.Premium;
using JallaTra.Android.Classes.Utils;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using JallaTra.Core.Networking;
using Activity = Android.App.Activity;

namespace JallaTra.Android.Classes.Fragments.ProjectedOwnership;

public class ProjectedOwnershipParentFragment : Fragment
{
    private TabLayout tabLayout;
    private ViewPager viewPager;
    private ProjectedOwnershipPagerAdapter pagerAdapter;
    private TextView pownHeader;
    private TextView playerLabel;
    private TextView pownLabel;
    private BottomNavigationView bottomNavigationView;

    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
        return inflater.Inflate(Resource.Layout.fragment_parent_projected_ownership, container, false);
    }

    public override void OnViewCreated(View view, Bundle savedInstanceState)
    {
        base.OnViewCreated(view, savedInstanceState);
        // The bar is looked up on the host activity because it lies outside this fragment's
        // layout. OnResume and OnPause skip it if it was not found.
        bottomNavigationView = Activity.FindViewById<BottomNavigationView>(Resource.Id.bottom_navigation);
        viewPager = view.FindViewById<ViewPager>(Resource.Id.view_pager);
        tabLayout = view.FindViewById<TabLayout>(Resource.Id.tab_layout);
        pownHeader = view.FindViewById<TextView>(Resource.Id.pown_header);
        playerLabel = view.FindViewById<TextView>(Resource.Id.player_label);
        pownLabel = view.FindViewById<TextView>(Resource.Id.pown_label);

        pownHeader.Text = DataManager.Manager.PreferredSport.Hashtag.ToUpper() + " - " +
                          DataManager.Manager.PreferredSite.Name + " Projected Ownership";

        // The sport, and with it the tab set, is read only here, so a change of sport shows only
        // when the view is created again.
        pagerAdapter = new ProjectedOwnershipPagerAdapter(ChildFragmentManager);
        viewPager.Adapter = pagerAdapter;

        // SetupWithViewPager creates one tab per page and takes each label from
        // GetPageTitleFormatted, so the tabs exist only after this call.
        tabLayout.SetupWithViewPager(viewPager);

        // The tab views sit inside TabLayout's first child. Each gets a 2 dp margin on every side,
        // converted to pixels for the screen density, and RequestLayout applies the new
        // parameters.
        for (int i = 0; i < tabLayout.TabCount; i++)
        {
            View tab = ((ViewGroup)tabLayout.GetChildAt(0))?.GetChildAt(i);
            ViewGroup.MarginLayoutParams p = (ViewGroup.MarginLayoutParams)tab.LayoutParameters;
            int margin = (int)Utilities.ConvertDpToPx(Activity, 2);

            p?.SetMargins(margin, margin, margin, margin);
            tab.RequestLayout();
        }
    }

    public override void OnResume()
    {
        base.OnResume();
        if (bottomNavigationView != null)
        {
            bottomNavigationView.Visibility = ViewStates.Gone;
        }
    }

    public override void OnPause()
    {
        base.OnPause();
        if (bottomNavigationView != null)
        {
            bottomNavigationView.Visibility = ViewStates.Visible;
        }
    }
}
