/*
 * Lists of strings for email subscriptions and sports, bound by the snake_case names.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace JallaTra.Core.Models
{
    public class UserMetaDataUser
    {
        public List<string> email_subs { get; set; }
        public List<string> sports { get; set; }
    }
}
