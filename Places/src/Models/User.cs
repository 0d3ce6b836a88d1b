/*
 * Login credentials serialized under lowercase username and password keys, plus a Token with no
 * JSON attribute.
 */
using Newtonsoft.Json;

namespace Places.Models
{
    public class User
    {
        [JsonProperty(PropertyName = "username")]
        public string UserName { get; set; }

        [JsonProperty(PropertyName = "password")]
        public string Password { get; set; }

        public Token Token { get; set; }
    }
}
