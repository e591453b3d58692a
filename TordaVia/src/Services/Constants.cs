using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using TordaVia.Models.APIModels.Login;
using Xamarin.Essentials;

namespace TordaVia.Services
{
    /// <summary>
    /// App-wide settings and the signed-in session. The session is kept in Preferences under
    /// "login" (the details of the last sign-in reply: user, token, config_user) and read back on
    /// first use, so a later start is still signed in.
    /// </summary>
    public static class Constants
    {
        private const string LoginKey = "login";

        /// <summary>
        /// The backend's base address comes from the GRASSAPI_URL setting. The API lives under
        /// "/rest"; receipts are served from the base itself.
        /// </summary>
        private static readonly string BaseUrl = (Environment.GetEnvironmentVariable("GRASSAPI_URL") is string u && u.Trim().Length > 0
            ? u.Trim() : "http://localhost:5080").TrimEnd('/');

        public static readonly string API_ENDPOINT = BaseUrl + "/rest";
        /// <summary>
        /// The lists' service (provinces, cities and subdistricts; airports; hotel cities), from the
        /// LISTS_API_URL setting, a base address like GRASSAPI_URL; unset, the backend's.
        /// </summary>
        public static readonly string API_ENDPOINT2 = (Environment.GetEnvironmentVariable("LISTS_API_URL") is string l && l.Trim().Length > 0
            ? l.Trim().TrimEnd('/') : BaseUrl) + "/rest";
        public static readonly string _API_ENDPOINT = API_ENDPOINT;
        public static readonly string _API_ENDPOINT22 = API_ENDPOINT;

        /// <summary>
        /// The script behind the academy media lists and the feedback form (its "/exec"), from the SCRIPT_URL
        /// setting; unset, the backend's "/script".
        /// </summary>
        public static readonly string SCRIPT_ENDPOINT = (Environment.GetEnvironmentVariable("SCRIPT_URL") is string s && s.Trim().Length > 0
            ? s.Trim().TrimEnd('/') : BaseUrl + "/script");

        /// <summary>
        /// The static files (the bank list of the upgrade's bank form), from the ASSETS_URL setting, a base address;
        /// unset, the backend's.
        /// </summary>
        public static readonly string ASSETS_ENDPOINT = (Environment.GetEnvironmentVariable("ASSETS_URL") is string a && a.Trim().Length > 0
            ? a.Trim().TrimEnd('/') : BaseUrl);

        public static readonly string AppVersion = typeof(Constants).Assembly.GetName().Version.ToString();

        /// <summary>
        /// LiteDB file in the device's data folder (DEVICE_DATA_DIR, else a temp folder).
        /// </summary>
        public static string LITEDB
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("DEVICE_DATA_DIR");
                if (string.IsNullOrWhiteSpace(dir))
                    dir = Path.Combine(Path.GetTempPath(), "tordavia-device");
                Directory.CreateDirectory(dir);
                return Path.Combine(dir, "tordavia.db");
            }
        }

        /// <summary>
        /// Key for the PIN kept on this device; made once per device and kept in SecureStorage, apart
        /// from the Preferences that hold the encrypted PIN.
        /// </summary>
        public static string ANUU
        {
            get
            {
                var key = SecureStorage.GetAsync("anuu").GetAwaiter().GetResult();
                if (string.IsNullOrEmpty(key))
                {
                    key = Guid.NewGuid().ToString("N");
                    SecureStorage.SetAsync("anuu", key).GetAwaiter().GetResult();
                }
                return key;
            }
        }

        #region SESSION
        private static Token _token;

        public static User Me { get; private set; }
        public static ConfigUzr UserCfg { get; private set; }
        public static string Authorization => _token?.AccessToken == null ? null : "Bearer " + _token.AccessToken;
        public static string RefreshToken => _token?.RefreshToken;
        public static string ClientId => Me?.ClientId;
        public static bool IsAssociate => UserCfg?.IsAssociate ?? false;

        static Constants()
        {
            try
            {
                var saved = Preferences.Get(LoginKey, (string)null);
                if (!string.IsNullOrEmpty(saved))
                {
                    var details = JsonConvert.DeserializeObject<Details>(saved);
                    Me = details.User;
                    _token = details.Token;
                    UserCfg = details.ConfigUser;
                }
            }
            catch (Exception e)
            {
                Utils.Utils.SendErrReport(e);
            }
        }

        /// <summary>
        /// Keeps the user, token and user config of a successful sign-in or token refresh; a part
        /// the reply leaves out keeps the one held. The upline sent beside the user is kept on it.
        /// </summary>
        public static void SaveLogin(LoginModel login, string password = null)
        {
            var details = login.Details;
            if (details.User != null)
                Me = details.User;
            if (Me != null && Me.Upline == null)
                Me.Upline = details.Upline;
            if (details.Token != null)
                _token = details.Token;
            if (details.ConfigUser != null)
                UserCfg = details.ConfigUser;
            Store();
        }

        public static void UpdateUser(User user)
        {
            Me = user;
            Store();
        }

        public static void ClearLogin()
        {
            Me = null;
            _token = null;
            UserCfg = null;
            Preferences.Remove(LoginKey);
        }

        private static void Store()
        {
            Preferences.Set(LoginKey, JsonConvert.SerializeObject(new Details { User = Me, Token = _token, ConfigUser = UserCfg }));
        }
        #endregion

        #region SERVER TIME
        public static DateTime ServerTime { get; set; }

        /// <summary>
        /// Server clock minus device clock. Until a reply sets it, it is the offset of Jakarta time
        /// (UTC+7) from the device clock.
        /// </summary>
        public static TimeSpan ServerLocalTimeDiff { get; set; } = DateTime.UtcNow.AddHours(7) - DateTime.Now;

        public static DateTime DateNowJkt => DateTime.Now + ServerLocalTimeDiff;
        #endregion

        #region AIRLINES AND AIRPORTS
        private static readonly Dictionary<string, string> Airlines = new Dictionary<string, string>
        {
            { "GA", "Garuda Indonesia" },
            { "QG", "Citilink" },
            { "JT", "Lion Air" },
            { "ID", "Batik Air" },
            { "IW", "Wings Air" },
            { "IU", "Super Air Jet" },
            { "SJ", "Sriwijaya Air" },
            { "IN", "NAM Air" },
            { "QZ", "AirAsia" },
            { "IP", "Pelita Air" },
            { "8B", "TransNusa" },
        };

        /// <summary>
        /// Airlines whose business class has its own sub-classes; the others sell economy only.
        /// </summary>
        private static readonly string[] BusinessSubClasses = { "C", "D", "I", "J" };
        private static readonly string[] FullServiceAirlines = { "GA", "ID" };

        /// <summary>
        /// Name of an airline code, from the user config's list first, else the app's list, else
        /// the code itself. Without a code the flight number's first two letters are used.
        /// </summary>
        public static string AcToAirlineName(string ac, string flightNo = null)
        {
            var code = !string.IsNullOrEmpty(ac) ? ac : (flightNo != null && flightNo.Length >= 2 ? flightNo.Substring(0, 2) : null);
            if (string.IsNullOrEmpty(code))
                return "";
            code = code.ToUpper();
            var fromCfg = UserCfg?.airlines?.ac?.FirstOrDefault(x => code.Equals(x.code, StringComparison.OrdinalIgnoreCase));
            if (!string.IsNullOrEmpty(fromCfg?.name))
                return fromCfg.name;
            return Airlines.TryGetValue(code, out var name) ? name : code;
        }

        /// <summary>
        /// Logo image of an airline, e.g. "air_garudaindonesia.png" for GA.
        /// </summary>
        public static string GetAirlineLogo(string ac)
        {
            if (string.IsNullOrEmpty(ac))
                return "";
            var key = Airlines.TryGetValue(ac.ToUpper(), out var name) ? name : ac;
            return "air_" + key.Replace(" ", "").ToLower() + ".png";
        }

        /// <summary>
        /// Cabin name of a fare's sub-class.
        /// </summary>
        public static string AcToName(string ac, string subClass)
        {
            if (FullServiceAirlines.Contains((ac ?? "").ToUpper()) && BusinessSubClasses.Contains((subClass ?? "").ToUpper()))
                return "Bisnis";
            return "Ekonomi";
        }

        public class IndoAirport
        {
            public string Code { get; set; }
            public string Name { get; set; }
            public string City { get; set; }
        }

        private static readonly List<IndoAirport> IndoAirports = new List<IndoAirport>
        {
            new IndoAirport { Code = "CGK", Name = "Soekarno-Hatta", City = "Jakarta" },
            new IndoAirport { Code = "HLP", Name = "Halim Perdanakusuma", City = "Jakarta" },
            new IndoAirport { Code = "BDO", Name = "Husein Sastranegara", City = "Bandung" },
            new IndoAirport { Code = "SRG", Name = "Ahmad Yani", City = "Semarang" },
            new IndoAirport { Code = "YIA", Name = "Yogyakarta International", City = "Yogyakarta" },
            new IndoAirport { Code = "SOC", Name = "Adi Soemarmo", City = "Solo" },
            new IndoAirport { Code = "SUB", Name = "Juanda", City = "Surabaya" },
            new IndoAirport { Code = "DPS", Name = "I Gusti Ngurah Rai", City = "Denpasar" },
            new IndoAirport { Code = "LOP", Name = "Zainuddin Abdul Madjid", City = "Lombok" },
            new IndoAirport { Code = "KOE", Name = "El Tari", City = "Kupang" },
            new IndoAirport { Code = "KNO", Name = "Kualanamu", City = "Medan" },
            new IndoAirport { Code = "BTJ", Name = "Sultan Iskandar Muda", City = "Banda Aceh" },
            new IndoAirport { Code = "PDG", Name = "Minangkabau", City = "Padang" },
            new IndoAirport { Code = "PKU", Name = "Sultan Syarif Kasim II", City = "Pekanbaru" },
            new IndoAirport { Code = "BTH", Name = "Hang Nadim", City = "Batam" },
            new IndoAirport { Code = "PLM", Name = "Sultan Mahmud Badaruddin II", City = "Palembang" },
            new IndoAirport { Code = "TKG", Name = "Radin Inten II", City = "Bandar Lampung" },
            new IndoAirport { Code = "PNK", Name = "Supadio", City = "Pontianak" },
            new IndoAirport { Code = "BDJ", Name = "Syamsudin Noor", City = "Banjarmasin" },
            new IndoAirport { Code = "BPN", Name = "Sultan Aji Muhammad Sulaiman", City = "Balikpapan" },
            new IndoAirport { Code = "UPG", Name = "Sultan Hasanuddin", City = "Makassar" },
            new IndoAirport { Code = "MDC", Name = "Sam Ratulangi", City = "Manado" },
            new IndoAirport { Code = "AMQ", Name = "Pattimura", City = "Ambon" },
            new IndoAirport { Code = "DJJ", Name = "Sentani", City = "Jayapura" },
        };

        /// <summary>
        /// The airport of a code; a code not in the list gives an airport named by the code.
        /// </summary>
        public static IndoAirport AirportCodeToName(string code)
        {
            return IndoAirports.FirstOrDefault(x => x.Code.Equals(code, StringComparison.OrdinalIgnoreCase))
                ?? new IndoAirport { Code = code, Name = code, City = code };
        }
        #endregion

        #region NATIONALITIES
        public class Nationality
        {
            public string Code { get; set; }
            public string Name { get; set; }
        }

        /// <summary>
        /// Pickers show the names in this order and store the index, so entries are only added at
        /// the end.
        /// </summary>
        public static readonly List<Nationality> Nationlities = new List<Nationality>
        {
            new Nationality { Code = "ID", Name = "Indonesia" },
            new Nationality { Code = "MY", Name = "Malaysia" },
            new Nationality { Code = "SG", Name = "Singapura" },
            new Nationality { Code = "BN", Name = "Brunei Darussalam" },
            new Nationality { Code = "TH", Name = "Thailand" },
            new Nationality { Code = "PH", Name = "Filipina" },
            new Nationality { Code = "VN", Name = "Vietnam" },
            new Nationality { Code = "TL", Name = "Timor Leste" },
            new Nationality { Code = "AU", Name = "Australia" },
            new Nationality { Code = "CN", Name = "Tiongkok" },
            new Nationality { Code = "JP", Name = "Jepang" },
            new Nationality { Code = "KR", Name = "Korea Selatan" },
            new Nationality { Code = "IN", Name = "India" },
            new Nationality { Code = "SA", Name = "Arab Saudi" },
            new Nationality { Code = "NL", Name = "Belanda" },
            new Nationality { Code = "GB", Name = "Inggris" },
            new Nationality { Code = "US", Name = "Amerika Serikat" },
        };
        #endregion
    }
}
