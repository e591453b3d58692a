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

            // A list that fails to load says so, and the filter then narrows an empty list.
            P.Execute("back");
            Phone.EndSessionElsewhere();
            P.Execute("tap Kelola Orderan");
            Assert.True(P.WaitFor("[alert] KESALAHAN: Terjadi kesalahan tak terduga", TimeSpan.FromSeconds(5)), P.Screen());
            P.Execute("answer OK");
            P.Execute("tap \uF232");
            P.Execute("pick Status Diproses");
            Assert.DoesNotContain("[crash]", P.Execute("tap TERAPKAN"));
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
    
        static GrassApi.UserRecord Budi => Store.Users.Single(u => u.MemberPhone == Reseller);

        /// <summary>The home tile's products, then the detail of one; arrange runs once signed in.</summary>
        static string OpenProduct(string name, Action arrange = null)
        {
            SignIn(Reseller);
            arrange?.Invoke();
            var list = P.Execute("tap Produk");
            Assert.True(P.WaitFor("TEH ANUGERAH", TimeSpan.FromSeconds(5)), list + P.Screen());
            var detail = P.Execute("tap " + name);
            Assert.True(P.WaitFor("BELI SEKARANG", TimeSpan.FromSeconds(5)), detail + P.Screen());
            return P.Screen();
        }

        /// <summary>A product bought from its detail, the cart's BELI: the checkout with the primary address.</summary>
        static string OpenCheckout(string name, Action arrange = null)
        {
            OpenProduct(name, arrange);
            Assert.Contains("== Keranjang ==", P.Execute("tap BELI SEKARANG"));
            P.Execute("tap BELI");
            Assert.True(P.WaitFor("Jl. Cikini Raya No. 7", TimeSpan.FromSeconds(5)), P.Screen());
            return P.Screen();
        }

        /// <summary>By courier (the first JNE service), terms ticked, Bayar and Ya: the PIN dialog.</summary>
        static string OrderByCourier()
        {
            P.Execute("tap Pilih Tipe Pesanan");
            P.Execute("answer Dikirim Ekspedisi");
            P.Execute("tap Pilih Kurir");
            Assert.True(P.WaitFor("Jalur Nugraha Ekakurir (JNE) REG", TimeSpan.FromSeconds(5)), P.Screen());
            P.Execute("tap Jalur Nugraha Ekakurir (JNE) REG");
            P.Execute("tap SetujuSyarat");
            P.Execute("tap Bayar");
            var pin = P.Execute("answer Ya");
            Assert.Contains("[Entry PinEntry", pin);
            return pin;
        }

        static string Pin(string pin)
        {
            P.Execute("type PinEntry " + pin);
            return P.Execute("tap KIRIM");
        }

        static string Idr(long amount) => amount.ToString("N2", new System.Globalization.CultureInfo("id-ID"));

        // The tile "Produk" lists the products; a product's detail shows its price and description, its photo opens
        // full screen, and its buy link puts it in the cart; a product out of stock is refused.
        [Fact]
        public void AProductsDetailShowsItAndItsBuyLinkFillsTheCart()
        {
            var detail = OpenProduct("ELPLUS");
            Assert.Contains("IDR 197.000,00", detail);
            Assert.Contains("[alert] KESALAHAN: Stok ELPLUS habis", P.Execute("tap BELI SEKARANG"));
            P.Execute("answer OK");

            detail = P.Execute("tap TEH ANUGERAH");
            Assert.Contains("Teh hitam dari tiga daun pucuk terpilih perkebunan Jawa Barat.", detail);
            var photo = P.Execute("tap tehanugerah.jpg");
            Assert.Contains("== TEH ANUGERAH ==", photo);
            Assert.Contains("1 / 1", photo);
            P.Execute("back");
            var cart = P.Execute("tap BELI SEKARANG");
            Assert.Contains("== Keranjang ==", cart);
            Assert.Contains("TEH ANUGERAH", cart);
            Assert.Equal(1, Store.CartOf(Budi.Id).Single(c => c.ProductId == 6).Quantity);
        }

        // The cart's + and - change a line's quantity and the total; down to 0 the line goes and BELI is off.
        [Fact]
        public void TheCartChangesQuantitiesUntilItIsEmpty()
        {
            OpenProduct("BIOCE SILVER SPRAY");
            P.Execute("tap BELI SEKARANG");
            var more = P.Execute("tap +");
            Assert.Contains("IDR 200.000,00", more);
            Assert.Equal(2, Store.CartOf(Budi.Id).Single().Quantity);
            P.Execute("tap -");
            var empty = P.Execute("tap -");
            Assert.Contains("Keranjang belanja kosong", empty);
            Assert.Contains("[Button BELI (disabled)]", empty);
            Assert.Empty(Store.CartOf(Budi.Id));
        }

        // The checkout shows the balance and the primary address; the stockist's subsidy comes off the courier fare;
        // Bayar wants the terms ticked, a wrong PIN is refused, the right one pays the total from the deposit; the
        // order's detail follows, and the stockist has it to send.
        [Fact]
        public void ACourierOrderIsPaidFromTheDepositWithThePin()
        {
            var checkout = OpenCheckout("TEH ANUGERAH");
            Assert.Contains("Saldo Deposit IDR 1.250.000,00", checkout);
            Assert.Contains("Jl. Cikini Raya No. 7  Menteng, Jakarta Pusat, DKI Jakarta", checkout);
            P.Execute("tap Pilih Tipe Pesanan");
            P.Execute("answer Dikirim Ekspedisi");
            var couriers = P.Execute("tap Pilih Kurir");
            // Jakarta Selatan (the stockist) to Jakarta Pusat: 1 kg at 150% of JNE REG's 9.000, less 5.000 subsidy.
            Assert.Contains("IDR 8.500,00", couriers);
            Assert.Contains("Subsidi ongkir Rp 5.000", couriers);
            var chosen = P.Execute("tap Jalur Nugraha Ekakurir (JNE) REG");
            Assert.Contains("IDR 146.500,00", chosen);
            Assert.Contains("[alert] PERHATIAN: Mohon ceklis syarat dan ketentuan", P.Execute("tap Bayar"));
            P.Execute("answer OK");
            P.Execute("tap SetujuSyarat");
            P.Execute("tap Bayar");
            P.Execute("answer Ya");
            Assert.Contains("[alert] KESALAHAN: PIN yang Anda masukkan salah", Pin("111111"));
            P.Execute("answer OK");
            Assert.Contains("[alert] PEMESANAN BERHASIL", Pin("123456"));
            P.Execute("answer BAYAR");
            Assert.True(P.WaitFor("== Detail Transaksi ==", TimeSpan.FromSeconds(5)), P.Screen());
            var order = Store.Orders.Single(o => o.UserId == Budi.Id);
            Assert.Equal(1250000 - 146500, Budi.Balance);
            Assert.Equal("order-processes", order.Status);
            Assert.Equal("10330", order.Postalcode);
            var shown = P.Screen();
            Assert.Contains(order.Id.ToString(), shown);
            Assert.Contains("JNE REG", shown);
            Assert.Contains("IDR 146.500,00", shown);
            Assert.DoesNotContain("== Ringkasan ==", P.Execute("back"));
            Assert.Equal(0, order.Sender);
            Assert.Equal(15, order.StockistId);
        }

        // Picked up at an office: no courier, the office chosen from the cart's pickup addresses.
        [Fact]
        public void APickupOrderTakesTheOfficeChosenAndNoFare()
        {
            OpenCheckout("BIOCE SILVER SPRAY");
            P.Execute("tap Pilih Tipe Pesanan");
            Assert.Contains("Kantor Pusat Jakarta", P.Execute("answer Ambil di Kantor Pusat"));
            Assert.Contains("[sheet] Alamat Pickup", P.Execute("tap Pilih Alamat"));
            Assert.Contains("Jl. Ir. H. Juanda No. 88, Coblong", P.Execute("answer Gudang Bandung"));
            P.Execute("tap SetujuSyarat");
            Assert.Contains("IDR 100.000,00", P.Execute("show"));
            P.Execute("tap Bayar");
            P.Execute("answer Ya");
            Pin("123456");
            P.Execute("answer BAYAR");
            Assert.True(P.WaitFor("Siap diambil di Gudang Bandung", TimeSpan.FromSeconds(5)), P.Screen());
            var order = Store.Orders.Single(o => o.UserId == Budi.Id);
            Assert.Equal(2, order.Pickup.Id);
            Assert.Equal(0, order.CourierCost);
            Assert.Equal(1250000 - 100000, Budi.Balance);
        }

        // A deposit short of the total offers the top-up; the order is then paid on the gateway's page, which waits
        // unpaid: closed, the order waits on its detail, where LANJUT PEMBAYARAN opens it again until it is paid.
        [Fact]
        public void AShortDepositOffersTheTopupAndPaysOnTheGateway()
        {
            OpenCheckout("TEH ANUGERAH", () => Budi.Balance = 100000);
            P.Execute("tap Pilih Tipe Pesanan");
            P.Execute("answer Dikirim Ekspedisi");
            P.Execute("tap Pilih Kurir");
            P.WaitFor("Jalur Nugraha Ekakurir (JNE) REG", TimeSpan.FromSeconds(5));
            P.Execute("tap Jalur Nugraha Ekakurir (JNE) REG");
            Assert.True(P.WaitFor("Saldo tidak mencukupi", TimeSpan.FromSeconds(5)), P.Screen());
            var topup = P.Execute("tap TOPUP");
            Assert.True(P.WaitFor("MANDIRI", TimeSpan.FromSeconds(5)), topup + P.Screen());
            P.Execute("back");
            P.Execute("tap SetujuSyarat");
            P.Execute("tap Bayar");
            P.Execute("answer Ya");
            Pin("123456");
            var gateway = P.Execute("answer BAYAR");
            Assert.True(gateway.Contains("[web] Menunggu Pembayaran") || P.WaitFor("[web] Menunggu Pembayaran", TimeSpan.FromSeconds(5)), gateway + P.Screen());
            var waiting = P.Execute("back");
            Assert.True(P.WaitFor("LANJUT PEMBAYARAN", TimeSpan.FromSeconds(5)), waiting + P.Screen());
            Assert.Contains("Menunggu Pembayaran", P.Screen());
            var order = Store.Orders.Single(o => o.UserId == Budi.Id);
            Assert.Equal("process-payment", order.Status);

            P.Execute("tap LANJUT PEMBAYARAN");
            Pin("123456");
            Assert.True(P.WaitFor("== Pembayaran ==", TimeSpan.FromSeconds(5)), P.Screen());
            Assert.True(Store.MarkPaid(order.Id.ToString()));
            Assert.True(P.WaitFor("Pesanan Diproses", TimeSpan.FromSeconds(10)), P.Screen());
            Assert.Equal("gateway", order.PaymentMethod);
            Assert.Equal(100000, Budi.Balance);
        }

        // An order left unpaid is cancelled on its detail: the stock it took goes back.
        [Fact]
        public void AnUnpaidOrderIsCancelledOnItsDetail()
        {
            OpenCheckout("BIOCE SILVER SPRAY", () => Budi.Balance = 0);
            OrderByCourier();
            Pin("123456");
            P.Execute("answer BAYAR");
            P.WaitFor("== Pembayaran ==", TimeSpan.FromSeconds(5));
            P.Execute("back");
            Assert.True(P.WaitFor("[Button CANCEL]", TimeSpan.FromSeconds(5)), P.Screen());
            var bioce = Store.Product(3);
            Assert.Equal(59, bioce.Stock);
            Assert.Contains("[alert] CANCEL ORDER: Yakin", P.Execute("tap CANCEL"));
            var order = Store.Orders.Single(o => o.UserId == Budi.Id);
            Assert.Contains("[alert] CANCEL ORDER: Pesanan #" + order.Id + " dibatalkan", P.Execute("answer Ya"));
            Assert.Contains("Pesanan Dibatalkan", P.Execute("answer OK"));
            Assert.Equal("canceled", order.Status);
            Assert.Equal(60, bioce.Stock);
            Assert.Equal("cancelled", Store.Payment(order.Id.ToString()).Status);
        }

        // Another saved address picked on the checkout is where the order goes (its fare is the farther zone's); a
        // buyer without a PIN sets one up (typed twice) before paying, then pays with it.
        [Fact]
        public void WithoutAPinTheBuyerSetsOneUpToPayForAnotherAddress()
        {
            OpenCheckout("AKUARINE COLLAGEN BODY SOAP 60 ML");
            Budi.Pin = null;
            P.Execute("tap Pilih Tipe Pesanan");
            P.Execute("answer Dikirim Ekspedisi");
            Assert.Contains("== Daftar Alamat ==", P.Execute("tap Pilih Alamat"));
            Assert.Contains("Jl. Dago No. 45  Coblong, Bandung, Jawa Barat", P.Execute("tap Jl. Dago No. 45"));
            P.Execute("tap Pilih Kurir");
            // Jakarta Selatan (the stockist) to Bandung, another province: 250% of JNE REG's 9.000 for 1 kg.
            Assert.True(P.WaitFor("IDR 22.500,00", TimeSpan.FromSeconds(5)), P.Screen());
            P.Execute("tap Jalur Nugraha Ekakurir (JNE) REG");
            P.Execute("tap SetujuSyarat");
            P.Execute("tap Bayar");
            Assert.Contains("[alert] KESALAHAN: Anda belum mengatur PIN", P.Execute("answer Ya"));
            P.Execute("answer ATUR PIN");
            Pin("246810");
            Assert.Contains("[Entry PinEntry", Pin("246810"));
            Assert.Equal("246810", Budi.Pin);
            Assert.Contains("[alert] PEMESANAN BERHASIL", Pin("246810"));
            var order = Store.Orders.Single(o => o.UserId == Budi.Id);
            Assert.Equal("order-processes", order.Status);
            Assert.Equal("Jl. Dago No. 45", order.Detail);
            Assert.Equal(170000 + 22500, order.Total);
        }
    
        // Upgrade Member (Dewi) opens the checkout with the user's cart; the bank account comes from its form (the banks
        // of the list at ASSETS_URL, an empty field refused); the upgrade is ordered with its products and paid from the
        // deposit with the PIN. Its invalid email holds it: the detail shows the form, whose corrected data releases it.
        // With the cart empty, the server's message.
        [Fact]
        public void TheUpgradeIsOrderedWithTheCartAndTheBankAccountAndAHeldOneIsCorrected()
        {
            const string dewi = "081322223333";
            SignIn(dewi);
            var user = Store.Users.Single(u => u.MemberPhone == dewi);
            lock (Store.Sync)
            {
                Store.Carts.Add(new GrassApi.CartLine { Id = 901, UserId = user.Id, ProductId = 2, Quantity = 1 });
                Store.Carts.Add(new GrassApi.CartLine { Id = 902, UserId = user.Id, ProductId = 3, Quantity = 2 });
            }
            OpenFromMenu("Upgrade Member", "PLT");
            var checkout = P.Execute("tap PLT");
            Assert.True(P.WaitFor("Total Harga (3 barang) IDR 370.000,00", TimeSpan.FromSeconds(5)), checkout + P.Screen());
            P.Execute("tap Pilih Tipe Pesanan");
            P.Execute("answer Dikirim Ekspedisi");
            P.Execute("tap Pilih Kurir");
            Assert.True(P.WaitFor("Jalur Nugraha Ekakurir (JNE) REG", TimeSpan.FromSeconds(5)), P.Screen());
            P.Execute("tap Jalur Nugraha Ekakurir (JNE) REG");
            P.Execute("type EMAIL dewi@@contoh");
            var form = P.Execute("tap ISI DATA");
            Assert.True(P.WaitFor("== Data Rekening ==", TimeSpan.FromSeconds(5)), form + P.Screen());
            P.Execute("type \"NOMOR REKENING\" 1234567890");
            P.Execute("type \"NAMA PEMILIK\" Dewi Lestari");
            Assert.Contains("[alert] KESALAHAN: Mohon isi semua data dengan benar", P.Execute("tap SIMPAN"));
            P.Execute("answer OK");
            P.Execute("pick pickrbank BSI");
            P.Execute("type CABANG Bogor");
            var back = P.Execute("tap SIMPAN");
            Assert.Contains("== Ringkasan ==", back);
            Assert.Contains("BSI • 1234567890", back);
            P.Execute("tap SetujuSyarat");
            P.Execute("tap Bayar");
            P.Execute("answer Ya");
            Assert.Contains("[alert] PEMESANAN BERHASIL", Pin("135790"));
            P.Execute("answer BAYAR");
            Assert.True(P.WaitFor("Upgrade akun Anda bermasalah", TimeSpan.FromSeconds(5)), P.Screen());
            var order = Store.Orders.Single(o => o.UserId == user.Id);
            Assert.Equal(500000 - 370000 - 22500, user.Balance);
            Assert.Equal(new long[] { 2, 3 }, order.Lines.Select(l => l.ProductId));
            Assert.Equal("BSI", order.Member.BankName);
            Assert.Equal("1234567890", order.Member.BankNumber);
            Assert.Equal("Dewi Lestari", order.Member.OwnerName);
            Assert.Contains("BIOCE SILVER SPRAY", P.Screen());
            Assert.True(order.Member.ErrorEmail);

            P.Execute("type Email dewi@contoh");
            Assert.Contains("[alert] KESALAHAN: Email tidak valid", P.Execute("tap KIRIM"));
            P.Execute("answer OK");
            P.Execute("type Email dewi.lestari@contoh.id");
            P.Execute("type \"No. Telepon\" 081322223333");
            Assert.Contains("[alert] UPGRADE: Data upgrade diterima", P.Execute("tap KIRIM"));
            Assert.DoesNotContain("Upgrade akun Anda bermasalah", P.Execute("answer OK"));
            Assert.False(order.Member.Held);
            Assert.Equal("dewi.lestari@contoh.id", order.Member.Email);

            P.Execute("back");
            P.Execute("tap PLT");
            P.Execute("tap Pilih Tipe Pesanan");
            P.Execute("answer Dikirim Ekspedisi");
            Assert.Contains("[alert] KESALAHAN: Keranjang belanja kosong", P.Execute("tap Pilih Kurir"));
        }
    }
}
