/*
 * Holds the forceUpdate and currentVersion fields. GetJson blocks while downloading the version
 * JSON and returns its raw text, or null on any failure; it does not fill the fields itself.
 */
using System;

namespace JallaTra.Android
{
    public class UpdateData
    {
        public bool forceUpdate { get; set; }
        public string currentVersion { get; set; }

        public string GetJson()
        {
            try
            {
                using (var client = new HttpClient())
                {
                    return client.GetStringAsync("http://json.sports-data.example/androidVersion.json").Result;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
