// Part of the stand-in for the app's REST backend: the refund and rebook requests made on this run's flight
// transactions (/airlines/refund and /airlines/rebook add them; the reports and the rebook receipt read them).
using System;
using System.Collections.Generic;

namespace GrassApi
{
    /// <summary>
    /// A refund or rebook request on a flight transaction.
    /// </summary>
    public sealed class FlightRequestRecord
    {
        public long Id;
        public long TransactionId;
        /// <summary>
        /// The passengers asked for, by their id in the transaction's detail.
        /// </summary>
        public List<long> Passengers = new List<long>();
        /// <summary>
        /// The legs asked for: "d" departure, "r" return.
        /// </summary>
        public List<string> Legs = new List<string>();
        /// <summary>
        /// A refund's reason, or the flight numbers a rebook asks for.
        /// </summary>
        public string Reason;
        public string Status = "request-processed";
        public DateTime Created;
    }

    public sealed partial class Store
    {
        public List<FlightRequestRecord> FlightRefunds { get; } = new List<FlightRequestRecord>();
        public List<FlightRequestRecord> FlightRebooks { get; } = new List<FlightRequestRecord>();
    }
}
