using Newtonsoft.Json;

namespace TordaVia.Services.API
{
    /// <summary>
    /// A request body holding only a product id, as the stockist product detail call sends it.
    /// </summary>
    public class ProductIdBody<T>
    {
        public ProductIdBody(T productId)
        {
            ProductId = productId;
        }

        [JsonProperty("product_id")]
        public T ProductId { get; set; }
    }
}
