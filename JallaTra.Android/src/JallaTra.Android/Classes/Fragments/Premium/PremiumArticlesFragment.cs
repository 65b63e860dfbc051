/*
 * Lists the latest articles for the current sport, taken from a PremiumViewModel that is shared
 * through the parent fragment. On each resume the header is rebuilt from the sport's hashtag, and
 * the fragment starts observing the view model's articles map. When the map changes, the wrapper
 * stored under the hashtag supplies the list, which is pushed into one adapter instance created
 * when the view was built. The observer and click listener are removed in OnPause, and the
 * shortcut navigates to the full articles destination.
 */
using AndroidX.Lifecycle;
using AndroidX.Navigation;
using Android.OS;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Android.Runtime;
using JallaTra.Android.Classes.Data;
using Android.Views;
using Android.Widget;
using JallaTra.Core.Models;
using System.Collections.Generic;

namespace JallaTra.Android.Classes.Fragments.Premium
{
    public class PremiumArticlesFragment : Fragment, IObserver, View.IOnClickListener
    {
        PremiumViewModel viewModel;
        private RecyclerView articleRecycler;
        private ArticleRecyclerAdapter adapter;
        private TextView articlesHeader;
        private TextView articlesShortcut;
        private NavController navController;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Scoping to ParentFragment lets sibling premium fragments share one view model
            // instance.
            viewModel = new ViewModelProvider(ParentFragment).Get(Java.Lang.Class.FromType(typeof(PremiumViewModel))) as PremiumViewModel;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.fragment_premium_articles, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            articlesHeader = view.FindViewById<TextView>(Resource.Id.articlesHeader);
            articleRecycler = view.FindViewById<RecyclerView>(Resource.Id.articleRecycler);
            articlesShortcut = view.FindViewById<TextView>(Resource.Id.articlesShortcut);
            // The adapter is only created here; it is attached to the recycler when the first data
            // arrives, so until then the list shows nothing.
            adapter = new ArticleRecyclerAdapter(this, new List<IFeedItem>(), false);
        }

        void SetupArticleList(List<IFeedItem> articles)
        {
            // The layout manager and adapter are reassigned on every data change, but the adapter
            // is the same instance each time, so SetArticle replaces its contents rather than
            // building a new list.
            articleRecycler.SetLayoutManager(new LinearLayoutManager(Activity, LinearLayoutManager.Vertical, false));
            articleRecycler.SetAdapter(adapter);
            adapter.SetArticle(articles);
        }

        public override void OnResume()
        {
            base.OnResume();
            navController = Navigation.FindNavController(Activity, Resource.Id.nav_host_fragment);
            // Each null-conditional step turns a missing view model, sport or hashtag into an
            // empty slot, giving "Latest  Articles"; with a hashtag of "xyz" the header reads
            // "Latest XYZ Articles".
            articlesHeader.Text = $"Latest {viewModel?.sport?.Hashtag?.ToUpper()} Articles";
            articlesShortcut.SetOnClickListener(this);
            // Registered here and removed in OnPause, so the header and list update only while the
            // fragment is resumed.
            viewModel.articles.Observe(this, this);
        }

        public override void OnPause() {
            base.OnPause();
            viewModel.articles.RemoveObserver(this);
            articlesShortcut.SetOnClickListener(null);
        }


        public void OnChanged(Java.Lang.Object p0)
        {
            // The observed value maps each hashtag to an ArticleListWrapper; only the entry for
            // the current sport is used, and anything else leaves the list as it was.
            if (p0 is JavaDictionary<string, ArticleListWrapper> data && data.ContainsKey(viewModel.sport.Hashtag))
            {
                SetupArticleList(data[viewModel.sport.Hashtag].articles);
            }
        }

        public void OnClick(View v)
        {
            navController.Navigate(Resource.Id.destination_premium_articles);
        }
    }
}
