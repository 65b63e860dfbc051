// Stand-in for Xamarin.GooglePlayServices (Android.Gms.*): services available; analytics hits recorded; location
// from the device (none unless it sets one).
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;

namespace Android.Gms.Common
{
    public sealed partial class ConnectionResult : Java.Lang.Object
    {
        public const int Success = 0, ServiceMissing = 1;
    }

    public partial class GoogleApiAvailability : Java.Lang.Object
    {
        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();
        public int IsGooglePlayServicesAvailable(Context context) => ConnectionResult.Success;
        /// <summary>
        /// Any code other than Success counts as resolvable here, while the library accepts only
        /// some error codes.
        /// </summary>
        public bool IsUserResolvableError(int errorCode) => errorCode != ConnectionResult.Success;
        /// <summary>
        /// Names only two cases: every nonzero code reads as SERVICE_MISSING, unlike the library's
        /// per-code names.
        /// </summary>
        public string GetErrorString(int errorCode) => errorCode == ConnectionResult.Success ? "SUCCESS" : "SERVICE_MISSING";
    }
}

namespace Android.Gms.Location
{
    public partial class FusedLocationProviderClient : Java.Lang.Object
    {
        /// <summary>The device's location (Location.SetDevice), or null as a phone without a fix.</summary>
        public Task<Android.Locations.Location> GetLastLocationAsync() => Task.FromResult(Android.Locations.Location.Device);
    }

    public sealed partial class LocationServices : Java.Lang.Object
    {
        public static FusedLocationProviderClient GetFusedLocationProviderClient(Activity activity) => new FusedLocationProviderClient();
    }
}

namespace Android.Gms.Analytics
{
    public sealed partial class GoogleAnalytics : Java.Lang.Object
    {
        public static GoogleAnalytics GetInstance(Context context) => new GoogleAnalytics();
        /// <summary>
        /// The configuration resource is ignored, so the tracker takes no settings from it.
        /// </summary>
        public Tracker NewTracker(int configResId) => new Tracker();
    }

    public partial class Tracker : Java.Lang.Object
    {
        /// <summary>Hits sent (a phone would upload them).</summary>
        public static readonly List<IDictionary<string, string>> Sent = new List<IDictionary<string, string>>();
        string screen;
        public void EnableAdvertisingIdCollection(bool enabled) { }
        public void SetScreenName(string name) => screen = name;
        public void Send(IDictionary<string, string> hit)
        {
            var h = new Dictionary<string, string>(hit);
            if (screen != null) h["&cd"] = screen;
            lock (Sent) Sent.Add(h);
        }
    }
}

namespace Android.Gms.Analytics.HitBuilders
{
    public partial class HitBuilder : Java.Lang.Object
    {
        protected readonly Dictionary<string, string> fields = new Dictionary<string, string>();
        public IDictionary<string, string> Build() => new Dictionary<string, string>(fields);
    }

    public partial class ScreenViewBuilder : HitBuilder
    {
        public ScreenViewBuilder() { fields["&t"] = "screenview"; }
    }

    public partial class EventBuilder : HitBuilder
    {
        public EventBuilder() { fields["&t"] = "event"; }
        public EventBuilder SetCategory(string category) { fields["&ec"] = category; return this; }
        public EventBuilder SetAction(string action) { fields["&ea"] = action; return this; }
        public EventBuilder SetLabel(string label) { fields["&el"] = label; return this; }
        public EventBuilder SetValue(long value) { fields["&ev"] = value.ToString(); return this; }
        public EventBuilder SetNonInteraction(bool nonInteraction) { fields["&ni"] = nonInteraction ? "1" : "0"; return this; }
    }
}

namespace Android.Gms.Tasks { internal partial class NamespacePlaceholder { } }
