/*
 * Pages through one PremiumChildFragment per sport, titled by the sport's upper-case hashtag.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using AndroidX.Fragment.App;
using Android.Views;
using Android.Widget;
using JallaTra.Core.Models;

namespace JallaTra.Android
{
    public class PremiumPagerAdapter : FragmentPagerAdapter
    {
        List<AndroidX.Fragment.App.Fragment> mFragments = new List<AndroidX.Fragment.App.Fragment>();

        List<ISport> mSports;

        public PremiumPagerAdapter(FragmentManager fm, List<ISport> sports) : base(fm)
        {
            this.mSports = sports;
            this.SetupFragments();
        }

        public override int Count
        {
            get
            {
                return this.mSports.Count;
            }
        }

        /// <summary>
        /// Fragments are created once, in sports order, so page position i maps to both mSports[i]
        /// and mFragments[i]; the two lists must stay the same length.
        /// </summary>
        void SetupFragments()
        {
            foreach (var sport in this.mSports)
            {
                this.mFragments.Add(PremiumChildFragment.NewInstance(sport.Id));
            }
        }

        /// <summary>
        /// Returns the stored instance rather than a new one each call.
        /// </summary>
        public override AndroidX.Fragment.App.Fragment GetItem(int position)
        {
            return this.mFragments[position];
        }

        public override Java.Lang.ICharSequence GetPageTitleFormatted(int position)
        {
            return new Java.Lang.String(this.mSports[position].Hashtag.ToUpper());
        }
    }
}
