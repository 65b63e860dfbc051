/*
 * Holders for grids and posts. Grid names a grid with its sport and site. GridJsonObject ties a
 * grid id to player rows whose ids, fpts and ownership are all strings, while GridExpertSlotObject
 * gives a grid id a flat string list plus int slot fields. PostObject wraps a Post under data, and
 * Post wraps a single PostResults, not a list, with text, dates, author, user and video ids.
 */
using System.Collections.Generic;

namespace JallaTra.Core.Models
{
    public class Grid
    {
        public long id { get; set; }
        public string text { get; set; }
        public string sport { get; set; }
        public string lineuphq_sport { get; set; }
        public string site_id { get; set; }
    }

    public class GridJsonObject
    {
        public long this_grid_id { get; set; }
        public List<GridJsonPlayerObject> thisList { get; set; }
    }

    public class GridJsonPlayerObject
    {
        public string partner_id { get; set; }
        public string rg_id { get; set; }
        /// <summary>
        /// fpts and ownership values are strings, not numbers, so readers must parse them and
        /// handle text that does not parse.
        /// </summary>
        public string fpts { get; set; }
        public Dictionary<string, string> ownership { get; set; }
    }

    public class GridExpertSlotObject
    {
        public long this_grid_id { get; set; }
        public List<string> thisList { get; set; }
        /// <summary>
        /// Each slot is an int that reads 0 when never set, so an unset slot and a slot of 0 look
        /// the same.
        /// </summary>
        public int player_id_slot { get; set; }
        public int fanduel_slot { get; set; }
        public int draftkings_slot { get; set; }
        public int yahoo_slot { get; set; }
        public int superdraft_slot { get; set; }
        public int fanduel_pown_slot { get; set; }
        public int draftkings_pown_slot { get; set; }
        public int yahoo_pown_slot { get; set; }
        public int superdraft_pown_slot { get; set; }
    }

    public class Post
    {
        public PostResults results { get; set; }
    }

    public class PostResults
    {
        public string link { get; set; }
        public string metadata { get; set; }
        public string title { get; set; }
        public string parsed_text { get; set; }
        public string parsed_teaser { get; set; }
        /// <summary>
        /// product_id can be null, unlike author_id and post_type_id, which read 0 when absent.
        /// </summary>
        public long? product_id { get; set; }
        public string published_at { get; set; }
        public string created_at { get; set; }
        public string updated_at { get; set; }
        public string author_name { get; set; }
        public long author_id { get; set; }
        public PostUser user { get; set; }
        public int post_type_id { get; set; }
        public string youtube_video_id { get; set; }
        public string vimeo_video_id { get; set; }
    }

    public class PostUser
    {
        public string name { get; set; }
        public string username { get; set; }
        public string twitter_username { get; set; }
    }

    public class PostObject
    {
        public Post data { get; set; }
    }

    public class ColumnRootObject : ModelObject, IColumnRootObject
    {
        public ColumnData data { get; set; }
    }

    public class ColumnData { }
    public class GridList { }
    public class GrindDownSchedule { }
    public class GrindDownRootObject { }
    public class LBStackObject { }
}
