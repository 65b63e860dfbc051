// Stand-in for Mono.Android (Android.Icu.Text): the app only names the type.
namespace Android.Icu.Text
{
    public abstract partial class CaseMap : Java.Lang.Object { }
}
