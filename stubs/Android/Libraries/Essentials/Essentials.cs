// Stand-in for Xamarin.Essentials (all but Preferences/FileSystem): always online, the app's version, and
// uris/e-mails handed to the system as intents (another app would open them; the device lists them).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.StandIn;

namespace Xamarin.Essentials
{
    public enum NetworkAccess { Unknown = 0, None = 1, Local = 2, ConstrainedInternet = 3, Internet = 4 }
    public enum BrowserLaunchMode { SystemPreferred = 0, External = 1 }

    public static partial class Connectivity
    {
        public static NetworkAccess NetworkAccess => NetworkAccess.Internet;
    }

    public static partial class AppInfo
    {
        public static string PackageName => Host.PackageName;
        public static string VersionString => Android.Content.PM.PackageManager.AppVersion;
        public static string BuildString => Android.Content.PM.PackageManager.AppAssembly?.GetName().Version?.Revision.ToString();
    }

    static class Opener
    {
        internal static void View(string uri)
        {
            var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(uri));
            intent.AddFlags(ActivityFlags.NewTask);
            Host.App.StartActivity(intent);
        }
    }

    public static partial class Launcher
    {
        public static Task OpenAsync(string uri) { Opener.View(uri); return Task.CompletedTask; }
        public static Task OpenAsync(Uri uri) => OpenAsync(uri.ToString());
    }

    public static partial class Browser
    {
        public static Task<bool> OpenAsync(string uri, BrowserLaunchMode mode = BrowserLaunchMode.SystemPreferred) { Opener.View(uri); return Task.FromResult(true); }
    }

    public partial class EmailMessage
    {
        public EmailMessage() { }
        public EmailMessage(string subject, string body, params string[] to) { Subject = subject; Body = body; To = to?.ToList(); }
        public string Subject { get; set; }
        public string Body { get; set; }
        public List<string> To { get; set; }
    }

    public static partial class Email
    {
        /// <summary>Hands the mail to the system's mail app (a send intent the device lists).</summary>
        public static Task ComposeAsync(EmailMessage message)
        {
            var intent = new Intent(Intent.ActionSend).SetType("message/rfc822");
            intent.PutExtra(Intent.ExtraEmail, (message.To ?? new List<string>()).ToArray());
            intent.PutExtra(Intent.ExtraSubject, message.Subject);
            intent.PutExtra(Intent.ExtraText, message.Body);
            intent.AddFlags(ActivityFlags.NewTask);
            Host.App.StartActivity(intent);
            return Task.CompletedTask;
        }
    }
}
