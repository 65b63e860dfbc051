using System.Collections.Generic;

namespace JallaTra.Core.Models
{
    public class AlertData
    {
        public Data3 data { get; set; }
    }

    public class Data3
    {
        public List<Result> results { get; set; }
    }

    public class Result
    {
        public string priority_tag_id { get; set; }
        public string created_at { get; set; }
        public string updated_at { get; set; }
        public string title { get; set; }
        public string analysis { get; set; }
        public string source_name { get; set; }
        public string source_url { get; set; }
        public List<PlayerAlert> players { get; set; }
        public bool isSearch { get; set; }
    }

    public class PlayerAlert
    {
        public string first_name { get; set; }
        public string last_name { get; set; }
        public string xml_id { get; set; }
        public string sport_id { get; set; }
        public TeamInfo team { get; set; }
    }

    public class TeamInfo
    {
        public string name { get; set; }
    }

    public class AlertSearch
    {
        public List<Hit> hits { get; set; }
    }

    public class Hit
    {
        public string priority { get; set; }
        public string created_at { get; set; }
        public string updated_at { get; set; }
        public string title { get; set; }
        public string analysis { get; set; }
        public string source_name { get; set; }
        public string source_url { get; set; }
        public string sport_name { get; set; }
        public Players players { get; set; }
    }

    public class Players
    {
        public PlayerObject primary { get; set; }
        public List<PlayerObject> secondaries { get; set; }
    }

    public class PlayerObject
    {
        public string first_name { get; set; }
        public string last_name { get; set; }
        public string player_xml_id { get; set; }
        public string team_name { get; set; }
    }

    public class AlertPost { }
    public class AlertPlayer { }
}
