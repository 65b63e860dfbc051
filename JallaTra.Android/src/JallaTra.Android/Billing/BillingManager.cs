/*
 * Wraps a Play BillingClient for subscriptions. The constructor connects at once, a successful
 * setup loads the user's owned subscriptions, and MakePurchase looks up one product and launches
 * its purchase flow. Successful purchase updates from Play replace the cached list in mPurchases.
 */
using System.Collections.Generic;
using Android.App;
using Android.BillingClient.Api;

namespace JallaTra.Android.Billing
{
	public class BillingManager : Java.Lang.Object, IPurchasesUpdatedListener, IBillingClientStateListener
	{
		private readonly Activity mActivity;
		private readonly BillingClient mBillingClient;
		private IList<Purchase> mPurchases = new List<Purchase>();

		public BillingManager(Activity activity)
		{
			mActivity = activity;
			mBillingClient = BillingClient.NewBuilder(activity).SetListener(this).EnablePendingPurchases().Build();
			mBillingClient.StartConnection(this);
		}

		/// <summary>
		/// On any non-Ok setup code the cached purchases stay as they were.
		/// </summary>
		public async void OnBillingSetupFinished(BillingResult result)
		{
			if (result.ResponseCode != BillingResponseCode.Ok)
				return;
			var owned = await mBillingClient.QueryPurchasesAsync(BillingClient.SkuType.Subs);
			mPurchases = owned.Purchases;
		}

		public void OnBillingServiceDisconnected()
		{
		}

		public async void MakePurchase(string sku)
		{
			var skuParams = SkuDetailsParams.NewBuilder().SetSkusList(new List<string> { sku }).SetType(BillingClient.SkuType.Subs).Build();
			var details = await mBillingClient.QuerySkuDetailsAsync(skuParams);
			// An unknown product returns no details, so no flow starts; otherwise the first detail
			// is used.
			if (details.SkuDetails == null || details.SkuDetails.Count == 0)
				return;
			mBillingClient.LaunchBillingFlow(mActivity, BillingFlowParams.NewBuilder().SetSkuDetails(details.SkuDetails[0]).Build());
		}

		public void OnPurchasesUpdated(BillingResult result, IList<Purchase> purchases)
		{
			// A failed or cancelled result, or a null list, keeps the previous purchases.
			if (result.ResponseCode == BillingResponseCode.Ok && purchases != null)
				mPurchases = purchases;
		}
	}
}
