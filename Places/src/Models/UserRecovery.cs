/*
 * Carries one mail address, serialized under the "mail" key.
 */
using Newtonsoft.Json;

namespace Places.Models
{
    public class UserRecovery
    {
        [JsonProperty(PropertyName = "mail")]
        public string Mail { get; set; }
    }
}
