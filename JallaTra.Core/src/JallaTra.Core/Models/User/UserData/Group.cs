/*
 * A user-group membership: Pivot carries the user and group ids as strings. Group adds its numeric
 * id, name and two slug forms.
 */
namespace JallaTra.Core.Models
{
    public class Pivot
    {
        public string user_id { get; set; }
        public string group_id { get; set; }
    }

    public class Group
    {
        public long id { get; set; }
        public string name { get; set; }
        public Pivot pivot { get; set; }
        public string slug { get; set; }
        public string slug_legacy { get; set; }
    }
}
