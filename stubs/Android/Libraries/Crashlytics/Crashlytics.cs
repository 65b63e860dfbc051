// Stand-in for Crashlytics (Xamarin binding): reports are kept in memory (a phone would upload them).
using System.Collections.Generic;
using System.Diagnostics;

namespace Crashlytics
{
    public static partial class Crashlytics
    {
        public static string UserIdentifier { get; private set; }
        public static readonly List<string> Reports = new List<string>();

        static void Add(string s) { lock (Reports) Reports.Add(s); Trace.WriteLine("Crashlytics: " + s); }

        public static void Log(int priority, string tag, string msg) => Add($"{priority}/{tag}: {msg}");
        public static void LogException(Java.Lang.Throwable throwable) => Add(throwable?.ToString());
        public static void SetUserIdentifier(string identifier) => UserIdentifier = identifier;
    }
}
