/*
 * Deserialization targets for the saved-address list response. Each AddressAddress carries its
 * fields at the top level plus a nested AddressAddressSub with region names and ids. The
 * UserAddress property converts one record into the app's UserAddress model. It nests a
 * LocationObj built from the sub-address and the top-level subdistrict id and postal code.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using TordaVia.ViewModels.Help;
namespace TordaVia.Models.APIModels.Product
{
    public class UserAddressResponseModel
    {
        [JsonProperty("status")]
        public ProductRespStatus Status { get; set; }

        [JsonProperty("details")]
        public AddressDetails Details { get; set; }
    }

    public class AddressDetails
    {
        [JsonProperty("addresses")]
        public List<AddressAddress> Addresses { get; set; }
    }

    /// <summary>
    /// Ids, subdistrict id and postal code are kept as strings. Lat and Lng stay untyped objects
    /// because their JSON type is not fixed here.
    /// </summary>
    public class AddressAddress
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("phone")]
        public string Phone { get; set; }

        [JsonProperty("detail")]
        public string Detail { get; set; }

        [JsonProperty("subdistrict_id")]
        public string SubdistrictId { get; set; }

        [JsonProperty("postalcode")]
        public string Postalcode { get; set; }

        [JsonProperty("flag")]
        public long Flag { get; set; }

        [JsonProperty("address")]
        public AddressAddressSub AddressSub { get; set; }
        
        [JsonProperty("lat")]
        public object Lat { get; set; }

        [JsonProperty("lng")]
        public object Lng { get; set; }

        /// <summary>
        /// Builds a fresh UserAddress on every read, so edits to the returned object are not
        /// written back here. JsonIgnore keeps it out of serialization. Only a Flag of 1 marks the
        /// address as primary. LabelProvPost joins province and postal code, e.g. "P, 12345".
        /// AddressSub must be present, because its members are read directly.
        /// </summary>
        [JsonIgnore]
        public UserAddress UserAddress => new UserAddress
        {
            Id = Id,
            IsPrimary = Flag == 1,
            NamaAlamat = Title,
            NamaPenerima = Name,
            DetailAlamat = Detail,
            KodePos = Postalcode,
            Phone = Phone,
            Location= new LocationObj{
                LabelProvPost = AddressSub.Province+", "+Postalcode,
                Id = SubdistrictId,
                City = AddressSub.City,
                Province = AddressSub.Province,
                SubDistric = AddressSub.Subdistrict
            }
        };
    }

    public class AddressAddressSub
    {
        [JsonProperty("subdistrict_id")]
        public string SubdistrictId { get; set; }

        [JsonProperty("subdistrict")]
        public string Subdistrict { get; set; }

        [JsonProperty("city_id")]
        public string CityId { get; set; }

        [JsonProperty("city")]
        public string City { get; set; }

        [JsonProperty("province_id")]
        public string ProvinceId { get; set; }

        [JsonProperty("province")]
        public string Province { get; set; }
    }
}
