using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JallaTra.Core.Models;
using JallaTra.Core.Networking.Generic;

namespace JallaTra.Android.Classes.Fragments.Premium
{
    public partial class PremiumViewModel : AndroidX.Lifecycle.ViewModel
    {
        public ISport sport;

        // Loads the sport's slate on the preferred site, its slots and salary cap and the players' projections into LHQManager.
        // False when the site has no slate of the sport.
        public async Task<bool> InitializeSlateData(ISport sport)
        {
            this.sport = sport;
            var siteId = DataManager.Manager.PreferredSite.Id;
            var lhq = LHQManager.Manager;
            var slateResponse = await DataManager.Manager.SlateClient.GetAsync<JsonResponse<Slate>>(new HttpRequest("notes/note_slate_" + siteId + "_" + sport.Id));
            // The body is parsed as raw JSON. A missing "data" object or "message" leaves slates
            // null.
            var slates = (JObject.Parse(slateResponse.ResponseString)["data"] as JObject)?["message"]?.ToObject<Dictionary<string, Slate>>();
            // Only the first slate parseSlates returns is used.
            var slate = lhq.parseSlates(slates).FirstOrDefault();
            var definitions = JsonConvert.DeserializeObject<LBSlateDefinitionsObject>(await DataManager.Manager.getGenericSlots());
            LBSportDefinitions sportDefinitions = null;
            definitions?.sites?.GetValueOrDefault(siteId.ToString())?.TryGetValue(sport.Id.ToString(), out sportDefinitions);
            // This check runs before any LHQManager state is changed. A false return therefore
            // leaves the previous site, slate and player choices as they were.
            if (slate == null || sportDefinitions?.types?.ContainsKey(slate.type) != true)
            {
                return false;
            }

            lhq.currentSite = siteId;
            lhq.currentSport = sport.Id;
            lhq.currentSlate = slate;
            lhq.slateType = slate.type;
            // Locked, liked and excluded players are cleared so that choices made on the last
            // slate don't carry into this one.
            lhq.lockedPlayers.Clear();
            lhq.likedPlayers.Clear();
            lhq.excludedPlayers.Clear();
            var types = sportDefinitions.types[slate.type];
            lhq.setupSlots(types, types.salaryCap);

            // The feed gives each player's points per site; the slate uses the points for this site.
            var legacy = await DataManager.Manager.GetAllProjectionsForSport(sport);
            lhq.allProjections = JArray.FromObject(legacy).Select(p =>
            {
                // For example, "fpts": {"<siteId>": 12.5, "<otherId>": 10} becomes "fpts": 12.5. A
                // player with no entry for this site gets 0.
                p["fpts"] = p["fpts"]?[siteId.ToString()] ?? 0;
                return (IProjection)p.ToObject<Projection>();
            }).ToList();
            // This runs last, once the slots and projections it works from are in place.
            lhq.setCurrentLineup(false);
            return true;
        }
    }
}
