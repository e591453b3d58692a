/*
 * Deserialization targets for the cart response, read with Newtonsoft.Json. ProductCartModel wraps
 * the shared ProductRespStatus and a ProductCartDetails. The details hold the cart lines, the
 * amount, the add-ons, the member options, a register flag and the pickup settings. Most
 * properties map to snake_case JSON keys through JsonProperty. The pickup classes have no
 * attributes, so their JSON keys must match the property names. CartProductDetail describes a
 * single product inside a cart entry and reuses ProductPhotoPath for its images.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace TordaVia.Models.APIModels.Product
{
    public class ProductCartModel
    {
        [JsonProperty("status")]
        public ProductRespStatus Status { get; set; }

        [JsonProperty("details")]
        public ProductCartDetails Details { get; set; }
    }

    /// <summary>
    /// The lists here stay null when their key is missing from the JSON. Consumers should check for
    /// null before iterating.
    /// </summary>
    public class ProductCartDetails
    {
        [JsonProperty("carts")]
        public List<ProductCart> Carts { get; set; }
        
        [JsonProperty("amount")]
        public double Amount { get; set; }

        [JsonProperty("add_on")]
        public List<ProductCartAddOn> AddOn { get; set; }

        [JsonProperty("member")]
        public List<ProductCartMember> Member { get; set; }

        [JsonProperty("register")]
        public int Register { get; set; }

        /// <summary>
        /// No JsonProperty is set here, so Newtonsoft.Json binds this to the "pickupable" key by
        /// property name.
        /// </summary>
        public ProductOrderPickupable pickupable {get;set;}
    }
    /// <summary>
    /// One pickup location offered with the cart, bound by property name. The id and subdistrict_id
    /// fields are ints here, while the address models in the other response use strings for the
    /// same kind of ids.
    /// </summary>
    public class PickupAddress
    {
        public string phone {get;set;}
        public int id {get;set;}
        public int subdistrict_id {get;set;}
        public string detail {get;set;}
        public string name {get;set;}
        public int cost {get;set;}
    }

    /// <summary>
    /// Pickup settings returned with the cart: a status code plus the list of locations where the
    /// order can be collected.
    /// </summary>
    public class ProductOrderPickupable{
        public int status {get;set;}
        //status 1 enable
        public System.Collections.Generic.List<PickupAddress> address {get;set;}
        /// <summary>
        /// Only a status of exactly 1 counts as pickable. Values such as 0 or 2 give false.
        /// </summary>
        public bool IsPickable => status==1;
    }
    public class ProductCartAddOn
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("real_price")]
        public long RealPrice { get; set; }

        [JsonProperty("quantity")]
        public long Quantity { get; set; }
    }

    public class ProductCartMember
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("desc")]
        public string Desc { get; set; }

        [JsonProperty("price")]
        public long Price { get; set; }

        [JsonProperty("cost")]
        public long Cost { get; set; }
    }

    public class CartProductDetail
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        /// <summary>
        /// Kept as a raw string bound by name, with no conversion to bool.
        /// </summary>
        public string is_kitting { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("specification")]
        public string Specification { get; set; }

        [JsonProperty("stock")]
        public long Stock { get; set; }

        [JsonProperty("normal_price")]
        public double NormalPrice { get; set; }

        [JsonProperty("real_price")]
        public double RealPrice { get; set; }

        [JsonProperty("point")]
        public long Point { get; set; }

        [JsonProperty("weight")]
        public double Weight { get; set; }

        [JsonProperty("term")]
        public object Term { get; set; }

        [JsonProperty("confirmed")]
        public long Confirmed { get; set; }

        [JsonProperty("open")]
        public long Open { get; set; }

        [JsonProperty("suspended")]
        public long Suspended { get; set; }

        [JsonProperty("photo_path")]
        public ProductPhotoPath PhotoPath { get; set; }
    }

}
