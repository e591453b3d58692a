using Newtonsoft.Json;

namespace TordaVia.Models.APIModels.Login.PersonalProfile
{
    /// <summary>
    /// Reply of the personal and company profile edits.
    /// </summary>
    public class PersonalProfileResponse
    {
        [JsonProperty("status")]
        public StatusClass Status { get; set; }
    }
}
