/*
 * Newtonsoft.Json model of a saved traveler with identity documents, plus a projection into the
 * app's FlightTraveler booking form. Birth, issue and expiry dates travel as strings and are
 * exposed as DateTime through parse-or-MinValue wrappers. FliTraveler builds a fresh object on
 * every read. It maps title text to an index, takes the first "pas" document for passport country
 * and validity, and looks up picker positions in Constants.Nationlities.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json;
using TordaVia.Services;
using System.Linq;
using TordaVia.Models.Flight;

namespace TordaVia.Models.APIModels.Flight
{
    public class MyTraveler
    {
        [JsonProperty("id")] public long? Id { get; set; }

        [JsonProperty("title")] public string Title { get; set; }

        [JsonProperty("name")] public string Name { get; set; }

        [JsonProperty("birth_date")] public string BirthDates { get; set; }

        /// <summary>
        /// DateTime.Parse uses the current culture, and null or unparsable text lands in the catch
        /// and yields DateTime.MinValue. The setter writes value.ToString(), also
        /// culture-formatted, so reading the value back relies on the same culture.
        /// </summary>
        [JsonIgnore] public DateTime BirthDate
        {
            get
            {
                try
                {
                    return DateTime.Parse(BirthDates);
                }
                catch { }
                return DateTime.MinValue;  
            }
            set => BirthDates = value.ToString();
        }

        [JsonProperty("nationality_id")] public string NationalityId { get; set; }

        [JsonProperty("phone_number")] public string PhoneNumber { get; set; }

        [JsonProperty("email")] public string Email { get; set; }

        [JsonProperty("details")] public List<TravelersDetail> Details { get; set; }

        /// <summary>
        /// With no details this gives "...". Otherwise it returns the first detail with a non-empty
        /// Number, or "..." when none has one.
        /// </summary>
        [JsonIgnore]
        public string WhichId => Details.Count < 1 ? "..." :
            Details.FirstOrDefault(x => !String.IsNullOrEmpty(x.Number))?.Number ?? "...";

        /// <summary>
        /// Title null maps to -1, "MR" to 0, "MRS" to 1 and any other text to 2. Each nationality
        /// is paired with index+1, so a miss yields FirstOrDefault's 0 and then -1. For example, a
        /// match at list index 3 gives 4-1=3, and an empty NationalityId searches for "ID". With no
        /// "pas" detail, the passport country defaults to "ID" and validity to one year from now.
        /// </summary>
        [JsonIgnore]
        public FlightTraveler FliTraveler => new FlightTraveler()
        {
            Title = Title == null ? -1 : (Title ?? "")
                    .Equals("MR") ? 0 : (Title ?? "").Equals("MRS") ? 1 : 2,
            Name = Name,
            Nationality = new Constants.Nationality()
            {
                Code = NationalityId,
                Name = "...",
            },
            PassCountry = new Constants.Nationality()
            {
                Code = Details.FirstOrDefault(x => x.TipeId.Equals("pas")) == null ? "ID" :
                Details.FirstOrDefault(x => x.TipeId.Equals("pas")).CountryIssued,
                Name = "...",
            },
            SelectedNat = (Constants.Nationlities.Select((value, index) => new
            {
                value,
                index
            }).Where(pair => pair.value.Code.Equals(String.IsNullOrEmpty(NationalityId) ? "ID" :
                NationalityId)).Select(pair => pair.index + 1).FirstOrDefault()) - 1,
            SelectedPassNat = (Constants.Nationlities.Select((value, index) => new
            {
                value,
                index
            }).Where(pair => pair.value.Code.Equals(Details.FirstOrDefault(x => x.TipeId.Equals("pas")) == null ? "ID" :
                Details.FirstOrDefault(x => x.TipeId.Equals("pas")).CountryIssued)).Select(pair => pair.index + 1).FirstOrDefault()) - 1,
            PassValidity = Details.FirstOrDefault(x => x.TipeId.Equals("pas")) == null ? DateTime.Now.AddYears(1) :
                Details.FirstOrDefault(x => x.TipeId.Equals("pas")).DateExpired,
            Birthday = BirthDate,
            Phone = PhoneNumber,
        };
    }

    /// <summary>
    /// One identity document. TipeId holds the JSON "type" value, and "pas" is what FliTraveler
    /// treats as a passport.
    /// </summary>
    public class TravelersDetail
    {
        [JsonProperty("id")] public long? Id { get; set; }

        [JsonProperty("type")] public string TipeId{ get; set; }

        [JsonProperty("number")] public string Number { get; set; }

        [JsonProperty("country_issued")] public string CountryIssued { get; set; }

        [JsonProperty("date_issued")] public string DateIssueds { get; set; }

        /// <summary>
        /// Uses the same parse-or-MinValue wrapper as BirthDate.
        /// </summary>
        [JsonIgnore] public DateTime DateIssued {
            get
            {
                try
                {
                    return DateTime.Parse(DateIssueds);
                }
                catch { }
                return DateTime.MinValue;
            }
            set => DateIssueds = value.ToString();
        }

        [JsonProperty("date_expired")] public string DateExpireds { get; set; }

        [JsonIgnore]
        public DateTime DateExpired
        {
            get
            {
                try
                {
                    return DateTime.Parse(DateExpireds);
                }
                catch { }
                return DateTime.MinValue;
            }
            set => DateExpireds = value.ToString();
        }
    }
}
