/*
 * Models the PPOB endpoints' JSON: report rows with their commission and service, inquiry and buy
 * payloads, and operator and nominal lists. PulsaInquiry carries a number and nominal id.
 * PulsaInquiryDetails holds an inquiry_id, and PulsaBuy has a matching inquiry_id field alongside
 * credentials. Computed properties derive display values: a status color, and an image chosen from
 * the phone number's prefix or the service code. They also give prices combining nominal, admin
 * fee and commission, and a numeric amount parsed from an operator name.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using TordaVia.Services;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace TordaVia.Models.APIModels.PPOB
{
    public class PulsaReportDetail
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("sip_service_id")]
        public long SipServiceId { get; set; }

        [JsonProperty("service")]
        public string Service { get; set; }

        [JsonProperty("number")]
        public string Number { get; set; }

        [JsonProperty("qty")]
        public long Qty { get; set; }

        [JsonProperty("nta")]
        public long Nta { get; set; }

        [JsonProperty("nra")]
        public double Nra { get; set; }

        [JsonProperty("pr")]
        public long Pr { get; set; }

        [JsonProperty("paxpaid")]
        public long Paxpaid { get; set; }

        [JsonProperty("markup")]
        public long Markup { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        /// <summary>
        /// Only exact, case-sensitive matches count. Null or empty gives dark gray, "SUCCESS" gives
        /// green and "FAILED" gives red. Any other text, including "success" in lower case or a
        /// pending state, falls to amber.
        /// </summary>
        [JsonIgnore]
        public Color StatusColor 
        { 
            get
            {
                if (string.IsNullOrEmpty(Status))
                {                    
                    return Color.DarkGray;
                }
                else if (Status.Equals("SUCCESS"))
                {
                    return Color.FromHex("#17c158");
                }
                else if (Status.Equals("FAILED"))
                {
                    return Color.Red;
                }
                else 
                {
                    return Color.FromHex("#f4c242");                
                }
            }
        }

        [JsonProperty("created_at")]
        public DateTimeOffset CreatedAt { get; set; }

        [JsonProperty("updated_at")]
        public DateTimeOffset UpdatedAt { get; set; }

        [JsonProperty("device")]
        public string Device { get; set; }

        [JsonProperty("product_name")]
        public string ProductName { get; set; }

        [JsonProperty("commission")]
        public PulsaCommission Commission { get; set; }

        [JsonProperty("sip_service")]
        public SipService SipService { get; set; }

        /// <summary>
        /// Picks an image for the row. When Service is "6" it is the operator logo taken from the
        /// number prefix. When Service is "726" it is a remote image named by SipService.Code.
        /// Otherwise it is a generic bill icon. The operator logo is worked out before Service is
        /// checked, even when it is not returned.
        /// </summary>
        public string ImgUrl
        {
            get
            {
                string im = "";
                Regex telkomsel = new Regex(@"^(823|852|853|851|821|822|813|811|812)");
                Regex indosat = new Regex(@"^(815|816|858|856|857|814|855)");
                Regex xl = new Regex(@"^(817|818|819|877|878|859)");
                Regex tri = new Regex(@"^(897|898|899|896|895)");
                Regex axis = new Regex(@"^(838|831|832|833|834)");
                Regex bolt = new Regex(@"(999|998)");
                Regex byu = new Regex(@"^(85155|85156|85157|85158)");
                Regex smartfren = new Regex(@"^(881|882|883|884|885|886|887|888|889)");

                // A null number returns an empty string before any other branch, including the
                // Service checks.
                if (Number == null) { return ""; }
                // Rewrites Number itself: a leading 628 becomes 08, so 6285612345678 becomes
                // 085612345678, and the trimmed result is stored back. Reading ImgUrl therefore
                // changes the Number property.
                Number = new Regex(@"^628").Replace(Number, "08");
                Number = Number.Trim();
                // Requires a leading 0 and more than five characters, so Substring(1, 5) always
                // has five digits after the 0. Shorter numbers, or numbers not starting with 0,
                // get blank_logo.
                if (Number.Trim().StartsWith("0", StringComparison.Ordinal) && Number.Length > 5)
                {
                    // For 085612345678 this is 85612. The byu five-digit patterns fail, telkomsel
                    // has no 856, and indosat's 856 matches.
                    string nmm = Number.Substring(1, 5);
                    // Byu is tested first because its prefixes 85155 to 85158 also start with 851,
                    // which telkomsel would match, so the chain order decides overlaps. Bolt is
                    // tested last and, having no ^ anchor, matches 999 or 998 anywhere within the
                    // five digits.
                    if (byu.Match(nmm).Success) { im = "operator_seluler_byu.png"; }
                    else if (telkomsel.Match(nmm).Success) { im = "operator_seluler_tsel.png"; }
                    else if (indosat.Match(nmm).Success) { im = "operator_seluler_indosat.png"; }
                    else if (xl.Match(nmm).Success) { im = "operator_seluler_xl.png"; }
                    else if (tri.Match(nmm).Success) { im = "operator_seluler_tri.png"; }
                    else if (axis.Match(nmm).Success) { im = "operator_selular_axis.png"; }
                    else if (smartfren.Match(nmm).Success) { im = "operator_seluler_smartfren.png"; }
                    else if (bolt.Match(nmm).Success) { im = "operator_seluler_bolt.png"; }
                    else { im = "operator_seluler_null.png"; }
                }
                else
                {
                    im = "blank_logo";
                }
                if (Service == "6") { return im; }
                else if (Service == "726")
                {
                    // Builds the image name from SipService.Code plus .png, so this branch depends
                    // on the nested sip_service object.
                    return "https://assets.example/assetgus/assets/ppob/" + SipService.Code + ".png";
                }
                else { return "ic_bill_paper.png"; }
            }
        }
    }
    /// <summary>
    /// Commission split of one report row. Nra and Np are doubles, while the other shares are whole
    /// longs.
    /// </summary>
    public class PulsaCommission
    {
        [JsonProperty("nra")]
        public double Nra { get; set; }

        [JsonProperty("pusat")]
        public long Pusat { get; set; }

        [JsonProperty("nrc")]
        public long Nrc { get; set; }

        [JsonProperty("np")]
        public double Np { get; set; }

        [JsonProperty("fsb")]
        public long Fsb { get; set; }

        [JsonProperty("member")]
        public long Member { get; set; }

        [JsonProperty("upline")]
        public long Upline { get; set; }

        [JsonProperty("share")]
        public long Share { get; set; }
    }

    public class SipService
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("code")]
        public string Code { get; set; }
    }

    public class PulsaBuyDetails
    {
        [JsonProperty("transaction")]
        public PulsaTransaction Transaction { get; set; }
    }

    public class PulsaTransaction
    {
        [JsonProperty("sip_service_id")]
        public long SipServiceId { get; set; }

        [JsonProperty("number")]
        public string Number { get; set; }

        [JsonProperty("pr")]
        public long Pr { get; set; }

        [JsonProperty("paxpaid")]
        public long Paxpaid { get; set; }

        [JsonProperty("markup")]
        public long Markup { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("device")]
        public string Device { get; set; }

        [JsonProperty("updated_at")]
        public DateTimeOffset UpdatedAt { get; set; }

        [JsonProperty("created_at")]
        public DateTimeOffset CreatedAt { get; set; }

        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("nta")]
        public long Nta { get; set; }

        [JsonProperty("nra")]
        public double Nra { get; set; }

        [JsonProperty("product_name")]
        public string ProductName { get; set; }
    }

    /// <summary>
    /// Quote data for an inquiry. Nominal, PricePlusAdmin and Nta are computed from the
    /// deserialized fields.
    /// </summary>
    public class PulsaInquiryDetails
    {
        [JsonProperty("number")]
        public string Number { get; set; }

        [JsonProperty("nominal_id")]
        public string NominalId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Raw nominal from JSON. It is read through Nominal, which replaces values below 1 with
        /// Price.
        /// </summary>
        [JsonProperty("nominal")]
        public double Nominaloo { get; set; }

        public double Nominal
        {
            get
            {
                // Any nominal of 1 or more wins. A nominal of 0, or a missing one, falls back to
                // Price: nominal 0 and price 10500 give 10500.
                if (Nominaloo >= 1) { return Nominaloo; }
                return Price;
            }
        }

        [JsonProperty("price")]
        public double Price { get; set; }

        [JsonProperty("admin")]
        public double Admin { get; set; }

        public double PricePlusAdmin
        {
            // Continuing that example, an admin fee of 2500 makes 13000.
            get { return (Nominal + Admin); }
        }

        [JsonProperty("nrc")]
        public double Nrc { get; set; }

        [JsonProperty("np")]
        public double Np { get; set; }

        [JsonProperty("commission")]
        public double Commission { get; set; }

        [JsonProperty("inquiry_id")]
        public string InquiryId { get; set; }

        [JsonProperty("deposit_balance")]
        public string DepositBalance { get; set; }

        public double Nta
        {
            // Price minus commission, e.g. 10500 − 300 = 10200. Admin and Nominal play no part.
            get { return (Price - Commission); }
        }
    }

    public class PulsaBuy
    {
        [JsonProperty("client_id")]
        public string ClientId { get; set; }

        [JsonProperty("inquiry_id")]
        public string InquiryId { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }

        /// <summary>
        /// NullValueHandling.Ignore drops the pin key entirely when Pin is null instead of sending
        /// null. The other fields are written even when null.
        /// </summary>
        [JsonProperty("pin", NullValueHandling = NullValueHandling.Ignore)]
        public string Pin { get; set; }
    }

    public class PulsaInquiry
    {
        [JsonProperty("nominal_id")]
        public string NominalId { get; set; }

        [JsonProperty("number")]
        public string Number { get; set; }

        /// <summary>
        /// Defaults to Constants.ClientId, so callers only need to set the nominal id and the
        /// number.
        /// </summary>
        [JsonProperty("client_id")]
        public string ClientId { get; set; } = Constants.ClientId;
    }

    public class PulsaDetails
    {
        [JsonProperty("operators")]
        public List<Operator> Operators { get; set; }
    }

    /// <summary>
    /// Nominal entries reuse the Operator shape, so Noms and the other Operator members apply to
    /// them too.
    /// </summary>
    public class PulsaNominalDetails
    {
        [JsonProperty("nominal")]
        public List<Operator> Nominal { get; set; }
    }

    public class Operator
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        public long Noms
        {
            get
            {
                // Strips every non-digit and parses the rest: "Pulsa 10.000" gives 10000. Digits
                // from separate words are joined, so "Data 2GB 30 Days" gives 230. A name with no
                // digits, or with digits beyond long's range, fails TryParse and yields 0.
                Regex digitsOnly = new Regex(@"[^\d]");
                long v;
                long.TryParse(digitsOnly.Replace(Name, ""), out v);
                return v;
            }
        }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("code")]
        public string Code { get; set; }

        /// <summary>
        /// These have no JsonProperty attribute, so Newtonsoft matches them by property name; they
        /// are settable like the mapped fields.
        /// </summary>
        public string LogoOperator { get; set; }

        public bool IsPaketData { get; set; }
    }

    public class PulsaStatus
    {
        [JsonProperty("code")]
        public long Code { get; set; }

        [JsonProperty("confirm")]
        public string Confirm { get; set; }

        /// <summary>
        /// Message is a list of strings rather than a single text.
        /// </summary>
        [JsonProperty("message")]
        public List<string> Message { get; set; }
    }
}
