/*
 * Newtonsoft.Json model for copywriting material: a named group of items, each with a title, a URL
 * and text blocks. Read-only properties append referral data to the URL and, when a debugger is
 * attached, pad the text.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Xamarin.Forms;
using TordaVia.Services;

namespace TordaVia.Models.Academy
{
    public class CopyritingModel
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("materi")]
        public List<Materi> Materi { get; set; }
    }

    public class Materi
    {
        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }

        /// <summary>
        /// Appends ref (the upline's username for role "sub", the user's own username otherwise)
        /// and nohp (the user's own phone in both cases). Replace collapses a doubled slash, so Url
        /// "site/page/" with username "u" and phone "p" gives "site/page/?ref=u&amp;nohp=p". Design
        /// mode returns Url unchanged.
        /// </summary>
        public string UrlWitRef => Xamarin.Forms.DesignMode.IsDesignModeEnabled ? Url :
                                   Constants.Me.Role.Equals("sub") ? (Url + "/?ref=" + Constants.Me.Upline.Username).Replace("//?", "/?") + "&nohp=" + Constants.Me.PhoneNumber :
                                   (Url + "/?ref=" + Constants.Me.Username).Replace("//?", "/?") + "&nohp=" + Constants.Me.PhoneNumber;

        [JsonProperty("content")]
        public List<string> Contentd { get; set; }

        /// <summary>
        /// With a debugger attached, each block gets a fixed dummy paragraph appended; otherwise
        /// Contentd is returned as is.
        /// </summary>
        [JsonIgnore]
        public List<string> Content => Debugger.IsAttached ? Contentd.Select(c => c + "\n\n" +
            "--- DUMMY TEXT ---\n" +
                "Yes. This tool is mainly intended for mobile operators. It has been integrated into an existing cockpit that already includes internet performance statistics" +
                " from all operators in a country, as well as access to speed-test results and coverage data. These data can be visualized by applying filters by technology " +
                "(no coverage, 2G, 3G, 4G, 4G+, 5G) over a configurable period (only the last 2 months for example). It's a great tool to track the deployment of new technology," +
                " monitor competitors and identify poor signal coverage areas.").ToList() : Contentd;
    }
}
