// Stand-in for Mono.Android (Android.Util): logcat (to System.Diagnostics.Trace), display metrics of the stand-in phone.
using System.Diagnostics;

namespace Android.Util
{
    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2, Pt = 3, In = 4, Mm = 5 }
    public enum LogPriority { Verbose = 2, Debug = 3, Info = 4, Warn = 5, Error = 6, Assert = 7 }

    public partial interface IAttributeSet { }

    public partial class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; } = 3f;
        public int WidthPixels { get; set; } = 1080;
        public int HeightPixels { get; set; } = 1920;
    }

    public static partial class Log
    {
        static int Write(LogPriority p, string tag, string msg)
        {
            Trace.WriteLine($"{p.ToString()[0]}/{tag}: {msg}");
            // Returns the message length, while Android returns the number of bytes written to the
            // log.
            return msg?.Length ?? 0;
        }

        static string F(string format, object[] args) => args == null || args.Length == 0 ? format : string.Format(format, args);

        public static int Verbose(string tag, string msg) => Write(LogPriority.Verbose, tag, msg);
        public static int Debug(string tag, string msg) => Write(LogPriority.Debug, tag, msg);
        public static int Debug(string tag, string format, params object[] args) => Write(LogPriority.Debug, tag, F(format, args));
        public static int Info(string tag, string msg) => Write(LogPriority.Info, tag, msg);
        public static int Info(string tag, string format, params object[] args) => Write(LogPriority.Info, tag, F(format, args));
        public static int Error(string tag, string msg) => Write(LogPriority.Error, tag, msg);
        public static int Error(string tag, string format, params object[] args) => Write(LogPriority.Error, tag, F(format, args));
    }
}
