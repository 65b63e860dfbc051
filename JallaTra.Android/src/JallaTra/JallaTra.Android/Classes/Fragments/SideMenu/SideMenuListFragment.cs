/*
 * Builds the side menu and reports taps on it. After the base fragment creates its view, the
 * adapter is filled with four fixed entries followed by one lineups entry per sport, each with a
 * sequential id and a factory that creates its screen only when called. A tap looks up the item at
 * that position and raises MenuItemClicked, so subscribers decide what to show. The two private
 * helpers build intents for the main tab activity carrying a URL or a sport id.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;

namespace JallaTra.Android
{
    public class SideMenuListFragment : BaseListFragment<SideMenuItem, SideMenuListCellHolder, SideMenuListAdapter>
    {
        public override int ContentViewResourceId => Resource.Layout.SideMenu_List_Cell_Container;

        public override int CellResourceId => Resource.Layout.SideMenu_List_Cell;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // The list is rebuilt each time the view is created, after the base setup has run.
            ListAdapter.SetMenuItems(getSideMenuItems());
        }

        public SideMenuItem GetDefaultMenuItem()
        {
            // Returns null when no adapter has been set yet.
            return ListAdapter?.GetDefaultMenuItem();
        }

        private IList<SideMenuItem> getSideMenuItems()
        {
            var sideMenuItems = new List<SideMenuItem>();
            // Ids are pre-incremented, so they start at 1: Login 1, DFS Alerts 2, Articles 3,
            // Player Projections 4, and the first sport 5.
            var sideMenuCounter = 0L;

            sideMenuItems.Add(new SideMenuItem(++sideMenuCounter, "Login", Resource.Drawable.baseball, "Login", () =>
            {
                return new Classes.Fragments.Login.LoginFragment();
            }));

            sideMenuItems.Add(new SideMenuItem(++sideMenuCounter, "DFS Alerts", Resource.Drawable.baseball,
                "DFS Alerts", () => new WebViewFragment("http://jallatra.com/news")));

            sideMenuItems.Add(new SideMenuItem(++sideMenuCounter, "Articles", Resource.Drawable.baseball,
                "Articles", () => new ArticleListFragment()));

            sideMenuItems.Add(new SideMenuItem(++sideMenuCounter, "Player Projections", Resource.Drawable.ic_projection, "Player Projections", () =>
            {
                return new PlayerProjectionsListFragment();
            }));

            // Lineup entries follow the order of the sports collection; an empty collection leaves
            // only the four fixed entries.
            foreach (var sport in DataManager.Manager.Sports)
            {
                var lineupsTitle = $"{sport.Name} Lineups";

                sideMenuItems.Add(new SideMenuItem(++sideMenuCounter, lineupsTitle, SportsHelper.GetDrawableIdForSportId(sport.Id),
                    lineupsTitle, () => new GamesListFragment() { Sport = sport }));
            }

            return sideMenuItems;
        }

        public event MenuItemClicked MenuItemClicked;

        public override void OnListItemClick(ListView lValue, View vValue, int position, long idValue)
        {
            base.OnListItemClick(lValue, vValue, position, idValue);

            // With no adapter the item is null, and handlers still receive that null.
            var sideMenuItem = ListAdapter?[position];

            MenuItemClicked?.Invoke(sideMenuItem);
        }

        public override System.Threading.Tasks.Task UpdateData()
        {
            // Nothing is fetched here; the returned task has already completed.
            return System.Threading.Tasks.Task.FromResult(true);
        }

        // MARK: - webview/games intents
        private Intent getWebViewIntent(string url)
        {
            // launch new instance of activity
            var intent = new Intent(Activity, typeof(MainTabActivity));
            // make sure it's in front
            intent.AddFlags(ActivityFlags.ReorderToFront);
            // add url
            intent.PutExtra(Constants.DataKeys.Intent.WebView.Url, url);
            return intent;
        }

        private Intent getGamesListIntent(long sportId)
        {
            // launch new instance of activity
            var intent = new Intent(Activity, typeof(MainTabActivity));
            // make sure it's in front
            intent.AddFlags(ActivityFlags.ReorderToFront);
            // add sport id
            intent.PutExtra(Constants.DataKeys.Intent.GamesList.SportId, sportId);
            return intent;
        }
    }
}
