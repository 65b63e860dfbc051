// Stand-in for Mono.Android (Android.Locations): the phone has no location unless the device sets one.
using System.Collections.Generic;
using Android.Content;

namespace Android.Locations
{
    public partial class Location : Java.Lang.Object
    {
        public Location(string provider) { Provider = provider; }
        public string Provider { get; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }

        /// <summary>The phone's position and the state (admin area) it lies in; null = no fix.</summary>
        public static Location Device { get; private set; }
        internal static string DeviceAdminArea;

        /// <summary>For the device: puts the phone at (lat, lon) in the given state; null clears the location.</summary>
        public static void SetDevice(double? latitude, double longitude = 0, string adminArea = null)
        {
            Device = latitude == null ? null : new Location("fused") { Latitude = latitude.Value, Longitude = longitude };
            DeviceAdminArea = adminArea;
        }
    }

    public partial class Address : Java.Lang.Object
    {
        public Address(Java.Util.Locale locale) { }
        public string AdminArea { get; set; }
    }

    public sealed partial class Geocoder : Java.Lang.Object
    {
        public Geocoder(Context context, Java.Util.Locale locale) { }

        /// <summary>The address the device set for its location (the stand-in knows no other places).</summary>
        public IList<Address> GetFromLocation(double latitude, double longitude, int maxResults)
        {
            var list = new List<Address>();
            var d = Location.Device;
            if (d != null && System.Math.Abs(d.Latitude - latitude) < 0.01 && System.Math.Abs(d.Longitude - longitude) < 0.01 && maxResults > 0)
                list.Add(new Address(null) { AdminArea = Location.DeviceAdminArea });
            return list;
        }
    }
}
