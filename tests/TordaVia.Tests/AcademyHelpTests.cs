using System;
using System.Linq;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace TordaVia.Tests
{
    public class AcademyHelpTests
    {
        const string Reseller = "081234567890";
        const string Siti = "085712345678";

        // Signed in, with the campaign popup closed: the home tab.
        static DeviceStandIn.PhoneDriver Home(string phoneNumber = Reseller)
        {
            Phone.SignIn(phoneNumber);
            var phone = Phone.Driver;
            Assert.True(phone.WaitFor("LIHAT PROMO", TimeSpan.FromSeconds(5)), phone.Screen());
            phone.Execute("back");
            return phone;
        }

        // Video Tutorial lists the tutorials with their tag tabs; a tab filters, a video opens in YouTube, an audio item
        // plays in the audio player and stops when the page goes; Digital Marketing lists the other type.
        [Fact]
        public void TheHomeTilesOpenTheMediaLibraryWhoseItemsPlay()
        {
            var phone = Home();
            var media = phone.Execute("tap Video Tutorial");
            Assert.Contains("== Video Tutorial ==", media);
            Assert.Contains("Semua (5)", media);
            Assert.Contains("Deposit (3)", media);
            Assert.Contains("Master (1)", media);

            var beginners = phone.Execute("tap Pemula (2)");
            Assert.Contains("Cara Pesan Tiket Kereta", beginners);
            Assert.DoesNotContain("Cara Top Up Deposit", beginners);
            Assert.Contains("[intent] youtube vnd.youtube:Kc3mR8yLw2E", phone.Execute("tap Cara Pesan Tiket Kereta"));

            phone.Execute("tap Deposit (3)");
            Assert.Contains("[audio] play https://media.tordavia.example/audio/cek-saldo.mp3", phone.Execute("tap Panduan Suara Cek Saldo"));
            Assert.Contains("[audio] stop https://media.tordavia.example/audio/cek-saldo.mp3", phone.Execute("back"));

            var edu = phone.Execute("tap Digital Marketing");
            Assert.Contains("== Video Edukasi ==", edu);
            Assert.Contains("Strategi Promosi di Media Sosial", edu);
        }

        // A sub-reseller sees neither the members' items nor their tab's content: the tab asks them to call their master.
        [Fact]
        public void MembersOnlyTagsAreClosedToASubReseller()
        {
            Phone.Start();
            lock (Phone.Backend.Store.Sync)
                Phone.Backend.Store.Users.Single(u => u.MemberPhone == Siti).Otp = false;
            var phone = Phone.Driver;
            phone.Execute("type \"Nomor Telepon\" " + Siti);
            phone.Execute("tap MASUK");
            Assert.True(phone.WaitFor("[alert] PERINGATAN", TimeSpan.FromSeconds(10)), phone.Screen());
            phone.Execute("back");

            var media = phone.Execute("tap Video Tutorial");
            Assert.Contains("Master (1)", media);
            Assert.DoesNotContain("Mengelola Sub Agen", media);
            Assert.Contains("[alert] Hanya Associate: Anda belum terdaftar sebagai Associate KMJ, silahkan mendaftar Associate KMJ. Silahkan hubungi Master 081234567890",
                phone.Execute("tap Master (1)"));
        }

        // A list the script doesn't have is refused with its message.
        [Fact]
        public void AListTheScriptRefusesShowsItsMessage()
        {
            var phone = Home();
            lock (Phone.Backend.Store.Sync)
                ((System.Text.Json.Nodes.JsonObject)Phone.Backend.Store.Academy["media"]).Remove("enctut");
            Assert.Contains("[alert] KESALAHAN: Konten tidak ditemukan", phone.Execute("tap Video Tutorial"));
        }

        // Each contact does what its kind says: dialer, WhatsApp, mail, web, map; the review opens the feedback form.
        [Fact]
        public void ContactUsOpensTheAppOfEachContact()
        {
            var phone = Home();
            Assert.Contains("== Contact Us ==", phone.Execute("tap Contact Us"));
            Assert.Contains("[dial] +622100000001", phone.Execute("tap +6221 0000 0001"));
            Assert.Contains("[link] https://api.whatsapp.com/send?phone=+6280000000002", phone.Execute("tap ic_cs_wa.png"));
            Assert.Contains("[mail] info@travel-company.example", phone.Execute("tap info@travel-company.example"));
            Assert.Contains("[link] http://www.travel-company.example", phone.Execute("tap www.travel-company.example"));
            Assert.Contains("[link] https://www.google.com/maps?cid=", phone.Execute("tap View On Map"));
            Assert.Contains("[Button KIRIM]", phone.Execute("tap Berikan Ulasan"));
        }

        // The live chat shows the chat site once it has loaded; with no chat on, Close leaves at once. Once the site says a
        // chat is on, the title counts its time and Close asks how to leave: ending the chat, confirmed, closes it.
        [Fact]
        public void TheLiveChatCountsTheChatsTimeAndAsksHowToLeaveIt()
        {
            var phone = Home();
            phone.Execute("tap Contact Us");
            phone.Execute("tap Live Chat");
            Assert.True(phone.WaitFor("[Web https://tawk.to/chat/YOUR_PROPERTY_ID/default]", TimeSpan.FromSeconds(5)), phone.Screen());
            Assert.Contains("== Contact Us ==", phone.Execute("tap Close"));

            phone.Execute("tap Live Chat");
            Assert.True(phone.WaitFor("[Web ", TimeSpan.FromSeconds(5)), phone.Screen());
            WebLoad.Answers["$_Tawk.isChatOngoing()"] = "true";
            try
            {
                Assert.True(phone.WaitFor("== Terhubung - Contoso Support ==", TimeSpan.FromSeconds(3)), phone.Screen());
                Assert.True(phone.WaitFor("== 00:01 - Contoso Support ==", TimeSpan.FromSeconds(3)), phone.Screen());
                Assert.Contains("[sheet] Keluar Dari Percakapan", phone.Execute("tap Close"));
                Assert.Contains("[alert] Akhiri Percakapan", phone.Execute("answer Akhiri Percakapan"));
                Assert.Contains("== Contact Us ==", phone.Execute("answer Ya"));
            }
            finally
            {
                WebLoad.Answers.Clear();
            }
        }

        // The side menu's feedback form: an empty comment is refused by the script and the form stays; a comment with
        // the reaction is taken and thanked for.
        [Fact]
        public void FeedbackIsSentWithItsReactionAndAnEmptyOneIsRefused()
        {
            var phone = Home();
            phone.Execute("tap Open Menu");
            phone.Execute("tap Kirim Masukan");
            Assert.Contains("[alert] INFO: Masukan Anda gagal dikirim, komentar tidak boleh kosong", phone.Execute("tap KIRIM"));
            Assert.Contains("[Button KIRIM]", phone.Execute("answer OK"));

            phone.Execute("type \"Tulis masukan Anda\" Aplikasinya mudah dipakai");
            phone.Execute("tap ReactSwitch");
            Assert.Contains("[alert] INFO: Terima kasih atas masukan Anda", phone.Execute("tap KIRIM"));
            var sent = Phone.Backend.Store.Feedbacks.Single();
            Assert.Equal(1, sent.React);
            Assert.Contains("Budi Santoso", sent.Comment);
            Assert.Contains("Aplikasinya mudah dipakai", sent.Comment);
        }
    }
}
