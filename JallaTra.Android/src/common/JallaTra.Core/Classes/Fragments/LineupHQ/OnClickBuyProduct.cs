/*
 * Handles a tap on the buy-now control. It logs an analytics event and navigates through the
 * action_lhX_to_lhPurchase action, passing the multi-builder choice in a Bundle under
 * IS_MULTI_KEY. Unlike the build handler, it writes nothing to settings or to static state.
 */
using System;
using Android.Content;
using Android.Views;
using Android.OS;
using JallaTra.Android.LHQ;
using Android.Net;
using JallaTra.Core.Models;
using AndroidX.Navigation;

namespace JallaTra.Android.Classes.Fragments.LineupHQ
{
    public class OnClickBuyProduct : Java.Lang.Object, View.IOnClickListener
    {
        private LHQXStartFragment lhqStartFragment;
        private Boolean isMulti;

        public OnClickBuyProduct(LHQXStartFragment lhqStartFragment, Boolean isMulti)
        {
            this.lhqStartFragment = lhqStartFragment;
            this.isMulti = isMulti;
        }
        #region IOnClickListener implementation

        public void OnClick(View v)
        {
            EventLogger.Logger.logEvent("lhqx_start_page_buy_now_clicked");

            Bundle bundle = new Bundle();
            bundle.PutBoolean("IS_MULTI_KEY", isMulti);

            // FindNavController walks up from the tapped view to its NavHost, so the view must sit
            // inside a navigation-hosted fragment.
            Navigation.FindNavController(v).Navigate(Resource.Id.action_lhX_to_lhPurchase, bundle);
        }

        #endregion

    }
}
