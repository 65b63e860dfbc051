// Stand-in for Mono.Android (Java.Util, and the Java.* namespaces the app only imports).
using System.Globalization;

namespace Java.Util
{
    public sealed partial class Locale : Java.Lang.Object
    {
        readonly CultureInfo culture;
        Locale(CultureInfo c) { culture = c; }
        public static Locale Default => new Locale(CultureInfo.CurrentCulture);
        public override string ToString() => culture.Name.Replace('-', '_');
    }
}

namespace Java.Util.Concurrent.Atomic { internal partial class NamespacePlaceholder { } }
namespace Java.Text { internal partial class NamespacePlaceholder { } }
namespace Java.Lang.Reflect { internal partial class NamespacePlaceholder { } }
