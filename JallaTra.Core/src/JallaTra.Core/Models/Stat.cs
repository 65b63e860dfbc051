/*
 * A named stat whose name and value are both stored as strings.
 */
namespace JallaTra.Core.Models
{
    public class Stat : ModelObject, IStat
    {
        public string name { get; set; }
        public string value { get; set; }
    }
}
