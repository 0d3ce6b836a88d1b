/*
 * Registration data serialized with camelCase JSON keys: login, first and last name, password,
 * phone and language key.
 */
using Newtonsoft.Json;

namespace Places.Models
{
    public class UserRegister
    {
        [JsonProperty(PropertyName = "login")]
        public string login { get; set; }

        [JsonProperty(PropertyName = "firstName")]
        public string FirstName { get; set; }

        [JsonProperty(PropertyName = "lastName")]
        public string LastName { get; set; }

        [JsonProperty(PropertyName = "password")]
        public string Password { get; set; }

        [JsonProperty(PropertyName = "phone")]
        public string Phone { get; set; }

        [JsonProperty(PropertyName = "langKey")]
        public string LangKey { get; set; }
    }
}
