/*
 * A list of hotel search items that also carries a header and a deletable flag.
 */
using System.Collections.Generic;
using TordaVia.Models.Hotel;

namespace TordaVia.Views.Hotel
{
    public class InitListGroup : List<HotelSearchItem>
    {
        public string Header { get; set; }
        public bool IsDeletable { get; set; }

        /// <summary>
        /// Returns this same list, not a copy, so edits through Items change the group.
        /// </summary>
        public List<HotelSearchItem> Items => this;
    }
}
