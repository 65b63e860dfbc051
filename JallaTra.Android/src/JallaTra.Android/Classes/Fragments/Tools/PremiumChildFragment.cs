/*
 * Shows the premium tools and offers for one sport. It reads the sport id from its arguments, then
 * on each resume rebuilds the tools list from built-in offers and the articles list from the
 * offers DataManager returns for the preferred site and sport. Picking a site in the toolbar menu
 * changes the preferred site and reloads only the articles list.
 */
using Android.Content;
using Android.OS;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using ObreRaAndroid.Transformations;
using JallaTra.Android.Classes.Utils;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using Square.Picasso;
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Widget;
using AndroidX.Navigation;

namespace JallaTra.Android
{
    public class PremiumChildFragment : AndroidX.Fragment.App.Fragment
    {
        public const string SPORT_ID_KEY = "SPORT_ID_KEY";

        RecyclerView mToolsList;

        RecyclerView mArticleList;

        public long mSportId { get; set; }

        /// <summary>
        /// Use this factory rather than the constructor, since OnCreate reads the sport id from
        /// Arguments, which would otherwise be null.
        /// </summary>
        public static PremiumChildFragment NewInstance(long sportId)
        {
            var fragment = new PremiumChildFragment();
            Bundle args = new Bundle();
            args.PutLong(SPORT_ID_KEY, sportId);
            fragment.Arguments = args;
            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // GetLong returns 0 if the key is absent.
            mSportId = Arguments.GetLong(SPORT_ID_KEY);
            // Needed for OnCreateOptionsMenu to be called with the site menu.
            HasOptionsMenu = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.PremiumChildFragment, container, false);
            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            mToolsList = view.FindViewById<AndroidX.RecyclerView.Widget.RecyclerView>(Resource.Id.ToolsList);
            mArticleList = view.FindViewById<AndroidX.RecyclerView.Widget.RecyclerView>(Resource.Id.articlesList);
        }

        /// <summary>
        /// Both lists are rebuilt on every resume, so they reflect the current preferred site.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            long siteId = DataManager.Manager.PreferredSite.Id;
            DataManager.Manager.getOffersForSiteAndSport(siteId, mSportId);
            List<Offer> offers = new List<Offer>();
            // Built-in tool offers; their Ids are the values ToolsViewHolder switches on to pick
            // the destination screen, and ToolsRecyclerAdapter turns their icon names into
            // drawable names.
            Offer projections = new Offer
            {
                name = "Consensus Value Rankings",
                description = "Aggregated point/$ rankings from our top experts",
                icon = "icn-trophy",
                Id = 0
            };

            Offer ownerships = new Offer
            {
                name = "Projected Ownership",
                description = "Ownership Projections for GPPs",
                icon = "icn-refresh",
                Id = 1
            };

            ISport sport = DataManager.Manager.GetSport(mSportId);
            // The sport's hashtag in upper case fills the description, e.g. a hashtag "nfl" gives
            // "Daily projections from the best NFL minds out there".
            string sportAbbreciation = DataManager.Manager.GetSport(mSportId).Hashtag.ToUpper();
            Offer playerProjections = new Offer
            {
                name = "Projections",
                description = $"Daily projections from the best {sportAbbreciation} minds out there",
                icon = "ic-projection",
                Id = 2
            };

            offers.Add(projections);
            offers.Add(ownerships);

            // The Projections tool is offered only for sports with Id 3 or 4.
            if (sport.Id == 3 || sport.Id == 4)
            {
                offers.Add(playerProjections);
            }

            ToolsRecyclerAdapter adapter = new ToolsRecyclerAdapter(sport.Id, offers);
            LinearLayoutManager layoutManager = new LinearLayoutManager(Activity);
            mToolsList.SetAdapter(adapter);
            mToolsList.SetLayoutManager(layoutManager);
            UpdateArticleList();

        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.PremiumToolsToolBar, menu);
            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Each site item sets a fixed preferred site by id and then reloads the articles; the
            // contest item returns false at once, skipping the reload, and any other item only
            // reloads.
            switch (item.ItemId)
            {
                case Resource.Id.mns_toolbar_contest:
                    return false;
                case Resource.Id.fd:
                    DataManager.Manager.PreferredSite = DataManager.Manager.GetSite(2L);
                    break;
                case Resource.Id.dk:
                    DataManager.Manager.PreferredSite = DataManager.Manager.GetSite(20L);
                    break;
                case Resource.Id.yh:
                    DataManager.Manager.PreferredSite = DataManager.Manager.GetSite(50L);
                    break;
                case Resource.Id.ft:
                    DataManager.Manager.PreferredSite = DataManager.Manager.GetSite(43L);
                    break;
                default:
                    break;
            }

            UpdateArticleList();
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Refetches offers for the current preferred site and sport, and replaces the article
        /// list's adapter and layout manager each time.
        /// </summary>
        void UpdateArticleList()
        {
            List<Offer> offers = DataManager.Manager.getOffersForSiteAndSport(DataManager.Manager.PreferredSite.Id, mSportId);
            ToolsRecyclerAdapter adapter = new ToolsRecyclerAdapter(mSportId, offers);
            LinearLayoutManager layoutManager = new LinearLayoutManager(Activity);
            mArticleList.SetAdapter(adapter);
            mArticleList.SetLayoutManager(layoutManager);
        }
    }
}
