/*
 * Shows the weather report from the parent's PremiumViewModel as a list of games, each with a
 * matchup line, an analysis text and a row of coloured condition segments. The fragment observes
 * the view model's weatherReport only between OnResume and OnPause. Each update builds a new
 * WeatherHighlightsAdapter whose holders, WeatherHighlightItemview, render one projection each. A
 * shortcut text opens a sport-specific weather web page in the browser.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Core.App;
using AndroidX.Lifecycle;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.Tabs;
using Google.Android.Material.TextField;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using JallaTra.Core.Networking;
using JallaTra.Core.Push;
using SharedQB;
using AndroidX.Navigation;
using JallaTra.Android.Classes.Fragments.PlayerProjections;
using Color = Android.Graphics.Color;
using Exception = System.Exception;
using Object = Java.Lang.Object;
using Type = System.Type;
using Uri = Android.Net.Uri;
using View = Android.Views.View;
using OnClickListener = Android.Content.IDialogInterfaceOnClickListener;
using Android.Util;

namespace JallaTra.Android.Classes.Fragments.Premium
{
    public class PremiumWeatherHighlightsFragment : AndroidX.Fragment.App.Fragment, IObserver, View.IOnClickListener
    {
        PremiumViewModel viewModel;
        RecyclerView recyclerView;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The view model is scoped to ParentFragment, so this fragment shares one
            // PremiumViewModel instance with the parent and any sibling using the same scope; it
            // must be hosted inside a parent fragment.
            viewModel = new ViewModelProvider(ParentFragment).Get(Java.Lang.Class.FromType(typeof(PremiumViewModel))) as PremiumViewModel;
        }

        NavController navController;
        TextView weatherShortCut;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.premium_weather_fragment, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            recyclerView = view.FindViewById<RecyclerView>(Resource.Id.projectionWeatherRecyclerview);
            weatherShortCut = view.FindViewById<TextView>(Resource.Id.wfh_weather_shortcut);
        }

        public override void OnResume()
        {
            base.OnResume();
            // Looks up the activity's navigation host on each resume, since it is found through
            // Activity rather than this fragment's view.
            navController = Navigation.FindNavController(Activity, Resource.Id.nav_host_fragment);
            // Registering here and removing in OnPause means report changes are only applied while
            // the fragment is resumed; registering again on resume delivers the current value.
            viewModel.weatherReport.Observe(this, this);
            weatherShortCut.SetOnClickListener(this);
        }

        public override void OnPause()
        {
            base.OnPause();
            viewModel.weatherReport.RemoveObserver(this);
            weatherShortCut.SetOnClickListener(null);
        }

        /// <summary>
        /// Replaces the adapter on every report rather than updating it in place. The decoration
        /// count check stops a new divider being stacked onto the list on each update.
        /// </summary>
        void SetupAdapter(List<IProjection> weatherReportGames)
        {
            WeatherHighlightsAdapter adapter = new WeatherHighlightsAdapter(Activity, weatherReportGames);
            recyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            if (recyclerView.ItemDecorationCount == 0)
            {
                recyclerView.AddItemDecoration(new DividerItemDecoration(Activity, LinearLayout.Vertical));
            }
            recyclerView.SetAdapter(adapter);
        }

        public void OnChanged(Object p0)
        {
            // Values that are not a WeatherReport are ignored, leaving the current list shown.
            PremiumObjectWrappers.WeatherReport wf = p0 as PremiumObjectWrappers.WeatherReport;
            if (wf != null)
            {
                SetupAdapter(wf.games);
            }
        }

        public void OnClick(View v)
        {
            string baseURL = "";
            // Only sport Id 1 and 2 have a weather page URL; any other id leaves baseURL as its
            // initial value.
            switch (viewModel.sport.Id)
            {
                case 1:
                    baseURL = "https://jallatra.com/weather/nfl";
                    break;
                case 2:
                    baseURL = "https://jallatra.com/weather/mlb";
                    break;
            }

            var browserIntent = new Intent(Intent.ActionView, Uri.Parse(baseURL));
            // NewTask lets the browser start as its own task from this fragment's context.
            browserIntent.AddFlags(ActivityFlags.NewTask);
            StartActivity(browserIntent);
        }
    }

    /// <summary>
    /// Holds one row's views; the activity is kept to create the segment TextViews at bind time.
    /// </summary>
    public class WeatherHighlightItemview : RecyclerView.ViewHolder
    {
        global::Android.App.Activity activity;
        TextView gameLabel;
        LinearLayout weatherLabel;
        TextView analysis;

        public WeatherHighlightItemview(View itemView, global::Android.App.Activity activity) : base(itemView)
        {
            this.activity = activity;
            gameLabel = itemView.FindViewById<TextView>(Resource.Id.gameLabel);
            weatherLabel = itemView.FindViewById<LinearLayout>(Resource.Id.weather_label);
            analysis = itemView.FindViewById<TextView>(Resource.Id.weatherAnalysis);
        }

        public void BindView(IProjection proj)
        {
            // Null-conditional access lets a projection without schedule or team data bind without
            // throwing; missing hashtags concatenate as empty text around " @ ".
            gameLabel.Text = proj?.schedule?.team_away?.hashtag + " @ " + proj?.schedule?.team_home?.hashtag;
            analysis.Text = proj?.weather?.description;
            getWeatherString(proj?.weather?.color);
        }

        /// <summary>
        /// Rebuilds the colour label from a '/'-separated string. Example: "Red/Green" gives RED, a
        /// grey " / " separator, and GREEN, for three child views.
        /// </summary>
        private void getWeatherString(String weather)
        {
            // Clears first because recycled holders still have the previous row's segments; a null
            // colour string leaves the label empty.
            weatherLabel.RemoveAllViews();
            if (weather == null)
                return;

            var weatherStrings = weather.Split('/');
            for (int i = 0; i < weatherStrings.Length; i++)
            {
                var weatherString = weatherStrings[i];

                var weatherSegmentLayoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);
                weatherSegmentLayoutParams.Gravity = GravityFlags.Center;
                // Margins and SetPadding take raw pixels, while the text size is in sp, so spacing
                // does not scale with font settings.
                weatherSegmentLayoutParams.MarginEnd = 2;
                weatherSegmentLayoutParams.MarginStart = 2;
                var segmentTextView = new TextView(activity);
                segmentTextView.Text = weatherString.ToUpper();
                segmentTextView.SetTextColor(Color.White);
                segmentTextView.SetTextSize(ComplexUnitType.Sp, 12);
                segmentTextView.Gravity = GravityFlags.Center;
                segmentTextView.SetPadding(8, 0, 8, 0);
                segmentTextView.SetTypeface(global::Android.Graphics.Typeface.DefaultBold, global::Android.Graphics.TypefaceStyle.Bold);
                segmentTextView.LayoutParameters = weatherSegmentLayoutParams;

                // Matching is a case-insensitive substring test in red, orange, yellow, green
                // order, and the first match wins. A segment with none of these words keeps the
                // default background.
                if (weatherString.ToLower().Contains("red"))
                {
                    segmentTextView.SetBackgroundColor(Color.ParseColor("#FC6D6E"));
                }
                else if (weatherString.ToLower().Contains("orange"))
                {
                    segmentTextView.SetBackgroundColor(Color.ParseColor("#F98C14"));
                }
                else if (weatherString.ToLower().Contains("yellow"))
                {
                    segmentTextView.SetBackgroundColor(Color.ParseColor("#FBBC08"));
                }
                else if (weatherString.ToLower().Contains("green"))
                {
                    segmentTextView.SetBackgroundColor(Color.ParseColor("#4FC363"));
                }

                weatherLabel.AddView(segmentTextView);

                // A separator follows every segment except the last.
                if (i < (weatherStrings.Length - 1))
                {
                    var separatorTextView = new TextView(activity);
                    separatorTextView.Text = " / ";
                    separatorTextView.SetTextColor(Color.ParseColor("#94a1a9"));
                    separatorTextView.SetTypeface(global::Android.Graphics.Typeface.DefaultBold, global::Android.Graphics.TypefaceStyle.Bold);
                    separatorTextView.Gravity = GravityFlags.Center;
                    var separatorLayoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);
                    separatorLayoutParams.Gravity = GravityFlags.Center;
                    separatorTextView.LayoutParameters = separatorLayoutParams;

                    weatherLabel.AddView(separatorTextView);
                }
            }
        }
    }

    public class WeatherHighlightsAdapter : RecyclerView.Adapter
    {
        global::Android.App.Activity activity;
        /// <summary>
        /// Replaced by the constructor argument, so a null list passed in leaves games null;
        /// ItemCount then reports 0.
        /// </summary>
        List<IProjection> games = new List<IProjection>();

        public WeatherHighlightsAdapter(global::Android.App.Activity activity, List<IProjection> weatherReportGames)
        {
            this.activity = activity;
            games = weatherReportGames;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // Any holder that is not a WeatherHighlightItemview is skipped; this adapter only
            // creates that type.
            if (holder is not WeatherHighlightItemview itemView)
                return;

            var game = games[position];
            itemView.BindView(game);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Inflates with attachToRoot false so the RecyclerView attaches the row itself.
            return new WeatherHighlightItemview(LayoutInflater.From(activity)?.Inflate(Resource.Layout.item_weather_highlights, parent, false), activity);
        }

        public override int ItemCount => games?.Count ?? 0;

        /// <summary>
        /// Swaps the list and redraws every row, since NotifyDataSetChanged does not compute
        /// item-level differences.
        /// </summary>
        public void UpdateWeather(List<IProjection> games)
        {
            this.games = games;
            NotifyDataSetChanged();
        }
    }
}
