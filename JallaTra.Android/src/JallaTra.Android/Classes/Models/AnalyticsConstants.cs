/*
 * String constants for analytics categories and actions, grouped in nested static classes so call
 * sites read as Categories.Network or Actions.Pressed.
 */
namespace JallaTra.Android
{
    public static class AnalyticsConstants
    {
        public static class Categories
        {
            public const string UIActions = "UIActions";
            public const string Network = "Network";
        }

        public static class Actions
        {
            public const string Pressed = "Pressed";
        }
    }
}
