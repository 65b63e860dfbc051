// Stand-in for Mono.Android (Java.Lang.Long): valueOf(String), used by the push handler (projections sport id).
namespace Java.Lang
{
	public sealed partial class Long
	{
		public static Long ValueOf(string s) => new Long(long.Parse(s));
	}
}
