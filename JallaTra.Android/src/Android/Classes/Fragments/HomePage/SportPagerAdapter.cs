/*
 * Supplies the home page tabs. Position 0 is an "all" page. Each later position n shows sport n−1,
 * with the lowercase hashtag passed to SingleSportHomeFragment and the uppercase hashtag as the
 * tab title.
 */
using System.Collections.Generic;
using AndroidX.Fragment.App;
using Java.Lang;
using JallaTra.Core.Models;


namespace JallaTra.Android.Classes.Fragments.HomePage
{
    public class SportPagerAdapter : FragmentPagerAdapter
    {

        List<ISport> mSports;

        public SportPagerAdapter(FragmentManager fm, List<ISport> sports) : base(fm) {
            mSports = sports;
        }

        /// <summary>
        /// One extra page for the "ALL" tab, so three sports give four pages.
        /// </summary>
        public override int Count => mSports.Count + 1;

        /// <summary>
        /// FragmentPagerAdapter calls this only when a page's fragment is first needed, not on
        /// every swipe.
        /// </summary>
        public override AndroidX.Fragment.App.Fragment GetItem(int position) {
            if (position == 0) {
                return SingleSportHomeFragment.NewInstance("all");
            }
            if (position > 2) {
				DataManager.Manager.PreferredSport = mSports[position - 2];
			}
			var fragment = SingleSportHomeFragment.NewInstance(mSports[position - 1].Hashtag.ToLower());
			return fragment;
        }
        /// <summary>
        /// For example, position 1 with hashtag "nfl" gives the title "NFL".
        /// </summary>
        public override ICharSequence GetPageTitleFormatted(int position) {
            if (position == 0) {
                return new Java.Lang.String("ALL");
            }
            return new Java.Lang.String(mSports[position - 1].Hashtag.ToUpper());
        }

        public override void SetPrimaryItem(global::Android.Views.ViewGroup container, int position, Java.Lang.Object @object) {
            base.SetPrimaryItem(container, position, @object);
        }
    }
}
