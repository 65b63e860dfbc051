/*
 * Models for a generic sport payload held in a ModelObject. players maps string keys to Projection
 * under generic_player, schedules and slates are keyed by string, and sport gives the salary cap,
 * slate type and slots. Schedule entries and their teams each wrap their fields in a data
 * property.
 */
using System.Collections.Generic;

namespace JallaTra.Core.Models
{
    public class GenericPlayers
    {
        public Dictionary<string, Projection>? generic_player { get; set; }
    }

    /// <summary>
    /// collection has the same dictionary type as GenericSportsObject.schedules, so entries move
    /// between them without conversion.
    /// </summary>
    public class GenericSchedules
    {
        public Dictionary<string, GenericScheduleDataObject> collection { get; set; }
    }

    public class GenericScheduleDataObject
    {
        public GenericScheduleData data { get; set; }
    }

    /// <summary>
    /// The team and sport ids are strings while id is an int, so comparisons need a conversion.
    /// </summary>
    public class GenericScheduleData
    {
        public string away_id { get; set; }
        public string date { get; set; }
        public string home_id { get; set; }
        public int id { get; set; }
        public string sport_id { get; set; }
        public GenericTeam team_away { get; set; }
        public GenericTeam team_home { get; set; }
        public string time { get; set; }
    }

    public class GenericTeamData
    {
        public string hashtag { get; set; }
        public string id { get; set; }
        public string sport_id { get; set; }
    }

    public class GenericTeam
    {
        public GenericTeamData data { get; set; }
    }

    public class GenericSlot
    {
        /// <summary>
        /// key is object, so any JSON value is accepted. positions lists position strings for the
        /// slot.
        /// </summary>
        public object key { get; set; }
        public List<string> positions { get; set; }
    }

    public class GenericSport
    {
        public int id { get; set; }
        public string sportKey { get; set; }
        public string hashtag { get; set; }
        public string name { get; set; }
        public int salaryCap { get; set; }
        public string slateType { get; set; }
        public List<GenericSlot>? slots { get; set; }
    }

    public class GenericSportsObject : ModelObject, IGenericSportsObject
    {
        public GenericPlayers players { get; set; }
        public Dictionary<string, GenericScheduleDataObject>? schedules { get; set; }
        public Dictionary<string, Slate> slates { get; set; }
        public GenericSport sport { get; set; }
    }
}
