// Part of the stand-in for the app's REST backend: the signed-in user's account (change and reset of the PIN, reset
// of the password and change of the phone number with an OTP, the personal profile), the member levels to upgrade
// to and the user's sub-agents.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using static GrassApi.Wire;

namespace GrassApi
{
    internal static class AccountRoutes
    {
        const string Locked = "Terlalu banyak kode OTP salah. Anda tidak diperkenankan melanjutkan, silahkan hubungi CS";

        public static void Map(RouteGroupBuilder rest, Store store)
        {
            // Also how the app checks a PIN: the same PIN as old and new.
            rest.MapSignedIn("/users/change_pin", store, (s, b, req) =>
            {
                string old = Str(b, "old_pin_validation"), pin = Str(b, "new_pin_validation");
                if (s.User.Pin == null)
                    return Reply(404, "PIN belum diatur");
                if (old == null || pin == null)
                    return Reply(400, "PIN lama dan PIN baru wajib diisi");
                if (old != s.User.Pin)
                    return Reply(400, "PIN lama salah");
                if (!IsPin(pin))
                    return Reply(400, "PIN harus 6 digit angka");
                s.User.Pin = pin;
                return Reply(200, "PIN berhasil diubah");
            });

            rest.MapSignedIn("/users/reset_pin", store, (s, b, req) =>
            {
                var pin = Str(b, "new_pin_validation");
                if (pin == null || !IsPin(pin))
                    return Reply(400, "PIN harus 6 digit angka");
                s.User.Pin = pin;
                return Reply(200, "PIN berhasil direset");
            });

            // {password} sends an OTP (403); {password, password_confirmation, otp_validate} with that code sets it.
            rest.MapSignedIn("/users/reset_password", store, (s, b, req) =>
            {
                var key = "password:" + s.User.Id;
                var password = Str(b, "password");
                if (store.WrongOtps.GetValueOrDefault(key) >= Store.MaxWrongOtp)
                    return Reply(499, Locked);
                if (password == null || password.Length < 8 || !Regex.IsMatch(password, "[a-z]") || !Regex.IsMatch(password, "[A-Z]")
                    || !Regex.IsMatch(password, "[0-9]") || !Regex.IsMatch(password, "[^a-zA-Z0-9]"))
                    return Reply(400, "Password min. 8 karakter dan harus mengandung huruf besar, kecil, nomor dan simbol");
                var otp = Str(b, "otp_validate");
                if (otp == null)
                    return SendCode(store, key, password, s.User.MemberPhone);
                if (Str(b, "password_confirmation") != password)
                    return Reply(400, "Konfirmasi password tidak sama");
                var refused = CheckCode(store, key, password, otp);
                if (refused != null)
                    return refused;
                s.User.Password = password;
                return Reply(200, "Password berhasil direset. Gunakan password baru untuk login di web-portal.example");
            });

            // No PIN set: 404. Without the right pin_validation: 405. With it: 402, then with new_mobile_number an OTP
            // to the new number (403), and with otp_validate the number is changed.
            rest.MapSignedIn("/users/change_phone", store, (s, b, req) =>
            {
                var key = "phone:" + s.User.Id;
                if (store.WrongOtps.GetValueOrDefault(key) >= Store.MaxWrongOtp)
                    return Reply(499, Locked);
                if (s.User.Pin == null)
                    return Reply(404, "Anda belum mengatur PIN. Atur PIN terlebih dahulu untuk mengganti nomor telepon");
                var pin = Str(b, "pin_validation");
                if (pin == null)
                    return Reply(405, "Masukkan PIN Anda untuk mengganti nomor telepon");
                if (pin != s.User.Pin)
                    return Reply(405, "PIN salah");
                if (Str(b, "new_mobile_number") == null)
                    return Reply(402, "PIN benar, masukkan nomor telepon baru");
                var phone = Store.NormalizePhone(Str(b, "new_mobile_number"));
                if (!IsPhone(phone))
                    return Reply(400, "Nomor telepon tidak valid");
                if (phone == Store.NormalizePhone(s.User.MemberPhone))
                    return Reply(400, "Nomor telepon baru sama dengan nomor saat ini");
                if (store.FindByPhone(phone) != null)
                    return Reply(400, "Nomor telepon sudah terdaftar");
                var otp = Str(b, "otp_validate");
                if (otp == null)
                    return SendCode(store, key, phone, phone);
                var refused = CheckCode(store, key, phone, otp);
                if (refused != null)
                    return refused;
                s.User.MemberPhone = phone;
                return Reply(200, "Nomor telepon berhasil diganti menjadi " + phone + ". Gunakan nomor ini untuk login berikutnya");
            });

            rest.MapSignedIn("/profiles/update_user", store, (s, b, req) =>
            {
                var name = Str(b, "name")?.Trim();
                if (string.IsNullOrEmpty(name))
                    return Reply(400, "Nama wajib diisi");
                if (!TryDate(Str(b, "birth_date"), out var born)
                    || born >= DateTime.Today)
                    return Reply(400, "Tanggal lahir tidak valid");
                var sub = store.Locations.Subdistricts.FirstOrDefault(x => x.Id.ToString() == Str(b, "subdistrict_id"));
                if (sub == null)
                    return Reply(400, "Pilih alamat (kecamatan) Anda");
                var city = store.Locations.Cities.First(x => x.Id == sub.CityId);
                var province = store.Locations.Provinces.First(x => x.Id == city.ProvinceId);
                s.User.Name = name;
                s.User.BirthDate = born.ToString("yyyy-MM-dd");
                s.User.Address = new JsonObject
                {
                    ["subdistrict_id"] = sub.Id.ToString(),
                    ["subdistrict"] = sub.Name,
                    ["city_id"] = city.Id.ToString(),
                    ["city"] = city.Name,
                    ["province_id"] = province.Id.ToString(),
                    ["province"] = province.Name,
                };
                s.User.AddressDetail = Str(b, "address_detail")?.Trim() ?? "";
                return Reply(200, "Profil berhasil diperbarui");
            });

            // The levels above the user's own (all of them for a member whose role is no level).
            rest.MapSignedIn("/users/upgrade", store, (s, b, req) =>
            {
                var own = store.Levels.FindIndex(l => l.Name == s.User.Role);
                var higher = store.Levels.Skip(own + 1).ToList();
                if (higher.Count == 0)
                    return Reply(400, "Anda sudah berada di level member tertinggi");
                return Reply(200, "OK", new JsonObject
                {
                    ["member"] = new JsonArray(higher.Select(l => (JsonNode)new JsonObject { ["name"] = l.Name, ["desc"] = l.Desc, ["price"] = l.Price }).ToArray()),
                });
            });

            rest.MapSignedIn("/users/subagent", store, (s, b, req) =>
            {
                if (s.User.Role == "sub")
                    return Reply(403, "Menu sub reseller tidak tersedia untuk tipe akun Anda");
                var subs = store.Users.Where(u => u.UplineId == s.User.Id).OrderBy(u => u.Name);
                return Reply(200, "OK", new JsonObject
                {
                    ["subagents"] = new JsonArray(subs.Select(u => (JsonNode)new JsonObject
                    {
                        ["id"] = u.Id,
                        ["username"] = u.Username,
                        ["client_id"] = u.ClientId,
                        ["name"] = u.Name,
                        ["email"] = u.Email,
                        ["role"] = u.Role,
                        ["deposit"] = Rupiah(u.Balance),
                        ["point"] = u.Point,
                        ["gender"] = u.Gender == 0 ? "L" : "P",
                        ["member_phone"] = u.MemberPhone,
                        ["upline"] = s.User.Id,
                        ["actived"] = 1,
                        ["suspended"] = 0,
                    }).ToArray()),
                });
            });
        }

        static bool IsPin(string pin) => Regex.IsMatch(pin, @"^\d{6}$");

        /// <summary>
        /// Sends a fresh code by SMS for the change of key to value: 403 with the OTP's times.
        /// </summary>
        static IResult SendCode(Store store, string key, string value, string phone)
        {
            var otp = store.SendOtp(phone, "sms", "");
            store.PendingChanges[key] = new Store.PendingChange { Value = value, Otp = otp };
            return AuthRoutes.OtpReply(403, "Kode OTP telah dikirim melalui SMS ke " + AuthRoutes.Masked(Store.NormalizePhone(phone)), otp, false);
        }

        /// <summary>
        /// Null when otp is the code sent for this value and still valid (the change is no longer pending); else the
        /// refusal: 403 for an expired or wrong code, 499 at the last wrong code allowed.
        /// </summary>
        static IResult CheckCode(Store store, string key, string value, string otp)
        {
            if (!store.PendingChanges.TryGetValue(key, out var pending) || pending.Value != value)
                return Reply(400, "Kode OTP belum diminta, silakan ulangi");
            if (DateTimeOffset.Now > pending.Otp.Expires)
                return AuthRoutes.OtpReply(403, "Kode OTP sudah kedaluwarsa, silakan kirim ulang kode OTP", pending.Otp, true);
            if (otp.Trim() != pending.Otp.Code)
            {
                store.WrongOtps[key] = store.WrongOtps.GetValueOrDefault(key) + 1;
                if (store.WrongOtps[key] < Store.MaxWrongOtp)
                    return AuthRoutes.OtpReply(403, "Kode OTP salah", pending.Otp, true);
                store.PendingChanges.Remove(key);
                return Reply(499, Locked);
            }
            store.PendingChanges.Remove(key);
            store.WrongOtps.Remove(key);
            return null;
        }
    }
}
