/*
 * Shows one game's details by hosting a fragment, and opens from view intents with the rglineups
 * scheme and games host. Because the activity is single-top, a repeat launch arrives in
 * OnNewIntent instead of creating a new instance. OnNewIntent clears the fragment's current game
 * and has the fragment parse the new intent.
 */
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.Fragment.App;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using JallaTra.Core.Models;
using JallaTra.Core.Networking.Interfaces;

namespace JallaTra.Android
{
	[Activity(
		Label = "",
		ParentActivity = typeof(MainTabActivity),
		ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait,
		LaunchMode = global::Android.Content.PM.LaunchMode.SingleTop
	)]
	[
		IntentFilter(
			new[] { Intent.ActionView },
			DataScheme = "rglineups",
			DataHost = "games",
			Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable }
		)
	]
	public class GameDetailActivity : BaseModelDetailActivity<IGame>
	{
		public override int ContentViewResourceId => Resource.Layout.PLACEHOLDERLayout_GenericContentActivity;

		GameDetailFragment _GameDetailFragment;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			// The fragment is looked up in the layout container after base setup, and OnNewIntent
			// relies on this lookup having already run.
			_GameDetailFragment = (GameDetailFragment)SupportFragmentManager.FindFragmentById(Resource.Id.detail_fragmentContainer);
		}

		protected override void OnNewIntent(Intent intent)
		{
			base.OnNewIntent(intent);
			_GameDetailFragment.Game = null;
			_GameDetailFragment.ParseIntent(intent);
		}
	}
}
