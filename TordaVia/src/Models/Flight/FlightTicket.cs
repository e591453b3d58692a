/*
 * Builds one displayable flight offer from a domestic or an international search result. Both
 * constructors need at least one leg. Each one copies the first leg's departure and the last leg's
 * arrival, joins the leg flight numbers, picks a shown price and a struck-through price, counts
 * stops and formats the total time in hours and minutes. Both also change the passed object: the
 * domestic one pads and replaces its fare groups and stamps fare details onto each leg, and the
 * international one gives every leg the first fare.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TordaVia.Models.APIModels.Flight;
using TordaVia.Services;

namespace TordaVia.Models.Flight
{
    public class FlightTicket
    {
        public FlightTicket() { }
        public FlightTicket(FlightObjDom flight)
        {
            IsDomestic = true;
            BoardingTime = flight.Flights[0].Etd;
            DepartureTime = flight.Flights[flight.Flights.Count - 1].Eta;
            BoardingAirport = flight.Flights[0].Std;
            DepartureAirport = flight.Flights[flight.Flights.Count - 1].Sta;
            AirlineCode = flight.Flights[0].AirlineCode;
            AirlineNumber = flight.Flights[0].FlightNo;
            AirlineLogo = Constants.GetAirlineLogo(AirlineCode);
            FlightNo = "";

            // With fewer fare groups than legs, the leading legs get placeholder groups. Each one
            // is built from Clone of the first group, keeps only its first fare, has its prices
            // zeroed and IsEmpty set. The first original group goes last. Example: 3 legs and 1
            // group give [empty, empty, original]; any other original groups are dropped.
            if (flight.Fares.Count < flight.Flights.Count)
            {
                var jj = flight.Flights.Count - flight.Fares.Count;
                var fltl = new List<List<FareDom>>();
                for (var kk = 0; kk < jj; kk++)
                {
                    var fltt = ViewModels.Flight.FlightSearchPageViewModel.Clone(flight.Fares[0]);
                    var fld = fltt[0];
                    fld.EstimationPrice = 0;
                    fld.TotalFare = 0;
                    fld.SelectedIDdep = "";
                    fld.SelectedIDRet = "";
                    fld.IsEmpty = true;
                    fltt.Clear();
                    fltt.Add(fld);
                    fltl.Add(fltt);
                }
                fltl.Add(flight.Fares[0]);
                flight.Fares = fltl;
            }
            // Sums the first fare of each non-empty group twice, once as EstimationPrice and once
            // as TotalFare rounded up; placeholders add zero to both.
            long totalPrice = 0;
            long totalPriceCalculated = 0;
            foreach (var flightDom in flight.Fares)
            {
                if (flightDom.Count != 0)
                {
                    totalPrice += flightDom[0].EstimationPrice;
                    totalPriceCalculated += (long)Math.Ceiling(flightDom[0].TotalFare);
                }
            }
            // The estimate sum is shown when above 1, otherwise the rounded total sum. The struck
            // rupiah text is filled only when the estimate is used and differs from the total.
            // Example: estimates 450000 against totals 500000 give Price 450000 and a struck
            // 500000.
            Price = totalPrice > 1 ? totalPrice : totalPriceCalculated;
            PriceCoret = Price == totalPriceCalculated || totalPrice < 1 ? "" : totalPriceCalculated.ToString("C", CultureInfo.GetCultureInfo("id-ID"));
            PriceCoretNum = Price == totalPriceCalculated || totalPrice < 1 ? totalPriceCalculated : totalPriceCalculated;

            DateTime lastDt = DateTime.MinValue;
            // Duration adds each leg's Durasi plus the gap from the previous arrival to this
            // departure, so 90 and 60 minute legs with a 45 minute layover give 195. FreeBag ends
            // as the last leg's value.
            foreach (var flightDom in flight.Flights.ToList())
            {
                FlightNo += flightDom.FlightNo + ",";
                FreeBag = flightDom.FreeBaggage;
                Duration += flightDom.Durasi;
                if (lastDt != DateTime.MinValue)
                {
                    var cd = flightDom.Etd - lastDt;
                    Duration += cd.Minutes + cd.Hours * 60 + cd.Days * 24 * 60;
                }
                lastDt = flightDom.Eta;
                // Fare groups line up with legs by index, so Fares needs an entry for every leg,
                // which the padding above provides when groups were fewer. A leg with an empty
                // group is logged and left out of FlightsDom.
                var indx = flight.Flights.IndexOf(flightDom);
                var fx = flight.Fares[indx];
                if (fx.Count > 0)
                {
                    fx[0].IsSelected = true;
                    flightDom.Fares = fx.Select(c => { c.Ac = flightDom.AirlineCode; return c; }).ToList();
                    flightDom.Fares = fx.Select(c => { c.FlightNo = flightDom.FlightNo; return c; }).ToList();
                    flightDom.Fares = fx.Select(c => { c.ClassLabel = Constants.AcToName(c.Ac, c.SubClass); return c; }).ToList();
                    flightDom.SelectedPrice = flightDom.Fares[0].RealPrice;
                    flightDom.AirlineLogo = Constants.GetAirlineLogo(flightDom.AirlineCode);
                    FlightsDom.Add(flightDom);
                }
                else Console.WriteLine("FARES <0:: " + Newtonsoft.Json.JsonConvert.SerializeObject(fx));
            }
            StopsAirport = "";
            // A single leg counts 0 stops when Transit is 0, otherwise 1 with the transit count in
            // the label. With several legs, the label counts legs minus one while Stops holds the
            // leg count, e.g. 3 legs give "2 kali Transit" and 3.
            if (flight.Flights.Count == 1)
            {
                if (flight.Flights[0].Transit == 0)
                {
                    StopsAirport = "Langsung";
                    Stops = 0;
                }
                else
                {
                    StopsAirport = flight.Flights[0].Transit + " stop";
                    Stops = 1;
                }
            }
            else
            {
                StopsAirport = (flight.Flights.Count - 1) + " kali Transit";
                Stops = flight.Flights.Count;
            }

            AirlineName = flight.Flights[0].AirlineName;
            FlightNo = System.Text.RegularExpressions.Regex.Replace(FlightNo, @",+$", string.Empty);

            // Days are folded into hours: 1570 minutes gives "26jam 10mnt " and 130 gives "2jam
            // 10mnt "; zero parts are omitted.
            var dur = TimeSpan.FromMinutes(Duration);
            FlightTime = (dur.Days < 1 ? "" : (dur.Days * 24 + dur.Hours).ToString() + "jam ") +
                         (dur.Hours < 1 ? "" : dur.Days < 1 ? dur.Hours + "jam " : "") + (dur.Minutes < 1 ? "" : dur.Minutes + "mnt ");
        }

        public FlightTicket(FlightObjIntl flight)
        {
            IsDomestic = false;
            BoardingTime = flight.Flights[0].Etd;
            DepartureTime = flight.Flights[flight.Flights.Count - 1].Eta;
            BoardingAirport = flight.Flights[0].Std;
            DepartureAirport = flight.Flights[flight.Flights.Count - 1].Sta;
            Stops = flight.Flights.Count;
            StopsAirport = Stops == 1 ? "Langsung" : (Stops - 1) + " kali transit";
            AirlineCode = flight.Ac;
            var inc = new List<string>();
            if (flight.Tax) inc.Add("Tax");
            if (flight.Food) inc.Add("Food");
            if (!string.IsNullOrEmpty(flight.Baggage)) inc.Add("Baggage " + flight.Baggage);
            Includes = string.Join(", ", inc);
            // The estimate is shown only when above 1 and below TotalFare, otherwise TotalFare.
            // The struck text and number are set only when they differ, with "Rp" replaced by "IDR
            // ".
            Price = flight.Fares[0].EstimationPrice > 1 && flight.Fares[0].EstimationPrice < flight.Fares[0].TotalFare ? flight.Fares[0].EstimationPrice : flight.Fares[0].TotalFare;
            PriceCoret = Price == flight.Fares[0].TotalFare ? "" : flight.Fares[0].TotalFare.ToString("C", CultureInfo.GetCultureInfo("id-ID")).Replace("Rp", "IDR ");
            PriceCoretNum = Price == flight.Fares[0].TotalFare ? 0 : flight.Fares[0].TotalFare;
            FlightNo = "";
            foreach (var flightIntl in flight.Flights)
            {
                FlightNo += flightIntl.FlightNo + ",";
                // Every leg receives the same first fare entry, and the ticket logo is taken from
                // the first leg.
                flightIntl.Fares = flight.Fares[0];
                flightIntl.AirlineLogo = Constants.GetAirlineLogo(flightIntl.Ac);
                FlightsIntl.Add(flightIntl);
                if (AirlineLogo == null) AirlineLogo = Constants.GetAirlineLogo(flightIntl.Ac);
            }
            AirlineName = flight.Flights[0].AirlineName;
            FlightNo = System.Text.RegularExpressions.Regex.Replace(FlightNo, @",+$", string.Empty); 
            var flightIntlDur = getIntlDuration(flight.Flights);
            Duration = System.Convert.ToInt64(flightIntlDur.TotalMinutes);
            // Uses whole hours, then removes zero parts: 150 minutes gives " 2jam 30mnt", 45 gives
            // " 45mnt" and 120 gives " 2jam".
            FlightTime = string.Format(" {0}jam {1}mnt", (int)flightIntlDur.TotalHours, flightIntlDur.Minutes).Replace(" 0jam ", " ").Replace(" 0mnt", "");
            FlightObjIntl = flight;
        }
        /// <summary>
        /// The arrival-minus-departure terms cancel, so each leg adds exactly its Dur; the gaps
        /// between one leg's arrival and the next leg's departure are added at the end. Example:
        /// legs with Dur 90 and 120 and a 60 minute layover give 270 minutes. An empty list gives
        /// zero. If anything throws, the sum so far is returned without the gaps.
        /// </summary>
        public static TimeSpan getIntlDuration(List<FlightIntl> data)
        {
            var totalDur = 0;
            var totalDurGap = 0;
            try
            {
                for (var i = 0; i < data.Count; i++)
                {
                    var f = data[i];
                    var dtStart = f.Etd;
                    var dtFinish = f.Eta;

                    var dar1 = (int)(dtFinish - dtStart).TotalMinutes;
                    var dar = dar1 - f.Dur;
                    if (i < data.Count - 1)
                    {
                        var dnxtStart = data[i + 1].Etd;
                        totalDurGap += (int)(dnxtStart - dtFinish).TotalMinutes;
                    }
                    var teffd = (int)(dtFinish - dtStart).TotalMinutes;
                    totalDur += teffd - dar;
                }
                totalDur += totalDurGap;
            }
            catch (Exception)
            {
            }
            return TimeSpan.FromMinutes(totalDur);
        }
        /// <summary>
        /// Same per-leg arithmetic as above, so the result equals the leg's Dur in minutes.
        /// </summary>
        public static TimeSpan getIntlFlightDur(FlightIntl flight)
        {
            var totalDur = 0;
            var dtStart = flight.Etd;
            var dtFinish = flight.Eta;
            var dar1 = (int)(dtFinish - dtStart).TotalMinutes;
            var dar = dar1 - flight.Dur;
            var teffd = (int)(dtFinish - dtStart).TotalMinutes;
            totalDur += teffd - dar;
            return TimeSpan.FromMinutes(totalDur);
        }

        public DateTime BoardingTime { get; set; }
        public DateTime DepartureTime { get; set; }
        public string BoardingAirport { get; set; }
        public string DepartureAirport { get; set; }
        public string FlightTime { get; set; }
        public int Stops { get; set; }
        public long Duration { get; set; }
        public bool IsDomestic { get; set; }
        public string StopsAirport { get; set; }
        public long Price { get; set; }
        public string PriceCoret { get; set; }
        public double PriceCoretNum { get; set; }
        public string AirlineLogo { get; set; }
        public string AirlineCode { get; set; }
        public string AirlineNumber { get; set; }
        public string FlightNo { get; set; }
        public List<FlightDom> FlightsDom { get; set; } = new List<FlightDom>();
        public List<FlightIntl> FlightsIntl { get; set; } = new List<FlightIntl>();
        public string Includes { get; set; }
        public string FlightClass { get; set; }
        public string FlightOriAc { get; set; }
        public string AirlineName { get; set; }
        public int FreeBag { get; set; }
        public FlightTicket ReturnTicket { get; set; }
        public FlightObjIntl FlightObjIntl { get; set; }
        public FlightObjDom FlightObjDom { get; set; }
    }
}
