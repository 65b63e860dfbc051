/*
 * Holds fixed values the app shares: the product ids for the main app subscription, two text
 * colors, and the string keys under which data travels in app links and in intent extras. App-link
 * keys and intent keys for the same game detail values are different strings, so a value read from
 * one must be put under the matching key of the other.
 */
namespace JallaTra.Android
{
    public static class Constants
    {
        /// <summary>
        /// Builds a new list on each call, so a caller may change the list it gets without
        /// affecting later callers.
        /// </summary>
        public static System.Collections.Generic.IList<string> GetMainAppProductIds() => new System.Collections.Generic.List<string> { "com.jallatra.corefour.subscription.duration1month" };

        public static class Colors
        {
            public static readonly global::Android.Graphics.Color Confirmed = global::Android.Graphics.Color.Black;
            /// <summary>
            /// Rgb(180, 0, 0) gives a fully opaque dark red that sets unconfirmed items apart from
            /// the black of confirmed ones.
            /// </summary>
            public static readonly global::Android.Graphics.Color Unconfirmed = global::Android.Graphics.Color.Rgb(180, 0, 0);
        }

        public static class DataKeys
        {
            public static class AppLink
            {
                public static class GameDetail
                {
                    public const string SportId = "sport_id";
                    /// <summary>
                    /// In app links the game id arrives under the key schedule_id, while intents
                    /// carry it under GAME_DETAIL_GAME_ID.
                    /// </summary>
                    public const string GameId = "schedule_id";
                    public const string TeamId = "team_id";
                }
            }

            public static class Intent
            {
                public static class GameDetail
                {
                    public const string ShouldRefresh = "GAME_DETAIL_SHOULD_REFRESH";
                    public const string SportId = "GAME_DETAIL_SPORT_ID";
                    public const string GameId = "GAME_DETAIL_GAME_ID";
                    public const string TeamId = "GAME_DETAIL_TEAM_ID";
                }

                public static class WebView
                {
                    public const string Url = "WEBVIEW_URL";
                }

                public static class GamesList
                {
                    public const string SportId = "GAMES_LIST_SPORT_ID";
                }

                public static class LineupBuilder
                {
                    public const string SiteId = "LB_SITE_ID";
                    public const string UseOptimal = "LB_USE_OPTIMAL";
                    public const string LBStringId = "LB_STRING";
                }
            }
        }
    }
}
