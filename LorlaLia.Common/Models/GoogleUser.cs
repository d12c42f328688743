/*
 * Maps the snake-case JSON fields of Google's answer onto C# properties through JsonProperty, so
 * for example given_name and family_name arrive as GivenName and FamilyName.
 */
using Newtonsoft.Json;

namespace LorlaLia.Common.Models
{
    /// <summary>
    /// The JSON of Google's userinfo call.
    /// </summary>
    public class GoogleUser
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("given_name")]
        public string GivenName { get; set; }

        [JsonProperty("family_name")]
        public string FamilyName { get; set; }

        [JsonProperty("picture")]
        public string Picture { get; set; }
    }
}
