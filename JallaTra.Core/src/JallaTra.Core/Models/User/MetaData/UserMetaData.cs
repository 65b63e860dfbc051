/*
 * Wraps the per-user metadata under a single User field.
 */
namespace JallaTra.Core.Models
{
    public class UserMetaData
    {
        public UserMetaDataUser User { get; set; }
    }
}
