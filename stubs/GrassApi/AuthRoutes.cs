// Part of the stand-in for the app's REST backend: sign-in (with the OTP steps for a new device), the app token,
// token refresh, logout and the free-user registration, replying in the app's LoginModel shape.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using static GrassApi.Wire;

namespace GrassApi
{
    internal static class AuthRoutes
    {
        static readonly (string Id, string Name)[] Channels = { ("sms", "SMS"), ("wa", "WhatsApp") };

        public static void Map(RouteGroupBuilder rest, Store store)
        {
            rest.MapGet("/get_token", () =>
            {
                lock (store.Sync)
                {
                    var token = Store.NewToken();
                    store.AppTokens.Add(token);
                    return Reply(200, "Token aplikasi", new JsonObject { ["token"] = new JsonObject { ["access_token"] = token } });
                }
            });

            // The app sends its token as the query "x" and no Authorization header; none is needed here.
            rest.MapPost("/get_access", async (HttpRequest req) =>
            {
                var b = await Body(req);
                lock (store.Sync)
                    return Login(store, b);
            });

            rest.MapPost("/refresh_token", async (HttpRequest req) =>
            {
                var b = await Body(req);
                lock (store.Sync)
                {
                    var s = Str(b, "grant_type") == "refresh_token" ? store.ByRefresh(Str(b, "refresh_token")) : null;
                    if (s == null)
                        return Reply(400, SessionEndedMessage, null, StatusCodes.Status400BadRequest);
                    store.Close(s);
                    if (!string.IsNullOrEmpty(Str(b, "notif_id")))
                        s.User.NotifId = Str(b, "notif_id");
                    return SignIn(store, s.User, "Token diperbarui");
                }
            });

            rest.MapSignedIn("/logout", store, (s, b, req) =>
            {
                store.Close(s);
                return Reply(200, "Anda telah keluar");
            });

            rest.MapPost("/users/subagent/referral_registration", async (HttpRequest req) =>
            {
                var b = await Body(req);
                lock (store.Sync)
                    return Register(store, b);
            });
        }

        /// <summary>
        /// A known phone on a trusted device (or a user without OTP) signs in at once. Otherwise the steps are:
        /// 401 choose a channel (via) → 402 username and password → 403 the OTP sent → 200, and the device is
        /// trusted from then on. A wrong password or OTP repeats its step with details.popup = 1.
        /// </summary>
        static IResult Login(Store store, JsonObject b)
        {
            if (Str(b, "grant_type") != "login")
                return Reply(400, "Jenis permintaan login tidak dikenal");
            string phone = Str(b, "member_phone"), username = Str(b, "username"), password = Str(b, "password");
            string device = Str(b, "device_id") ?? "", otp = Str(b, "otp"), via = Str(b, "via");
            UserRecord u;
            if (!string.IsNullOrWhiteSpace(phone))
            {
                u = store.FindByPhone(phone);
                if (u == null)
                    return Reply(400, "Nomor telepon tidak terdaftar");
            }
            else if (!string.IsNullOrEmpty(username))
            {
                u = store.FindByUsername(username);
                if (u == null || u.Password != password)
                    return Reply(400, "Username atau password salah");
            }
            else
            {
                return Reply(400, "Mohon isi Nomor Telepon Anda");
            }

            if (!u.Otp || (device.Length > 0 && u.TrustedDevices.Contains(device)))
                return SignIn(store, u, "Login berhasil");

            var key = Store.NormalizePhone(u.MemberPhone);
            if (!string.IsNullOrEmpty(otp) && store.LoginOtps.TryGetValue(key, out var pending) && pending.Device == device)
            {
                if (DateTimeOffset.Now > pending.Expires)
                    return OtpReply(403, "Kode OTP sudah kedaluwarsa, silakan kirim ulang kode OTP", pending, true);
                if (otp.Trim() != pending.Code)
                    return OtpReply(403, "Kode OTP salah", pending, true);
                store.LoginOtps.Remove(key);
                store.ChosenVia.Remove(key + "|" + device);
                if (device.Length > 0)
                    u.TrustedDevices.Add(device);
                return SignIn(store, u, "Login berhasil");
            }
            if (!string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(password))
            {
                if (!string.Equals(u.Username, username, StringComparison.OrdinalIgnoreCase) || u.Password != password)
                    return Reply(402, "Username atau password salah", new JsonObject { ["popup"] = 1, ["options"] = Options() });
                var channel = Channels.Any(c => c.Id == via) ? via : store.ChosenVia.GetValueOrDefault(key + "|" + device, "sms");
                var sent = store.SendOtp(u.MemberPhone, channel, device);
                store.LoginOtps[key] = sent;
                return OtpReply(403, $"Kode OTP telah dikirim melalui {Channels.First(c => c.Id == channel).Name} ke {Masked(key)}", sent, false);
            }
            if (Channels.Any(c => c.Id == via))
            {
                store.ChosenVia[key + "|" + device] = via;
                return Reply(402, "Masukkan username dan password Anda untuk verifikasi perangkat baru", new JsonObject { ["options"] = Options() });
            }
            return Reply(401, "Perangkat baru terdeteksi. Pilih metode pengiriman kode OTP", new JsonObject { ["options"] = Options() });
        }

        /// <summary>
        /// Validates the sign-up, sends an OTP to the phone (403) and, with the right OTP, creates a free user under
        /// the referring member, trusts the device and signs the user in.
        /// </summary>
        static IResult Register(Store store, JsonObject b)
        {
            // The app posts the phone under "email" and the email under "username" and "name", so each is found by
            // what it holds.
            var texts = new[] { "member_phone", "phone", "email", "username", "name" }.Select(k => Str(b, k)?.Trim()).ToList();
            var phone = texts.FirstOrDefault(t => t != null && Regex.IsMatch(t, @"^\+?\d[\d\s-]{5,}$"));
            var email = texts.FirstOrDefault(IsEmail);
            var username = Str(b, "username")?.Trim();
            var password = Str(b, "password");
            var referral = Str(b, "refferal")?.Trim();
            if (phone == null)
                return Reply(400, "Mohon isi nomor telepon yang valid");
            if (email == null)
                return Reply(400, "Email wajib diisi dengan alamat yang valid");
            if (string.IsNullOrEmpty(username))
                return Reply(400, "Username wajib diisi");
            if (string.IsNullOrEmpty(password) || password.Length < 6)
                return Reply(400, "Password minimal 6 karakter");
            if (string.IsNullOrEmpty(referral))
                return Reply(400, "Kode referral wajib diisi");
            if (store.FindByPhone(phone) != null)
                return Reply(400, "Nomor telepon sudah terdaftar");
            if (store.Users.Any(x => string.Equals(x.Email, email, StringComparison.OrdinalIgnoreCase)))
                return Reply(400, "Email sudah terdaftar");
            if (store.FindByUsername(username) != null)
                return Reply(400, "Username sudah digunakan");
            var upline = store.Users.FirstOrDefault(x => string.Equals(x.Username, referral, StringComparison.OrdinalIgnoreCase) || x.ClientId == referral);
            if (upline == null)
                return Reply(400, "Kode referral tidak ditemukan");
            if (int.TryParse(Str(upline.ConfigUser ?? new JsonObject(), "max_free_user"), out var max)
                && store.Users.Count(x => x.UplineId == upline.Id && x.Type == "free") >= max)
                return Reply(400, $"Referral {upline.Username} sudah mencapai limit member gratis, silakan pilih referral lain");

            var key = Store.NormalizePhone(phone);
            var device = Str(b, "device_id") ?? "";
            var otp = Str(b, "otp");
            if (string.IsNullOrEmpty(otp) || !store.RegisterOtps.TryGetValue(key, out var pending) || DateTimeOffset.Now > pending.Expires)
            {
                var expired = !string.IsNullOrEmpty(otp);
                pending = store.SendOtp(key, "sms", device);
                store.RegisterOtps[key] = pending;
                return OtpReply(403, (expired ? "Kode OTP sudah kedaluwarsa, kode baru" : "Kode OTP") + $" telah dikirim melalui SMS ke {Masked(key)}", pending, false);
            }
            if (otp.Trim() != pending.Code)
                return OtpReply(403, "Kode OTP salah", pending, true);
            store.RegisterOtps.Remove(key);

            var id = store.Users.Max(x => x.Id) + 1;
            var user = new UserRecord
            {
                Id = id,
                ClientId = (1000000 + id).ToString("D8"),
                Username = username,
                Password = password,
                Name = string.IsNullOrWhiteSpace(Str(b, "name")) ? username : Str(b, "name").Trim(),
                Email = email,
                MemberPhone = key,
                Role = "sub",
                Type = "free",
                Otp = true,
                Upgrade = "",
                UplineId = upline.Id,
                Address = new JsonObject(),
                ConfigUser = new JsonObject
                {
                    ["max_subreseller"] = "0",
                    ["max_free_user"] = "0",
                    ["prefix_tipe_member"] = "FREE",
                    ["pelni"] = new JsonObject { ["day"] = 1 },
                    ["share_channel"] = new JsonObject { ["url"] = "https://tordavia.example/daftar?ref=" + Uri.EscapeDataString(username), ["qr_code"] = "" },
                    ["show_nrc"] = 0,
                    ["associate"] = false,
                },
            };
            if (device.Length > 0)
                user.TrustedDevices.Add(device);
            store.Users.Add(user);
            Console.WriteLine($"[daftar] {user.Username} ({user.MemberPhone}) di bawah {upline.Username}");
            return SignIn(store, user, "Registrasi berhasil, selamat bergabung");
        }

        /// <summary>
        /// 200 with a new session: details.user, token, config_user, upline and upgrade.
        /// </summary>
        static IResult SignIn(Store store, UserRecord u, string message)
        {
            var s = store.OpenSession(u);
            var config = u.ConfigUser?.DeepClone().AsObject() ?? new JsonObject();
            config["refresh_token"] = new JsonObject { ["code"] = u.ClientId };
            return Reply(200, message, new JsonObject
            {
                ["user"] = UserJson(store, u),
                ["token"] = new JsonObject { ["access_token"] = s.Access, ["refresh_token"] = s.Refresh },
                ["config_user"] = config,
                ["upline"] = UplineJson(store, u),
                ["upgrade"] = u.Upgrade ?? "",
            });
        }

        internal static IResult OtpReply(long code, string message, Store.PendingOtp otp, bool popup)
        {
            return Reply(code, message, new JsonObject
            {
                ["popup"] = popup ? 1 : 0,
                ["options"] = Options(),
                ["otp"] = new JsonObject { ["server_time"] = Time(DateTimeOffset.Now), ["expired"] = Time(otp.Expires) },
            });
        }

        static JsonArray Options()
        {
            return new JsonArray(Channels.Select(c => (JsonNode)new JsonObject { ["id"] = c.Id, ["name"] = c.Name }).ToArray());
        }

        /// <summary>
        /// 085712345678 as 0857****5678.
        /// </summary>
        internal static string Masked(string phone)
        {
            return phone.Length < 8 ? phone : phone.Substring(0, 4) + new string('*', phone.Length - 8) + phone.Substring(phone.Length - 4);
        }

        internal static JsonObject UserJson(Store store, UserRecord u)
        {
            return new JsonObject
            {
                ["id"] = u.Id,
                ["client_id"] = u.ClientId,
                ["username"] = u.Username,
                ["name"] = u.Name,
                ["email"] = u.Email,
                ["member_phone"] = u.MemberPhone,
                ["role"] = u.Role,
                ["type"] = u.Type,
                ["gender"] = u.Gender,
                ["point"] = u.Point,
                ["birth_date"] = u.BirthDate,
                ["deposit"] = Rupiah(u.Balance),
                ["deposit_total"] = u.Balance,
                ["avatar"] = u.Avatar,
                ["banks"] = new JsonArray(u.Banks.Select(x => (JsonNode)new JsonObject
                {
                    ["type"] = x.Type,
                    ["bank_name"] = x.BankName,
                    ["number"] = x.Number,
                    ["owner_name"] = x.OwnerName,
                    ["branch_office"] = x.BranchOffice,
                    ["user_id"] = u.Id,
                }).ToArray()),
                ["upline"] = UplineJson(store, u),
                ["address"] = u.Address?.DeepClone() ?? new JsonObject(),
                ["address_detail"] = u.AddressDetail,
            };
        }

        static JsonObject UplineJson(Store store, UserRecord u)
        {
            var up = store.Upline(u);
            return up == null ? null : new JsonObject { ["nama"] = up.Name, ["phone"] = up.MemberPhone, ["username"] = up.Username };
        }
    }
}
