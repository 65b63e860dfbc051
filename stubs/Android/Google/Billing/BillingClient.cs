// Stand-in for Google Play Billing (Xamarin.Android.Google.BillingClient, Android.BillingClient.Api): the store
// answers unpaid. No purchases; a purchase flow ends as cancelled by the user. Only a test's own call
// (BillingClient.SetPurchaseForTest) may put a purchase on the account.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.StandIn;

namespace Android.BillingClient.Api
{
    public enum BillingResponseCode { ServiceDisconnected = -1, Ok = 0, UserCancelled = 1, ServiceUnavailable = 2, BillingUnavailable = 3, ItemUnavailable = 4, DeveloperError = 5, Error = 6, ItemAlreadyOwned = 7, ItemNotOwned = 8 }
    public enum PurchaseState { UnspecifiedState = 0, Purchased = 1, Pending = 2 }

    public sealed partial class BillingResult : Java.Lang.Object
    {
        internal BillingResult(BillingResponseCode code, string message = "") { ResponseCode = code; DebugMessage = message; }
        public BillingResponseCode ResponseCode { get; }
        public string DebugMessage { get; }
    }

    public partial interface IBillingClientStateListener { void OnBillingServiceDisconnected(); void OnBillingSetupFinished(BillingResult result); }
    public partial interface IPurchasesUpdatedListener { void OnPurchasesUpdated(BillingResult result, IList<Purchase> purchases); }

    public partial class Purchase : Java.Lang.Object
    {
        internal Purchase(string sku, string type) { Skus = new List<string> { sku }; Type = type; PurchaseToken = "test-" + sku; }
        internal string Type { get; }
        public IList<string> Skus { get; }
        public string PurchaseToken { get; }
        public PurchaseState PurchaseState => PurchaseState.Purchased;
        public bool IsAcknowledged { get; internal set; }
    }

    public partial class SkuDetails : Java.Lang.Object
    {
        internal SkuDetails(string sku, string type) { Sku = sku; Type = type; }
        public string Sku { get; }
        public string Type { get; }
    }

    public sealed partial class SkuDetailsParams : Java.Lang.Object
    {
        internal IList<string> skus = new List<string>();
        internal string type;
        public static Builder NewBuilder() => new Builder();
        public sealed partial class Builder : Java.Lang.Object
        {
            readonly SkuDetailsParams p = new SkuDetailsParams();
            public Builder SetSkusList(IList<string> skus) { p.skus = skus; return this; }
            public Builder SetType(string type) { p.type = type; return this; }
            public SkuDetailsParams Build() => p;
        }
    }

    public sealed partial class BillingFlowParams : Java.Lang.Object
    {
        internal SkuDetails sku;
        public static Builder NewBuilder() => new Builder();
        public sealed partial class Builder : Java.Lang.Object
        {
            readonly BillingFlowParams p = new BillingFlowParams();
            public Builder SetSkuDetails(SkuDetails sku) { p.sku = sku; return this; }
            public BillingFlowParams Build() => p;
        }
    }

    public partial class QuerySkuDetailsResult : Java.Lang.Object
    {
        internal QuerySkuDetailsResult(BillingResult r, IList<SkuDetails> d) { Result = r; SkuDetails = d; }
        public BillingResult Result { get; }
        public IList<SkuDetails> SkuDetails { get; }
    }

    public partial class QueryPurchasesResult : Java.Lang.Object
    {
        internal QueryPurchasesResult(BillingResult r, IList<Purchase> p) { Result = r; Purchases = p; }
        public BillingResult Result { get; }
        public IList<Purchase> Purchases { get; }
    }

    public partial class BillingClient : Java.Lang.Object
    {
        public static partial class SkuType { public const string Inapp = "inapp", Subs = "subs"; }

        static readonly List<Purchase> owned = new List<Purchase>();

        /// <summary>TESTS ONLY: puts a purchase of sku on the phone's store account (the store itself never does).</summary>
        public static void SetPurchaseForTest(string sku, string skuType = SkuType.Subs) { lock (owned) owned.Add(new Purchase(sku, skuType)); }
        /// <summary>TESTS ONLY: removes all purchases set by SetPurchaseForTest.</summary>
        public static void ClearPurchasesForTest() { lock (owned) owned.Clear(); }

        IPurchasesUpdatedListener listener;
        public bool IsReady { get; private set; }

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
            MainLooper.Post(() => { IsReady = true; l.OnBillingSetupFinished(new BillingResult(BillingResponseCode.Ok)); });
        }

        public void EndConnection() => IsReady = false;

        BillingResult Ready => new BillingResult(IsReady ? BillingResponseCode.Ok : BillingResponseCode.ServiceDisconnected);

        public Task<QuerySkuDetailsResult> QuerySkuDetailsAsync(SkuDetailsParams p) =>
            Task.FromResult(new QuerySkuDetailsResult(Ready, IsReady ? p.skus.Select(s => new SkuDetails(s, p.type)).ToList() : null));

        public Task<QueryPurchasesResult> QueryPurchasesAsync(string skuType)
        {
            lock (owned) return Task.FromResult(new QueryPurchasesResult(Ready, IsReady ? owned.Where(o => o.Type == skuType).ToList() : new List<Purchase>()));
        }

        /// <summary>Opens the store's purchase sheet: it ends unpaid (user cancelled) unless a test set the purchase.</summary>
        public BillingResult LaunchBillingFlow(Activity activity, BillingFlowParams p)
        {
            if (!IsReady) return Ready;
            Purchase bought;
            lock (owned) bought = owned.FirstOrDefault(o => o.Skus.Contains(p.sku?.Sku));
            MainLooper.Post(() => listener?.OnPurchasesUpdated(
                bought == null ? new BillingResult(BillingResponseCode.UserCancelled, "unpaid") : new BillingResult(BillingResponseCode.Ok),
                bought == null ? null : new List<Purchase> { bought }));
            return new BillingResult(BillingResponseCode.Ok);
        }
    }
}
