// Stand-in for Mono.Android (Android.Widget.RelativeLayout): a child added without params gets RelativeLayout params.
namespace Android.Widget
{
	public partial class RelativeLayout
	{
		internal override Android.Views.ViewGroup.LayoutParams DefaultLayoutParams() => new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
	}
}
