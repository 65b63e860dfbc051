// Stand-in for Mono.Android (Android.Content.PM): the app's package info (version from the app assembly).
using System;
using System.Linq;
using System.Reflection;

namespace Android.Content.PM
{
    public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }
    public enum Permission { Denied = -1, Granted = 0 }
    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1 }
    [Flags] public enum PackageInfoFlags { Activities = 1 }

    public partial class ActivityInfo : Java.Lang.Object { }

    public partial class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; internal set; }
        public string VersionName { get; internal set; }
    }

    public partial class PackageManager : Java.Lang.Object
    {
        /// <summary>The app's assembly: the one holding JallaTra.Android.Resource, else the entry assembly.</summary>
        internal static Assembly AppAssembly => Android.StandIn.Host.AppAssembly ??
            AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetType("JallaTra.Android.Resource") != null) ?? Assembly.GetEntryAssembly();

        /// <summary>versionName: the app assembly's informational version (without a +commit suffix), else its version.</summary>
        internal static string AppVersion
        {
            get
            {
                var a = AppAssembly;
                var v = a?.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion;
                return v != null ? v.Split('+')[0] : a?.GetName().Version?.ToString(3);
            }
        }

        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) =>
            new PackageInfo { PackageName = packageName, VersionName = AppVersion };
    }
}
