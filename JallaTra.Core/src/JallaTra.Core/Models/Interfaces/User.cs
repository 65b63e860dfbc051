/*
 * An account model with username, group and session key; ToString shows only the username and
 * group.
 */
using Newtonsoft.Json;

namespace JallaTra.Core.Models
{
    public class User : ModelObject, IUser
    {
        public string Username { get; set; }
        public int GroupId { get; set; }
        public string SessionKey { get; set; }

        public override string ToString()
        {
            // SessionKey is left out of this text.
            return $"[User: Username={Username}, GroupId={GroupId}]";
        }
    }
}
