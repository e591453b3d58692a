using Newtonsoft.Json;

namespace TordaVia.Services.API
{
    /// <summary>
    /// The body of /locations/update: the user's client id and position.
    /// </summary>
    public class LocationModel
    {
        public LocationModel(string clientId, string latitude, string longitude)
        {
            ClientId = clientId;
            Latitude = latitude;
            Longitude = longitude;
        }

        [JsonProperty("client_id")]
        public string ClientId { get; set; }

        [JsonProperty("latitude")]
        public string Latitude { get; set; }

        [JsonProperty("longitude")]
        public string Longitude { get; set; }
    }
}
