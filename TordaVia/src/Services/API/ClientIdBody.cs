using Newtonsoft.Json;

namespace TordaVia.Services.API
{
    /// <summary>
    /// A request body holding only the client id, where other callers send new { client_id = ... }.
    /// </summary>
    public class ClientIdBody<T>
    {
        public ClientIdBody(T clientId)
        {
            ClientId = clientId;
        }

        [JsonProperty("client_id")]
        public T ClientId { get; set; }
    }
}
