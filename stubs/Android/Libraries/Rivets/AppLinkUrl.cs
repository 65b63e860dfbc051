// Stand-in for Rivets (App Links): a link url and its query parameters.
using System;
using System.Collections.Generic;

namespace Rivets
{
    public partial class AppLinkUrl
    {
        public AppLinkUrl(string url, string appLinkDataJson = null)
        {
            Url = url == null ? null : new Uri(url);
            var q = new Dictionary<string, string>();
            var i = url?.IndexOf('?') ?? -1;
            if (i >= 0)
                foreach (var p in url.Substring(i + 1).Split('#')[0].Split('&', StringSplitOptions.RemoveEmptyEntries))
                {
                    var kv = p.Split('=', 2);
                    q[Uri.UnescapeDataString(kv[0])] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1].Replace('+', ' ')) : "";
                }
            InputQueryParameters = q;
        }

        public Uri Url { get; }
        public IDictionary<string, string> InputQueryParameters { get; }
    }
}
