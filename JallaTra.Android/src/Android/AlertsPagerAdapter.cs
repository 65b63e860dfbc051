/*
 * Supplies an ALL alerts tab followed by one tab per sport, so Count is the sport count plus one
 * and positions 1 through n map to mSports[position - 1]. Building a sport page also sets that
 * sport as DataManager's PreferredSport. A hashtag of "Nba" yields the fragment argument "nba" and
 * the title "NBA".
 */
using System;
using System.Collections.Generic;

using Android.Runtime;

using AndroidX.Fragment.App;

using Java.Lang;

using JallaTra.Core.Models;
using JallaTra.Core.Data;
using JallaTra.Core.Networking;

namespace JallaTra.Android {
	public class AlertsPagerAdapter : FragmentPagerAdapter {

		private List<ISport> mSports;

		public AlertsPagerAdapter (FragmentManager fm, List<ISport> sports) : base (fm) {
			mSports = sports;
		}

		public override int Count {
			get {
				return mSports.Count + 1;
			}
		}

		public override Fragment GetItem (int position) {
			if (position == 0) {
                return AlertsFragment.NewInstance("all");
            }

			DataManager.Manager.PreferredSport = mSports[position - 1];
            return AlertsFragment.NewInstance(mSports[position - 1].Hashtag.ToLower());
		}

		public override ICharSequence GetPageTitleFormatted (int position) {
			if (position == 0) {
				return new Java.Lang.String ("ALL");
			}

			return new Java.Lang.String (mSports[position - 1].Hashtag.ToUpper ());
		}
	}
}
