/*
 * Holds the fields of a hotel booking request under short JSON keys, with date-only dates and a
 * title derived from a picker index. AddProp and AddRoom extend the query by serializing it to
 * JSON, reading that back as a string dictionary and adding entries. AddProp turns the result into
 * a new query, while AddRoom returns the dictionary.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace TordaVia.Models.Hotel
{
    /// <summary>
    /// Reads and writes dates in the yyyy-MM-dd pattern, so the time of day is dropped from Checkin
    /// and Checkout.
    /// </summary>
    class CustomDateTimeConverter : IsoDateTimeConverter
    {
        public CustomDateTimeConverter() : base()
        {
            base.DateTimeFormat = "yyyy-MM-dd";
        }
    }

    public class HotelBookingQuery : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        [JsonProperty("des")]
        public String Destination { get; set; }

        [JsonProperty("checkin"), JsonConverter(typeof(CustomDateTimeConverter))]
        public DateTime Checkin { get; set; }

        [JsonProperty("checkout"), JsonConverter(typeof(CustomDateTimeConverter))]
        public DateTime Checkout { get; set; }

        [JsonProperty("adt")]
        public long Adult { get; set; }

        [JsonProperty("chd")]
        public long Child { get; set; }

        [JsonProperty("room")]
        public long Room { get; set; }

        /// <summary>
        /// Index -1 gives an empty title, 0 gives MR and any other value gives MRS; because there
        /// is no setter, a title in incoming JSON is not read back.
        /// </summary>
        [JsonProperty("title")]
        public string GuestTitle {
            get
            {
                if (TitleIndex == -1)
                    return "";
                return (TitleIndex == 0) ? "MR" : "MRS";
            }
        }

        [JsonProperty("name")]
        public String GuestName { get; set; }

        [JsonProperty("note")]
        public String GuestNote { get; set; }

        /// <summary>
        /// Starts as an empty string, so GuestPhone does not read null until it is set; GuestPhone
        /// is the only property here that raises PropertyChanged.
        /// </summary>
        [JsonIgnore]
        private String _guestphone = "";

        [JsonProperty("phone_number")]
        public String GuestPhone {
            get
            {
                return _guestphone;
            }
            set
            {
                _guestphone = value;
                OnPropertyChanged();
            }
        }

        [JsonProperty("selected_id")]
        public String SelectedHotelId { get; set; }

        /// <summary>
        /// Left out of JSON, so a query copied by AddProp comes back with TitleIndex 0.
        /// </summary>
        [JsonIgnore]
        public int TitleIndex { get; set; }

        /// <summary>
        /// Returns a new query and leaves this one unchanged. Every mapped property is written even
        /// when null, so a key equal to one of their names, such as note, makes Dictionary.Add
        /// throw ArgumentException.
        /// </summary>
        public HotelBookingQuery AddProp(String key, String val)
        {
            var objs = new Dictionary<String, String>();
            objs = JsonConvert.DeserializeObject<Dictionary<String, String>>(
                JsonConvert.SerializeObject(this)
            );
            objs.Add(key, val);

            var resu = JsonConvert.DeserializeObject<HotelBookingQuery>(
                JsonConvert.SerializeObject(objs)
            );

            return resu;
        }

        /// <summary>
        /// Adds the pairs in the order data yields them; the first key that is already present
        /// throws.
        /// </summary>
        public HotelBookingQuery AddProp(Dictionary<String, String> data)
        {
            var objs = new Dictionary<String, String>();
            objs = JsonConvert.DeserializeObject<Dictionary<String, String>>(
                JsonConvert.SerializeObject(this)
            );
            foreach(var d in data)
                objs.Add(d.Key, d.Value);

            var resu = JsonConvert.DeserializeObject<HotelBookingQuery>(
                JsonConvert.SerializeObject(objs)
            );

            return resu;
        }

        /// <summary>
        /// Adds bed_1 for data[0], bed_2 for data[1] and so on, each holding that selector's
        /// Room.SelectedIDroom, so every Room must be non-null; an empty list returns only the
        /// query's own fields.
        /// </summary>
        public Dictionary<String, String> AddRoom(List<HotelRoomSelector> data)
        {
            var objs = new Dictionary<String, String>();
            objs = JsonConvert.DeserializeObject<Dictionary<String, String>>(
                JsonConvert.SerializeObject(this)
            );

            for (int i = 0; i < data.Count; i++)
                objs.Add("bed_" + (i + 1), data[i].Room.SelectedIDroom);

            return objs;
        }
    }
}
