/*
 * Builds the expert-tags path from the preferred site's lowercased name and the sport, then
 * fetches it through ProjectionsClient; the private helpers turn finished tasks into response
 * strings or alert bodies.
 */
namespace JallaTra.Core.Data
{
    using JallaTra.Core.Models;
    using JallaTra.Core.Networking;
    using JallaTra.Core.Networking.Generic;

    public abstract partial class DataManager : IDataManager
    {
        public System.Threading.Tasks.Task<string> getExpertTags(string sport)
        {
            // Example: site "DK" and sport "nfl" give "v2.00/slates/dk/nfl-tags.json".
            var request = new HttpRequest("v2.00/slates/" + PreferredSite.Name.ToLower() + "/" + sport + "-tags.json");
            // A null response gives null, and a failed fetch rethrows when Result is read.
            return ProjectionsClient.GetAsync<ModelResponse<IExpertTags>>(request).ContinueWith(task => task.Result?.ResponseString);
        }

        private AlertData toAlertData(System.Threading.Tasks.Task<JsonResponse<AlertData>> task)
        {
            return task.Result?.ResponseBody;
        }

        private AlertPost toAlertPost(System.Threading.Tasks.Task<JsonResponse<AlertPost>> task)
        {
            return task.Result?.ResponseBody;
        }

        private AlertPlayer toAlertPlayer(System.Threading.Tasks.Task<JsonResponse<AlertPlayer>> task)
        {
            return task.Result?.ResponseBody;
        }
    }
}
