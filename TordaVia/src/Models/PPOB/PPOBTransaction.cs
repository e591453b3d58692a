/*
 * Records one transaction: an id, product name, price and date, one of six Types and one of three
 * Statuses. A new record's enums start at their first members, Pulsa and Pending.
 */
using System;
namespace TordaVia.Models.PPOB
{
    public class PPOBTransaction
    {
        public enum Types { Pulsa, Listrik, BPJS, PAM, Multifinance, TvKabel }
        public enum Statuses { Pending, Failed, Success}

        public int TransId { get; set; }
        public Types Type { get; set; }
        public String ProductName { get; set; }
        public Int64 Price { get; set; }
        public DateTime Date { get; set; }
        public Statuses Status { get; set; }
    }
}
