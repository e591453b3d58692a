/*
 * One seat in a train wagon layout, with its position, class and wagon data, a link to the
 * TravelerSeat that owns it, and selection flags.
 */
using System;
using Newtonsoft.Json;

namespace TordaVia.Models.Train
{
    public class Seat
    {
        public bool Available { get; set; }
        public long Index { get; set; }
        public long Type { get; set; }
        public string Label { get; set; }
        public string SeatColumn { get; set; }
        public long SeatRow { get; set; }
        public string Class { get; set; }
        public string WagonKode { get; set; }
        /// <summary>
        /// Returns an empty string when WagonKode is null, instead of passing null to
        /// Utils.TrainClassReadable.
        /// </summary>
        public string WagonKodeReadable
        {
            get
            {
                return WagonKode == null ? "" : Utils.Utils.TrainClassReadable(WagonKode);
            }
        }
        public string WagonNo { get; set; }
        public long WagonNoInt { get; set; }
        /// <summary>
        /// Excluded from JSON because TravelerSeat.Seat points back to this seat, and following
        /// both links would loop; OwnerId is still serialized.
        /// </summary>
        [JsonIgnore]
        public TordaVia.Models.Train.TravelerSeat Owner { get; set; }
        public int OwnerId { get; set; }
        public bool IsSelected { get; set; }
        public bool IsActive { get; set; }

        public double PosY { get; set; }
        public int Wagon { get; set; }
    }
}
