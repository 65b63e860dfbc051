/*
 * Hosts a tabbed ViewPager of per-sport game lists and opens it on a chosen sport. Views are bound
 * in OnViewCreated. Every OnResume then builds a fresh GameListPagerAdapter from the current
 * sports list and hands it this fragment, so the adapter can call SetCurrentItem once it reaches
 * the start sport's page.
 */
using System.Linq;
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using Google.Android.Material.AppBar;
using Google.Android.Material.Tabs;

namespace JallaTra.Android
{
    public class GameListParentFragment : Fragment
    {
         ViewPager mViewPager;
         TabLayout mSportsTabs;
        string mSport;
        GameListPagerAdapter mPagerAdapter;

        /// <summary>
        /// Without an argument, the pager starts on the preferred sport's hashtag.
        /// </summary>
        public GameListParentFragment() : this(DataManager.Manager.PreferredSport.Hashtag)
        {
            
        }

        public GameListParentFragment(string sport)
        {
            mSport = sport;
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {

            return inflater.Inflate(Resource.Layout.fragment_game_list_parent, container, false);
        }


        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            mViewPager = view.FindViewById<ViewPager>(Resource.Id.viewpager);
            mSportsTabs = view.FindViewById<TabLayout>(Resource.Id.sports_tabs);
        }

        public override void OnResume()
        {
            base.OnResume();

            mPagerAdapter = new GameListPagerAdapter(ChildFragmentManager, this, DataManager.Manager.Sports.ToList(), mSport);
            mViewPager.Adapter = mPagerAdapter;
            // Keeps up to four pages on each side of the current one alive.
            mViewPager.OffscreenPageLimit = 4;
            mSportsTabs.SetupWithViewPager(mViewPager);

        }

        public void SetCurrentItem()
        {
            // Jumps without animation to the position the adapter recorded.
            mViewPager.SetCurrentItem(mPagerAdapter.mStartPosition, false);
        }
    }
}
