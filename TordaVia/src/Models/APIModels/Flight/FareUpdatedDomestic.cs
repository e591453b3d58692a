/*
 * Models the flight API's fare-update reply for Newtonsoft.Json. FareUpdated wraps a StatusDom and
 * a FareDetails. The FareDetails schedule holds departure and return segments, and each segment
 * has flights, fares and add-on lists. FareDetails and BaggageClz also compute values on each
 * read: a booking status with a default, a NIK requirement flag, the effective price, whether that
 * price differs from the total, and a baggage weight parsed from a name. Computed members marked
 * JsonIgnore are left out of serialized output.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace TordaVia.Models.APIModels.Flight {
    public class FareUpdated {
        [JsonProperty("status")]
        public StatusDom Status { get; set; }

        [JsonProperty("details")]
        public FareDetails Details { get; set; }
    }

    public class FareDetails {
        [JsonProperty("acDep")]
        public string AcDep { get; set; } = "";

        [JsonProperty("acRet")]
        public string AcRet { get; set; }

        [JsonProperty("org")]
        public string Org { get; set; }

        [JsonProperty("des")]
        public string Des { get; set; }

        [JsonProperty("flight")]
        public string Flight { get; set; }

        [JsonProperty("tgl_dep")]
        public string TglDep { get; set; }

        [JsonProperty("tgl_ret")]
        public string TglRet { get; set; }

        [JsonProperty("adt")]
        public long Adt { get; set; }

        [JsonProperty("chd")]
        public long Chd { get; set; }

        [JsonProperty("inf")]
        public long Inf { get; set; }

        /// <summary>
        /// BookStatus stays null unless the reply has bookStat. BookStat returns it when it has
        /// text and substitutes "issued" when it is null or empty, so BookStat is never empty.
        /// </summary>
        [JsonProperty("bookStat")] public string BookStatus { get; set; } = null;

        public string BookStat => !string.IsNullOrEmpty(BookStatus) ? BookStatus : "issued";

        [JsonProperty("bookNote")] public string BookNote { get; set; } = null;

        [JsonProperty("fare_id")]
        public string FareID { get; set; }

        [JsonProperty("TotalAmount")]
        public long TotalAmount { get; set; }

        [JsonProperty("NTA")]
        public long Nta { get; set; }

        [JsonProperty("schedule")]
        public FareSchedule Schedule { get; set; }

        [JsonProperty("EstimationPrice")]
        public double EstimationPrice { get; set; }
        
        [JsonProperty("bagFreeRet")]
        public string BagFreeRet { get; set; }
        
        [JsonProperty("bagFreeDep")]
        public string BagFreeDep { get; set; }
        
        [JsonProperty("nik_form")]
        public string NIKForm { get; set; } = null;
        /// <summary>
        /// True only for the exact string "1". Null, an absent key, "0" or any other text yields
        /// false.
        /// </summary>
        public bool IsNikRequired => NIKForm != null && NIKForm == "1";
        
        [JsonProperty("gff_form")]
        public string GFFForm { get; set; } = null;

        /// <summary>
        /// Takes EstimationPrice only when it is positive and below TotalAmount, otherwise
        /// TotalAmount. The chosen value is a double, so Convert.ToInt64 rounds to the nearest
        /// whole number, with halves going to even. Example: EstimationPrice 450000.6 with
        /// TotalAmount 500000 gives 450001, while EstimationPrice 0 or 520000 gives 500000.
        /// </summary>
        [JsonIgnore] public long RealPrice => System.Convert.ToInt64((EstimationPrice > 0) && (EstimationPrice < TotalAmount) ? EstimationPrice : TotalAmount);
        /// <summary>
        /// Uses the same test as RealPrice, so it is true exactly when RealPrice came from
        /// EstimationPrice rather than TotalAmount.
        /// </summary>
        [JsonIgnore] public bool CoretVisible => EstimationPrice > 0 && EstimationPrice < TotalAmount;
    }

    public class FareSchedule {
        [JsonProperty("departure")]
        public List<UpdatedFareObj> Departure { get; set; }

        [JsonProperty("return")]
        public List<UpdatedFareObj> Return { get; set; }
    }

    public class UpdatedFareObj {
        /// <summary>
        /// NullValueHandling.Ignore makes a JSON null skip the setter on read. Food, Tax, Durasi
        /// and FreeBags then keep their defaults (false or 0) instead of failing to take a null.
        /// Null members are also omitted on write.
        /// </summary>
        [JsonProperty("ac", NullValueHandling = NullValueHandling.Ignore)]
        public string Ac { get; set; }

        [JsonProperty("food", NullValueHandling = NullValueHandling.Ignore)]
        public bool Food { get; set; }

        [JsonProperty("tax", NullValueHandling = NullValueHandling.Ignore)]
        public bool Tax { get; set; }

        [JsonProperty("baggage", NullValueHandling = NullValueHandling.Ignore)]
        public string Baggage  { get; set; }

        [JsonProperty("durasi", NullValueHandling = NullValueHandling.Ignore)]
        public long Durasi { get; set; }

        [JsonProperty("bagfree", NullValueHandling = NullValueHandling.Ignore)]
        public long FreeBags { get; set; }

        [JsonProperty("Flights")]
        public List<FareFlight> Flights { get; set; }

        [JsonProperty("Fares")]
        public List<FareFare> Fares { get; set; }

        [JsonProperty("Additions")]
        public AdditionsFare Additions { get; set; }
    }

    public class AdditionsFare {
        /// <summary>
        /// Both keys use a list of inner lists of BaggageClz options.
        /// </summary>
        [JsonProperty("baggage")]
        public List<List<BaggageClz>> Addons { get; set; }

        [JsonProperty("medical")]
        public List<List<BaggageClz>> Medical { get; set; }
    }

    public class BaggageClz {
        [JsonProperty("code")]
        public string Code { get; set; }
        
        [JsonProperty("name")]
        public string Name { get; set; }
        
        [JsonProperty("fare")]
        public double Fare { get; set; }

        /// <summary>
        /// Lower-cases Name, keeps the text before the first "kg", and parses the digits found
        /// there. For example, "Bagasi 20 Kg" gives "bagasi 20 " and then 20, and "15kg + 5kg"
        /// gives 15. If no digits come before "kg", the string is empty and int.Parse throws
        /// FormatException. A null Name throws NullReferenceException.
        /// </summary>
        [JsonIgnore] public int Weight => int.Parse(new string(Name.ToLower().Split(new [] {"kg"}, System.StringSplitOptions.None)[0].Where(c => char.IsDigit(c)).ToArray()));

        /// <summary>
        /// Exposes Fare under the name BaggageClza uses, so both types offer Code, Weight and
        /// Price.
        /// </summary>
        [JsonIgnore] public double Price => this.Fare;
    }
    
    /// <summary>
    /// Has the same Code, Weight and Price members as BaggageClz, but reads them from bagcode,
    /// bagweight and bagfare. The weight arrives as a number instead of being parsed from a name.
    /// </summary>
    public class BaggageClza {
        [JsonProperty("bagcode")]
        public string Code { get; set; }
        
        [JsonProperty("bagweight")]
        public int Weight { get; set; }
        
        [JsonProperty("bagfare")]
        public double Price { get; set; }
    }

    public class FareFare {
        [JsonProperty("SubClass")]
        public string SubClass { get; set; }

        [JsonProperty("SeatAvb")]
        public long SeatAvb { get; set; }

        /// <summary>
        /// A null selection id is skipped on read, leaving the property null; the same holds for
        /// selectedIDret.
        /// </summary>
        [JsonProperty("selectedIDdep", NullValueHandling = NullValueHandling.Ignore)]
        public string SelectedIDdep { get; set; }

        [JsonProperty("NTA")]
        public long Nta { get; set; }

        [JsonProperty("selectedIDret", NullValueHandling = NullValueHandling.Ignore)]
        public string SelectedIDret { get; set; }
    }
}
