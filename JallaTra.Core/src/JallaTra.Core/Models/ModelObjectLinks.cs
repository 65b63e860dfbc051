/*
 * A nested link set: CRUD links (create, index, delete, show, update) and related-resource links,
 * where each link is a method, route and title. These are plain data holders with no logic.
 */
using System;
using Newtonsoft.Json;

namespace JallaTra.Core.Models
{
    public class ModelObjectLinks
    {
        public ModelObjectLinksCrud Crud { get; set; }
        public ModelObjectLinksRelated Related { get; set; }
    }

    /// <summary>
    /// Five action slots; any of them may be null when absent.
    /// </summary>
    public class ModelObjectLinksCrud
    {
        public ModelObjectLink Create { get; set; }
        public ModelObjectLink Index { get; set; }
        public ModelObjectLink Delete { get; set; }
        public ModelObjectLink Show { get; set; }
        public ModelObjectLink Update { get; set; }
    }

    /// <summary>
    /// Related links; each slot is independent and may be null.
    /// </summary>
    public class ModelObjectLinksRelated
    {
        public ModelObjectLink Blogs { get; set; }
        public ModelObjectLink Group { get; set; }
        public ModelObjectLink Posts { get; set; }
        public ModelObjectLink Products { get; set; }
        public ModelObjectLink RankedUsers { get; set; }
    }

    /// <summary>
    /// One link: method, route and display title as plain strings.
    /// </summary>
    public class ModelObjectLink
    {
        public string Method { get; set; }
        public string Route { get; set; }
        public string Title { get; set; }
    }
}
