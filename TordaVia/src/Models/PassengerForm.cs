using System.Collections.Generic;
using Newtonsoft.Json;
using TordaVia.Resources;

namespace TordaVia.Models
{
    /// <summary>
    /// Passenger counts of a search form, bound to the steppers of its passenger popup. AdultF
    /// counts female adults where a form asks for them (Pelni).
    /// </summary>
    public class PassengerForm
    {
        public int Adult { get; set; }
        public int AdultF { get; set; }
        public int Child { get; set; }
        public int Baby { get; set; }
        public bool IsPelni { get; set; }

        /// <summary>
        /// For example "2 Dewasa, 1 Bayi"; counts of zero are left out.
        /// </summary>
        [JsonIgnore]
        public string PassengerLabel
        {
            get
            {
                var parts = new List<string>();
                if (Adult + AdultF > 0)
                    parts.Add($"{Adult + AdultF} {AppResource.FormAdult}");
                if (Child > 0)
                    parts.Add($"{Child} {AppResource.FormChild}");
                if (Baby > 0)
                    parts.Add($"{Baby} {AppResource.FormBaby}");
                return string.Join(", ", parts);
            }
        }
    }
}
