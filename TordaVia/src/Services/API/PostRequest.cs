using Newtonsoft.Json;

namespace TordaVia.Services.API
{
    /// <summary>
    /// A request body of the client id and a transaction id, as the PPOB transaction detail call sends it.
    /// </summary>
    public class PostRequest<T1, T2>
    {
        public PostRequest(T1 clientId, T2 transactionId)
        {
            ClientId = clientId;
            TransactionId = transactionId;
        }

        [JsonProperty("client_id")]
        public T1 ClientId { get; set; }

        [JsonProperty("transaction_id")]
        public T2 TransactionId { get; set; }
    }
}
