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
    }
}
