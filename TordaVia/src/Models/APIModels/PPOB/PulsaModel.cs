/*
 * Response envelopes for the pulsa flows: operator list, nominal list, inquiry, purchase and
 * report. Each one has the same "status" and "details" pair and reuses PulsaStatus, so they differ
 * only in the type of their details. The report envelope is the only one whose details is a list.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace TordaVia.Models.APIModels.PPOB
{
    public class PulsaOperatorModel
    {
        [JsonProperty("status")]
        public PulsaStatus Status { get; set; }

        [JsonProperty("details")]
        public PulsaDetails Details { get; set; }
    }

    public class PulsaNominalModel
    {
        [JsonProperty("status")]
        public PulsaStatus Status { get; set; }

        [JsonProperty("details")]
        public PulsaNominalDetails Details { get; set; }
    }

    public class PulsaInquiryModel
    {
        [JsonProperty("status")]
        public PulsaStatus Status { get; set; }

        [JsonProperty("details")]
        public PulsaInquiryDetails Details { get; set; }
    }

    public class PulsaBuyModel
    {
        [JsonProperty("status")]
        public PulsaStatus Status { get; set; }

        [JsonProperty("details")]
        public PulsaBuyDetails Details { get; set; }
    }

    public class PulsaReportModel
    {
        [JsonProperty("status")]
        public PulsaStatus Status { get; set; }

        [JsonProperty("details")]
        public List<PulsaReportDetail> Details { get; set; }
    }
}
