/*
 * Builds a 250x250 headshot URL: sport "NFL" with id "123" ends in players-nfl/250x250/123.jpg.
 */
namespace SharedQB
{
    public static class ImageUtils
    {
        public static string createHeadshotUrlString(string xmlID, string sport)
        {
            return "https://headshots.example/players-" + sport.ToLower() + "/250x250/" + xmlID + ".jpg";
        }
    }
}
