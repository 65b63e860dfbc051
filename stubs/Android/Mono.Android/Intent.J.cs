// Stand-in for Mono.Android (Android.Content.Intent): the member LineupHQ's player pool reads.
namespace Android.Content
{
	public partial class Intent
	{
		public bool GetBooleanExtra(string name, bool def) => extras != null && extras.Map.TryGetValue(name, out var v) && v is bool b ? b : def;
	}
}
