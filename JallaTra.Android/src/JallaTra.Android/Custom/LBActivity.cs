/*
 * Full-screen portrait host for LBListFragment, set up from the extras of the Intent that started
 * it. ParseIntent must run before the fragment is built, because the fragment's constructor
 * captures site_id and useOptimal. When no extras are given, those fields keep their defaults of 2
 * and true. Back presses are swallowed, so the activity never closes through the back button.
 */
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.Fragment.App;
using JallaTra.Core.Models;
using System;
using System.Collections.Generic;

namespace JallaTra.Android
{
    [Activity(Label = "LBActivity")] 
    public class LBActivity : FragmentActivity 
    {
        LBListFragment lbview;
        public string lineupString = "";
        /// <summary>
        /// Filled from LHQManager only when the intent carries extras; otherwise it stays an empty
        /// list.
        /// </summary>
        public List<IProjection> optimalList = new List<IProjection>();
        public long site_id = 2;
        public bool useOptimal = true;
        

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
			RequestedOrientation = global::Android.Content.PM.ScreenOrientation.Portrait;
            SetContentView(Resource.Layout.fragment_Holder);

            ParseIntent(Intent);

			// The fragment is constructed with values that ParseIntent has already set.
			lbview = new LBListFragment (site_id, useOptimal);
			if (!lbview.IsAdded) {
				var transaction = SupportFragmentManager.BeginTransaction ();
				// Replace swaps out whatever fragment holderLayout holds and tags the new one
				// "listview". CommitAllowingStateLoss lets the commit go through even after the
				// activity state has been saved.
				transaction.Replace (Resource.Id.holderLayout, lbview, "listview");
				transaction.AddToBackStack (null);
				transaction.CommitAllowingStateLoss ();
			} else {
				var transaction = SupportFragmentManager.BeginTransaction ();
             
				transaction.Show (lbview);
            
				transaction.CommitAllowingStateLoss ();
			}


        }
        /// <summary>
        /// Leaves out base.OnBackPressed, so pressing back neither pops the fragment back stack nor
        /// finishes the activity.
        /// </summary>
        public override void OnBackPressed()
        {
        }

        //parse the intent, need to find the bundle.
       public void ParseIntent(Intent intent)
        {
            if (intent == null ) { return; }
            Bundle bundle = intent.Extras;
            if (bundle == null) { return; }
            // The list is taken by reference from LHQManager, not copied from the intent.
            optimalList = LHQManager.Manager.optimalList;
            
            if (bundle.ContainsKey (Constants.DataKeys.Intent.LineupBuilder.LBStringId))
            {
                lineupString = bundle.GetString(Constants.DataKeys.Intent.LineupBuilder.LBStringId);
            }
            if (bundle.ContainsKey(Constants.DataKeys.Intent.LineupBuilder.SiteId))
            {
                site_id = bundle.GetLong(Constants.DataKeys.Intent.LineupBuilder.SiteId);
            }
            if (bundle.ContainsKey(Constants.DataKeys.Intent.LineupBuilder.UseOptimal))
            {
                // UseOptimal arrives as a string and is compared after lowercasing. "True" or
                // "TRUE" give true, and any other text, such as "yes", gives false. A null string
                // here would throw.
                if(bundle.GetString(Constants.DataKeys.Intent.LineupBuilder.UseOptimal).ToLower().Equals("true"))
                {
                    useOptimal = true;
                }
                else
                {
                    useOptimal = false;
                }
            }
        }

    }
}
