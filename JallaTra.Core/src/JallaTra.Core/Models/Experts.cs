/*
 * Holders for expert tags and rankings. ExpertTags gathers a user's tagged players, tag lists and
 * blurb lists keyed by string, experts and writeups. CVRItems holds a timestamp and a list of
 * Experts entries, each naming an expert, site and sport with its rankings. LHQ_CVRObject keeps
 * players untyped and keeps my_players as id and average lists keyed by string.
 */
using System.Collections.Generic;

namespace JallaTra.Core.Models
{
    public class ExpertTags : ModelObject, IExpertTags
    {
        public List<PlayerTag> my_players { get; set; }
        public Dictionary<string, List<string>> tags { get; set; }
        public List<Expert> experts { get; set; }
        public List<Writeup> writeups { get; set; }
        public Dictionary<string, List<LHQBlurb>> blurbs { get; set; }
    }

    public class Expert
    {
        public string title { get; set; }
        public string tagName { get; set; }
        public string expert { get; set; }
        public string imageClass { get; set; }
    }

    public class Writeup
    {
        public List<WriteupPlayer> players { get; set; }
        public string analysis { get; set; }
        public string updated_at { get; set; }
        public string author_name { get; set; }
        public int author_id { get; set; }
    }

    public class WriteupPlayer : ModelObject { }

    public class PlayerTag
    {
        public string player_id { get; set; }
        public Dictionary<string, List<long>> currentSite { get; set; }
    }

    public class LHQBlurb { }

    /// <summary>
    /// Not the same as Expert above: this one carries one expert's rankings for a single site and
    /// sport, and it is what CVRItems lists.
    /// </summary>
    public class Experts
    {
        public string expert { get; set; }
        public string site { get; set; }
        public string sport { get; set; }
        public string last_updated { get; set; }
        public List<Rankings> rankings { get; set; }
    }

    public class CVRItems : ModelObject, ICVRItems
    {
        public List<Experts> rankings { get; set; }
        public long timestamp { get; set; }
    }

    public class LHQ_CVRObject
    {
        public object players { get; set; }
        public Dictionary<string, List<LHQ_CVRPlayer>> my_players { get; set; }
    }

    public class LHQ_CVRPlayer
    {
        public string id { get; set; }
        public double average { get; set; }
    }
}
