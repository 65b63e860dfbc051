// Stand-in for Mono.Android (Android.Net): the phone is always on Wi-Fi with internet; Uri.
using System;

namespace Android.Net
{
    public enum TransportType { Cellular = 0, Wifi = 1 }

    public partial class Network : Java.Lang.Object { }

    public partial class NetworkInfo : Java.Lang.Object
    {
        public bool IsConnected => true;
    }

    public sealed partial class NetworkCapabilities : Java.Lang.Object
    {
        public bool HasTransport(TransportType transportType) => transportType == TransportType.Wifi;
    }

    public partial class ConnectivityManager : Java.Lang.Object
    {
        public Network ActiveNetwork { get; } = new Network();
        /// <summary>
        /// ActiveNetworkInfo is never null here, while Android gives null when no network is
        /// connected.
        /// </summary>
        public NetworkInfo ActiveNetworkInfo { get; } = new NetworkInfo();
        public NetworkCapabilities GetNetworkCapabilities(Network network) => network == null ? null : new NetworkCapabilities();
    }

    public abstract partial class Uri : Java.Lang.Object
    {
        public static Uri Parse(string uriString) => uriString == null ? throw new ArgumentNullException(nameof(uriString)) : new StringUri(uriString);

        public override bool Equals(object o) => o is Uri u && u.ToString() == ToString();
        public override int GetHashCode() => ToString().GetHashCode();

        sealed class StringUri : Uri
        {
            readonly string s;
            public StringUri(string s) { this.s = s; }
            public override string ToString() => s;
        }
    }
}
