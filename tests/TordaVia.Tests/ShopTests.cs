using System;
using System.Linq;
using Xunit;

namespace TordaVia.Tests
{
    public class ShopTests
    {
        const string Reseller = "081234567890";
        const string Stockist = "081315151515";

        static DeviceStandIn.PhoneDriver P => Phone.Driver;

        static GrassApi.Store Store => Phone.Backend.Store;

        /// <summary>Signed in, past the campaign popup, on the home tab.</summary>
        static void SignIn(string phone)
        {
            Phone.SignIn(phone);
            Assert.True(P.WaitFor("LIHAT PROMO", TimeSpan.FromSeconds(5)), P.Screen());
            P.Execute("back");
        }

        /// <summary>The side menu's entry, once its page shows text.</summary>
        static string OpenFromMenu(string entry, string shown)
        {
            P.Execute("tap Open Menu");
            var screen = P.Execute("tap " + entry);
            Assert.True(P.WaitFor(shown, TimeSpan.FromSeconds(5)), screen + P.Screen());
            return P.Screen();
        }

        // The stockist's stock lists its own counts; a product shows its detail in the drawer; "Set Subsidi Ongkir"
        // refuses a subsidy above the price and saves one within it.
        [Fact]
        public void TheStockistSeesItsStockAndSetsAPostageSubsidy()
        {
            SignIn(Stockist);
            var list = OpenFromMenu("Produk Stockist", "TEH ANUGERAH");
            Assert.Contains("AKUARINE COLLAGEN BODY SOAP 60 ML", list);
            Assert.Contains("Stok: 6", list);
            Assert.Contains("HABIS", list);
            var aluze = Store.Shop.Stockist.Stock.Single(s => s.ProductId == 1);
            Assert.Contains("Stok: " + aluze.Stock, P.Execute("tap ALUZE MINUMAN BERKOLAGEN"));
            P.Execute("tap TUTUP");

            Assert.Contains("[sheet] Pilihan [Set Subsidi Ongkir]", P.Execute("tap PILIHAN"));
            Assert.Contains("== Set Subsidi Ongkir ==", P.Execute("answer Set Subsidi Ongkir"));
            P.Execute("type subsidi 400000");
            Assert.Contains("[alert] KESALAHAN: Subsidi ongkir harus antara 0 dan Rp 275.000", P.Execute("tap SIMPAN"));
            P.Execute("answer OK");
            P.Execute("type subsidi 3000");
            Assert.Contains("[alert] SUBSIDI ONGKIR: Subsidi ongkir ALUZE MINUMAN BERKOLAGEN disimpan: Rp 3.000 per barang", P.Execute("tap SIMPAN"));
            Assert.Contains("== Produk Stokis ==", P.Execute("answer OK"));
            Assert.Equal(3000, aluze.PostageSubsidy);
        }
    
        /// <summary>The stockist's "Kelola Orderan" with its two seed orders listed.</summary>
        static string OpenOrders()
        {
            SignIn(Stockist);
            OpenFromMenu("Produk Stockist", "TEH ANUGERAH");
            var orders = P.Execute("tap Kelola Orderan");
            Assert.True(P.WaitFor("#7001", TimeSpan.FromSeconds(5)), orders + P.Screen());
            return P.Screen();
        }

        // The orders list newest first; a row opens its detail with the buyer to call, to WhatsApp and to find on the
        // map; the unpaid order is cancelled (its stock goes back); the filter and the period narrow the list.
        [Fact]
        public void TheStockistOpensCallsCancelsAndFiltersItsOrders()
        {
            var list = OpenOrders();
            Assert.True(list.IndexOf("#7002") < list.IndexOf("#7001"), list);
            var paid = P.Execute("tap #7001");
            Assert.Contains("ORDER PROCESSES", paid);
            Assert.Contains("Siti Rahmawati", paid);
            Assert.Contains("Jl. Tubagus Ismail No. 21 Coblong, Bandung Jawa Barat 40134", paid);
            Assert.Contains("[Button INPUT RESI]", paid);
            Assert.DoesNotContain("CANCEL TRANSASI", paid);
            Assert.Contains("[dial] 6285712345678", P.Execute("tap \uF3F2"));
            Assert.Contains("[link] https://api.whatsapp.com/send?phone=6285712345678", P.Execute("tap \uF5A3"));
            Assert.Contains("[map]", P.Execute("tap 旅"));

            var tea = Store.Shop.Stockist.Stock.Single(s => s.ProductId == 6);
            var before = tea.Stock;
            P.Execute("tap #7002");
            Assert.Contains("[alert] CANCEL ORDER: Yakin", P.Execute("tap CANCEL TRANSASI"));
            Assert.Contains("[alert] CANCEL ORDER: Pesanan #7002 dibatalkan", P.Execute("answer Ya"));
            Assert.Contains("CANCELED", P.Execute("answer OK"));
            Assert.Equal(before + 1, tea.Stock);

            P.Execute("tap \uF232");
            P.Execute("pick Status Diproses");
            var processed = P.Execute("tap TERAPKAN");
            Assert.Contains("- #7001", processed);
            Assert.DoesNotContain("- #7002", processed);
            var period = P.Execute("date pick_start " + DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd"));
            Assert.Contains(DateTime.Today.AddDays(-1).ToString("dd/MM/yyyy"), period);
            Assert.Contains("- #7002", period);
            Assert.DoesNotContain("- #7001", period);
        }

        // A waybill number too short is refused; a good one sends the order and starts its manifests, which the
        // tracking page shows.
        [Fact]
        public void TheWaybillSendsTheOrderAndItsParcelIsTracked()
        {
            OpenOrders();
            P.Execute("tap #7001");
            Assert.Contains("[prompt] MASUKAN RESI", P.Execute("tap INPUT RESI"));
            Assert.Contains("[alert] KESALAHAN: Nomor resi tidak valid", P.Execute("answer SIMPAN abc"));
            P.Execute("answer OK");
            P.Execute("tap INPUT RESI");
            Assert.Contains("[alert] KIRIM NOMOR RESI: Nomor resi JNE0012345678 tersimpan, pesanan #7001 dikirim", P.Execute("answer SIMPAN jne0012345678"));
            P.Execute("answer OK");
            Assert.True(P.WaitFor("ORDER DELIVERED", TimeSpan.FromSeconds(5)), P.Screen());
            var order = Store.Orders.Single(o => o.Id == 7001);
            Assert.Equal("order-delivered", order.Status);

            var tracking = P.Execute("tap LACAK PAKET");
            Assert.Contains("== Lacak Paket ==", tracking);
            Assert.Contains("No. Resi JNE0012345678", tracking);
            Assert.Contains("SHIPMENT RECEIVED BY JNE COUNTER OFFICE AT [JAKARTA SELATAN]", tracking);
            Assert.Contains(order.AwbAt.Value.ToString("yyyy-MM-dd HH:mm") + " • JAKARTA SELATAN", tracking);
        }
    
        // "Data Alamat": a new address refuses a short postcode and takes its subdistrict from the location lists
        // (searched); "Set utama" moves the primary flag, "Hapus" deletes; editing the primary address keeps it primary.
        [Fact]
        public void AddressesAreAddedWithTheirLocationMadePrimaryEditedAndDeleted()
        {
            SignIn(Reseller);
            OpenFromMenu("Data Alamat", "Jl. Dago No. 45");
            Assert.Contains("== Tambah Baru ==", P.Execute("tap \uF148"));
            P.Execute("type \"LABEL ALAMAT\" Gudang");
            P.Execute("type \"NAMA PENERIMA\" Andi");
            P.Execute("type \"NOMOR TELEPON\" 0811223344");
            P.Execute("type \"DETAIL ALAMAT\" Jl. Pantai Kuta No. 1");
            P.Execute("type \"KODE POS\" 803");
            Assert.Contains("[alert] DETAIL SALAH: Mohon isi kode pos dengan benar", P.Execute("tap Simpan"));
            P.Execute("answer OK");
            P.Execute("type \"KODE POS\" 80361");
            P.Execute("tap PilihLokasi");
            P.Execute("tap Bali");
            P.Execute("tap Badung");
            var found = P.Execute("type Cari... Utara");
            Assert.DoesNotContain("- Kuta\n", found.Replace("\r", ""));
            Assert.Contains("[Entry Kuta Utara, Badung, Bali]", P.Execute("tap Kuta Utara"));
            P.Execute("tap Simpan");
            Assert.Contains("Alamat berhasil ditambahkan", P.Execute("answer Ya"));
            var list = P.Execute("answer OK");
            Assert.Contains("Kuta Utara, Badung", list);
            var gudang = Store.AddressesOf(1).Single(a => a.Title == "Gudang");
            Assert.Equal(259, gudang.SubdistrictId);
            Assert.Equal(0, gudang.Flag);

            P.Execute("tap Set utama");
            Assert.Equal(1, Store.AddressesOf(1).Single(a => a.Title == "Kantor").Flag);
            Assert.Equal(0, Store.AddressesOf(1).Single(a => a.Title == "Rumah").Flag);
            Assert.Contains("[alert] KONFIRMASI HAPUS: Yakin ingin menghapus Rumah", P.Execute("tap Hapus"));
            P.Execute("answer Ya");
            Assert.Contains("Alamat Rumah berhasil dihapus", P.Execute("show"));
            P.Execute("answer OK");
            Assert.DoesNotContain(Store.AddressesOf(1), a => a.Title == "Rumah");

            Assert.Contains("== Edit Alamat ==", P.Execute("tap Jl. Dago No. 45"));
            P.Execute("type \"NOMOR TELEPON\" 0812000111");
            P.Execute("tap Simpan");
            Assert.Contains("Alamat berhasil diperbarui", P.Execute("answer Ya"));
            P.Execute("answer OK");
            var kantor = Store.AddressesOf(1).Single(a => a.Title == "Kantor");
            Assert.Equal("0812000111", kantor.Phone);
            Assert.Equal(1, kantor.Flag);
        }
    }
}
