/*
 * Supplies a ViewPager with one games-list page per sport. The constructor builds every page up
 * front, in the same order as the sports list, so one position indexes both lists. When the pager
 * asks for the page whose hashtag matches the requested start sport, the adapter records that
 * position and calls back into GameListParentFragment to jump there.
 */
using System.Collections.Generic;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using JallaTra.Android.Classes.Utils;
using JallaTra.Core.Models;

namespace JallaTra.Android
{
    public class GameListPagerAdapter : FragmentPagerAdapter
    {
        private List<ISport> mSports;
        private GameListParentFragment mParentFragment;
        public int mStartPosition { get; private set; }
        string mStartSport;

        List<Fragment> mFragments = new List<Fragment>();

        public GameListPagerAdapter(FragmentManager fm, Fragment fragment, List<ISport> sports, string startSport = null) : base(fm)
        {
            mStartSport = startSport;
            mSports = sports;
            // Any other fragment type yields null, so a matching start sport needs a
            // GameListParentFragment here.
            mParentFragment = fragment as GameListParentFragment;

            SetupFragments();
        }

        public override int Count
        {
            get { return mSports.Count; }
        }

        private void SetupFragments()
        {
            foreach (var sport in mSports)
            {
                var fragment = new GamesListFragment()
                {
                    Sport = Utilities.getSportID(sport.Hashtag)
                };
                mFragments.Add(fragment);
            }
        }

        public override Fragment GetItem(int position)
        {
            // The comparison ignores case, and nothing happens when no start sport was given.
            if (!string.IsNullOrEmpty(mStartSport) 
                && mStartSport.ToLower().Equals(mSports[position].Hashtag.ToLower()))
            {

                mStartPosition = position;
                mParentFragment.SetCurrentItem();
            }

            return mFragments[position];
        }

        public override Java.Lang.ICharSequence GetPageTitleFormatted(int position)
        {
            var sportName = mSports[position].Hashtag.ToUpper();
            return new Java.Lang.String(sportName);
        }
    }
}
