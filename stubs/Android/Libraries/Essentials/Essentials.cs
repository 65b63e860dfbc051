// Stand-in for Xamarin.Essentials (all but Preferences/FileSystem): the app's version.
namespace Xamarin.Essentials
{
    public static partial class AppInfo
    {
        public static string VersionString => Android.Content.PM.PackageManager.AppVersion;
    }
}
