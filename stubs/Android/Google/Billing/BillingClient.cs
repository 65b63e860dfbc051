// Stand-in for Google Play Billing (Xamarin.Android.Google.BillingClient, Android.BillingClient.Api): the store
// answers unpaid. No purchases; a purchase flow ends as cancelled by the user.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.StandIn;

namespace Android.BillingClient.Api
{
    public enum BillingResponseCode { ServiceDisconnected = -1, Ok = 0, UserCancelled = 1 }

    public sealed partial class BillingResult : Java.Lang.Object
    {
        internal BillingResult(BillingResponseCode code) { ResponseCode = code; }
        public BillingResponseCode ResponseCode { get; }
    }

    public partial interface IBillingClientStateListener { void OnBillingServiceDisconnected(); void OnBillingSetupFinished(BillingResult result); }
    public partial interface IPurchasesUpdatedListener { void OnPurchasesUpdated(BillingResult result, IList<Purchase> purchases); }

    public partial class Purchase : Java.Lang.Object { }

    public partial class SkuDetails : Java.Lang.Object { }

    public sealed partial class SkuDetailsParams : Java.Lang.Object
    {
        internal IList<string> skus = new List<string>();
        public static Builder NewBuilder() => new Builder();
        public sealed partial class Builder : Java.Lang.Object
        {
            readonly SkuDetailsParams p = new SkuDetailsParams();
            public Builder SetSkusList(IList<string> skus) { p.skus = skus; return this; }
            public Builder SetType(string type) => this;
            public SkuDetailsParams Build() => p;
        }
    }

    public sealed partial class BillingFlowParams : Java.Lang.Object
    {
        public static Builder NewBuilder() => new Builder();
        public sealed partial class Builder : Java.Lang.Object
        {
            public Builder SetSkuDetails(SkuDetails sku) => this;
            public BillingFlowParams Build() => new BillingFlowParams();
        }
    }

    public partial class QuerySkuDetailsResult : Java.Lang.Object
    {
        internal QuerySkuDetailsResult(IList<SkuDetails> d) { SkuDetails = d; }
        public IList<SkuDetails> SkuDetails { get; }
    }

    public partial class QueryPurchasesResult : Java.Lang.Object
    {
        internal QueryPurchasesResult(IList<Purchase> p) { Purchases = p; }
        public IList<Purchase> Purchases { get; }
    }

    public partial class BillingClient : Java.Lang.Object
    {
        public static partial class SkuType { public const string Subs = "subs"; }

        IPurchasesUpdatedListener listener;
        bool ready;

        public static Builder NewBuilder(Context context) => new Builder();

        public partial class Builder : Java.Lang.Object
        {
            readonly BillingClient c = new BillingClient();
            public Builder SetListener(IPurchasesUpdatedListener l) { c.listener = l; return this; }
            public Builder EnablePendingPurchases() => this;
            public BillingClient Build() => c;
        }

        public void StartConnection(IBillingClientStateListener l)
        {
            // Always reports Ok on the main looper, with no failure or disconnect path, unlike the
            // real client, which reports the store's actual setup result.
            MainLooper.Post(() => { ready = true; l.OnBillingSetupFinished(new BillingResult(BillingResponseCode.Ok)); });
        }

        public Task<QuerySkuDetailsResult> QuerySkuDetailsAsync(SkuDetailsParams p) =>
            Task.FromResult(new QuerySkuDetailsResult(ready ? p.skus.Select(s => new SkuDetails()).ToList() : null));

        public Task<QueryPurchasesResult> QueryPurchasesAsync(string skuType) => Task.FromResult(new QueryPurchasesResult(new List<Purchase>()));

        /// <summary>Opens the store's purchase sheet: it ends unpaid (user cancelled).</summary>
        public BillingResult LaunchBillingFlow(Activity activity, BillingFlowParams p)
        {
            if (!ready) return new BillingResult(BillingResponseCode.ServiceDisconnected);
            MainLooper.Post(() => listener?.OnPurchasesUpdated(new BillingResult(BillingResponseCode.UserCancelled), null));
            return new BillingResult(BillingResponseCode.Ok);
        }
    }
}
