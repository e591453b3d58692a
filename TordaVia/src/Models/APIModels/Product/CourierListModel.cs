/*
 * Deserialization targets for the courier list response and for the location pickers.
 * CourierListModel holds one CourierDetail per courier. Each courier holds service-level costs,
 * and each cost becomes a CourierCostCost. CourierCostCost adds display-only members: a colour
 * derived from the price, and a delivery estimate computed from the raw etd text against the
 * device clock. Name and ServiceName on the cost carry no JSON mapping, so calling code has to
 * fill them in. LocationSelectorModel is the raw location record, and LocationObj is the flattened
 * form that the address screens build and display.
 */
using System.ComponentModel;
using Newtonsoft.Json;
using Xamarin.Forms;
using System.Collections.Generic;
using Prism;
using Prism.Ioc;
using Xamarin.Essentials;
using Prism.Mvvm;
using System;
using Plugin.Multilingual;

namespace TordaVia.Models.APIModels.Product
{
    public class CourierListModel
    {
        [JsonProperty("status")]
        public ProductRespStatus Status { get; set; }

        [JsonProperty("details")]
        public List<CourierDetail> Details { get; set; }
    }

    public class CourierDetail
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("costs")]
        public List<CourierDetailCost> Costs { get; set; }
    }
    
    public class CourierDetailCost
    {
        [JsonProperty("service")]
        public string Service { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("cost")]
        public List<CourierCostCost> Cost { get; set; }
    }

    public class CourierCostCost
    {
        [JsonProperty("value")]
        public long Value { get; set; }
        /// <summary>
        /// A value below 1 (zero or negative) takes the "Primary" colour from the application
        /// resources, and any positive cost is red. This getter needs Application.Current, so it
        /// only works inside a running Xamarin.Forms app.
        /// </summary>
        public Color Warna => Value<1?(Color)Application.Current.Resources["Primary"]:Color.Red;

        [JsonProperty("etd")]
        public string Etd { get; set; }
        /// <summary>
        /// Turns the etd range into a calendar-based estimate, counted from DateTime.Now and
        /// formatted "dd MMM" in the current culture. "2-3" gives the dates two and three days out.
        /// "1-2" gives the next-day wording plus the date two days out. "3" gives the single date
        /// three days out. Any part that is not an integer falls back to echoing the raw etd
        /// followed by "hari".
        /// </summary>
        public string EtdFriendly { get {
            string text;
            try
            {
                // Split always returns at least one element, so the final else branch is reached
                // only for three or more parts, e.g. "1-2-3".
                string[] arrEtd = Etd.Split('-');
                if(arrEtd.Length==2){
                    int etd1, etd2;
                    if(int.TryParse(arrEtd[0].Trim(), out etd1) && int.TryParse(arrEtd[1].Trim(), out etd2)){
                        var etd1Date = DateTime.Now.AddDays(etd1);
                        var etd2Date = DateTime.Now.AddDays(etd2);
                        // Only the lower bound is checked for the next-day wording. A range like
                        // "1-1" still prints the upper date.
                        if(etd1 == 1){
                            text = "Estimasi tiba besok - "+etd2Date.ToString("dd MMM");
                        }else{
                            text = "Estimasi tiba "+etd1Date.ToString("dd MMM") +" - "+ etd2Date.ToString("dd MMM");
                        }
                    }else{
                        text = "Estimasi tiba "+ (Etd)+ " hari";
                    }
                }else if(arrEtd.Length==1){
                    int etd;
                    if(int.TryParse(arrEtd[0].Trim(), out etd)){
                        if(etd == 1){
                            text = "Estimasi tiba besok";
                        }else{
                            var etdDate = DateTime.Now.AddDays(etd);
                            text = "Estimasi tiba "+ etdDate.ToString("dd MMM");
                        }
                    }else{
                        text = "Estimasi tiba "+ (Etd)+ " hari";
                    }
                }else{
                    text = "Estimasi tiba "+ (Etd)+ " hari";
                }

            }
            catch
            {
                text = "Estimasi tiba "+ (Etd)+ " hari";
            }
            
            return text;
        } }

        [JsonProperty("note")]
        public string Note { get; set; }

        [JsonProperty("fare_courier_id")]
        public long FareCourierId { get; set; }

        /// <summary>
        /// Not mapped from JSON. These two stay null until the caller assigns them.
        /// </summary>
        public string Name { get; set; }
        public string ServiceName { get; set; }
    }

    /// <summary>
    /// Province and city ids come in as strings, while the record id is a number.
    /// </summary>
    public class LocationSelectorModel
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("province_id")]
        public string ProvinceId { get; set; }

        [JsonProperty("city_id")]
        public string CityId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
    }

    /// <summary>
    /// Flattened location used by UserAddress and the selectors. The Id holds the subdistrict id as
    /// a string.
    /// </summary>
    public class LocationObj
    {
        public string LabelProvince { get; set; }
        /// <summary>
        /// Recomputed on every read from the current values. With SubDistric "A" and City "B" it
        /// yields "A, B", and null parts become empty text.
        /// </summary>
        public string LabelCity => this.SubDistric+", "+this.City;
        public string LabelProvPost { get; set; }
        public string Province { get; set; }
        public string City { get; set; }
        public string SubDistric { get; set; }
        public string Id { get; set; }
    }
}
