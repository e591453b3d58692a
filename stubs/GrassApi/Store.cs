// Part of the stand-in for the app's REST backend: the seed data read from data/*.json (users, news, banners,
// home settings) and the state that changes in memory (sessions, OTPs sent, trusted devices, PINs, locations).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GrassApi
{
    public sealed class UserRecord
    {
        public long Id { get; set; }
        public string ClientId { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string MemberPhone { get; set; }
        public string Role { get; set; }
        public string Type { get; set; }
        public int Gender { get; set; }
        /// <summary>
        /// A new device must pass the OTP steps before signing in.
        /// </summary>
        public bool Otp { get; set; }
        public string Pin { get; set; }
        public decimal Balance { get; set; }
        public string Avatar { get; set; }
        public string Upgrade { get; set; }
        public long Point { get; set; }
        /// <summary>
        /// yyyy-MM-dd, or null.
        /// </summary>
        public string BirthDate { get; set; }
        public long? UplineId { get; set; }
        public List<BankRecord> Banks { get; set; } = new List<BankRecord>();
        public JsonObject Address { get; set; }
        public string AddressDetail { get; set; }
        /// <summary>
        /// Sent as details.config_user in the app's wire shape.
        /// </summary>
        public JsonObject ConfigUser { get; set; }
        public List<string> TrustedDevices { get; set; } = new List<string>();
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public string NotifId { get; set; }
    }

    public sealed class BankRecord
    {
        public string Type { get; set; }
        public string BankName { get; set; }
        public string Number { get; set; }
        public string OwnerName { get; set; }
        public string BranchOffice { get; set; }
    }

    public sealed class NewsRecord
    {
        public long Id { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public DateTimeOffset CreatedAt { get; set; }
        public PictureRecord Picture { get; set; }
    }

    public sealed class PictureRecord
    {
        public long Id { get; set; }
        public string FileName { get; set; }
        public string Url { get; set; }
    }

    public sealed class BannerRecord
    {
        public long Id { get; set; }
        public string Photo { get; set; }
        public string Description { get; set; }
        public string Link { get; set; }
    }

    public sealed class Campaign
    {
        public string Page { get; set; }
        public string ImgUrl { get; set; }
        public string BtnLabel { get; set; }
        public string BtnAction { get; set; }
    }

    public sealed class IndosatSetting
    {
        public bool Show { get; set; }
        public string UrlImage { get; set; }
    }

    public sealed class HomeSettings
    {
        /// <summary>
        /// A newer app is out: home asks for an update (optional.user "update_app").
        /// </summary>
        public bool UpdateApp { get; set; }
        public IndosatSetting Indosat { get; set; } = new IndosatSetting();
        /// <summary>
        /// Popups shown after sign-in (optional.user "notif_app").
        /// </summary>
        public List<Campaign> Campaigns { get; set; } = new List<Campaign>();
    }

    /// <summary>
    /// An OTP message as the phone would receive it.
    /// </summary>
    public sealed class SentOtp
    {
        public string Channel { get; set; }
        public string Phone { get; set; }
        public string Code { get; set; }
        public string Text { get; set; }
    }

    public sealed partial class Store
    {
        static readonly JsonSerializerOptions SeedJson = new JsonSerializerOptions
        {
            PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower,
            PropertyNameCaseInsensitive = true,
            ReadCommentHandling = JsonCommentHandling.Skip,
        };

        /// <summary>
        /// Every request works on the state under this lock.
        /// </summary>
        public object Sync { get; } = new object();
        /// <summary>
        /// Where the seed files are, for the parts that read theirs on first use.
        /// </summary>
        public string DataDir { get; private set; }
        public List<UserRecord> Users { get; private set; }
        public List<NewsRecord> News { get; private set; }
        public List<BannerRecord> Banners { get; private set; }
        public HomeSettings Home { get; private set; }
        public TimeSpan OtpLifetime { get; set; } = TimeSpan.FromMinutes(3);
        public List<SentOtp> SentOtps { get; } = new List<SentOtp>();

        internal sealed class Session
        {
            public UserRecord User;
            public string Access;
            public string Refresh;
        }

        internal sealed class PendingOtp
        {
            public string Code;
            public string Device;
            public DateTimeOffset Expires;
        }

        readonly Dictionary<string, Session> _byAccess = new Dictionary<string, Session>();
        readonly Dictionary<string, Session> _byRefresh = new Dictionary<string, Session>();
        internal readonly HashSet<string> AppTokens = new HashSet<string>();
        /// <summary>
        /// By phone: the OTP of a sign-in on a new device, and of a registration.
        /// </summary>
        internal readonly Dictionary<string, PendingOtp> LoginOtps = new Dictionary<string, PendingOtp>();
        internal readonly Dictionary<string, PendingOtp> RegisterOtps = new Dictionary<string, PendingOtp>();
        /// <summary>
        /// The OTP channel chosen on a device ("phone|device"), used when the OTP is sent a step later.
        /// </summary>
        internal readonly Dictionary<string, string> ChosenVia = new Dictionary<string, string>();

        public static Store Load(string dataDir)
        {
            T Read<T>(string name) => JsonSerializer.Deserialize<T>(File.ReadAllText(Path.Combine(dataDir, name)), SeedJson);
            return new Store
            {
                DataDir = dataDir,
                Users = Read<List<UserRecord>>("users.json"),
                News = Read<List<NewsRecord>>("news.json"),
                Banners = Read<List<BannerRecord>>("banners.json"),
                Home = Read<HomeSettings>("home.json"),
                Levels = Read<AccountSeed>("account.json").Levels,
                Deposit = Read<DepositSettings>("deposit.json"),
            };
        }

        /// <summary>
        /// The code of the last OTP sent to a phone (sign-in or registration), or null.
        /// </summary>
        public string LastOtp(string phone)
        {
            lock (Sync)
            {
                var p = NormalizePhone(phone);
                return SentOtps.LastOrDefault(x => x.Phone == p)?.Code;
            }
        }

        /// <summary>
        /// "+62 812-3456" and "628123456" are the same number as "08123456".
        /// </summary>
        public static string NormalizePhone(string phone)
        {
            var p = new string((phone ?? "").Where(c => char.IsDigit(c) || c == '+').ToArray());
            if (p.StartsWith("+62"))
                return "0" + p.Substring(3);
            if (p.StartsWith("62"))
                return "0" + p.Substring(2);
            return p.TrimStart('+');
        }

        internal UserRecord FindByPhone(string phone)
        {
            var p = NormalizePhone(phone);
            return p.Length == 0 ? null : Users.FirstOrDefault(u => NormalizePhone(u.MemberPhone) == p);
        }

        internal UserRecord FindByUsername(string username)
        {
            return string.IsNullOrEmpty(username) ? null
                : Users.FirstOrDefault(u => string.Equals(u.Username, username, StringComparison.OrdinalIgnoreCase));
        }

        internal UserRecord Upline(UserRecord u)
        {
            return u.UplineId == null ? null : Users.FirstOrDefault(x => x.Id == u.UplineId);
        }

        internal static string NewToken()
        {
            return Convert.ToHexString(RandomNumberGenerator.GetBytes(24)).ToLowerInvariant();
        }

        internal Session OpenSession(UserRecord user)
        {
            var s = new Session { User = user, Access = NewToken(), Refresh = NewToken() };
            _byAccess[s.Access] = s;
            _byRefresh[s.Refresh] = s;
            return s;
        }

        internal Session ByAccess(string token)
        {
            return token != null && _byAccess.TryGetValue(token, out var s) ? s : null;
        }

        internal Session ByRefresh(string token)
        {
            return token != null && _byRefresh.TryGetValue(token, out var s) ? s : null;
        }

        internal void Close(Session s)
        {
            _byAccess.Remove(s.Access);
            _byRefresh.Remove(s.Refresh);
        }

        /// <summary>
        /// Makes a fresh 6-digit code and "sends" it: the message is printed on stdout and kept in SentOtps.
        /// </summary>
        internal PendingOtp SendOtp(string phone, string channel, string device)
        {
            var otp = new PendingOtp
            {
                Code = RandomNumberGenerator.GetInt32(0, 1000000).ToString("D6"),
                Device = device ?? "",
                Expires = DateTimeOffset.Now + OtpLifetime,
            };
            var minutes = Math.Max(1, (int)Math.Round(OtpLifetime.TotalMinutes));
            SentOtps.Add(new SentOtp
            {
                Channel = channel,
                Phone = NormalizePhone(phone),
                Code = otp.Code,
                Text = $"Kode OTP TordaVia Anda: {otp.Code}. Berlaku {minutes} menit. Jangan berikan kode ini kepada siapa pun.",
            });
            Console.WriteLine($"[{channel}] {NormalizePhone(phone)} kode OTP {otp.Code}");
            return otp;
        }
    }
}
