/*
 * Runs the product checkout screen. It takes in the cart lines, the cart detail, a chosen
 * location, address or courier, and an upgrade level through Prism navigation parameters, and
 * keeps bindable totals and address state up to date. Delivery is either pickup at an office
 * listed in CartDetail.pickupable or shipping by courier; switching mode, picking an address or
 * picking a courier each reset or recompute the shared price and address properties. OrderNow
 * checks the choices, builds one of three payload shapes and passes it to Orderproduct, which
 * creates the order and hands the new transaction id to DoPaymentHandle. Payment may loop through
 * PIN entry or PIN setup before it opens the web payment page and moves on to the order report.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows.Input;
using Prism.Mvvm;
using Prism.Navigation;
using TordaVia.Models.APIModels.Product;
using System.Threading.Tasks;
using System.Linq;
using Newtonsoft.Json;
using TordaVia.Services.API;
using Refit;
using Xamarin.Forms;
using TordaVia.Services;
using Acr.UserDialogs;
using TordaVia.Views.Product;
using Prism.Services;

using TordaVia.Utils;
using Prism.Commands;
using TordaVia.Models.APIModels.Flight;
using TordaVia.Views.Help;
using TordaVia.Views.Deposite;
using TordaVia.Helpers;
using TordaVia.Models.APIModels.Login;

namespace TordaVia.ViewModels.Product
{
    /// <summary>
    /// Prism calls OnNavigatedTo on first arrival and each time a selector page returns here. The
    /// deposit balance and the default address load separately, on a one-shot timer started in the
    /// constructor.
    /// </summary>
    public class ProductCheckoutPageViewModel : BindableBase,INavigatedAware
    {
        private readonly IPageDialogService _dialogService;
        private readonly INavigationService _navigationService;
        /// <summary>
        /// Refit client built for Constants.API_ENDPOINT. Every server call in this class goes
        /// through it and passes Constants.Authorization.
        /// </summary>
        private readonly IGrassAPI _api;
        
        private ObservableCollection<ProductCart> _productCart;
        private long _totalPrice;
        private long _subtotal;
        
        private bool _isAddrPrimary;

        public ProductCheckoutPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _dialogService = dialogService;
            _navigationService = navigationService;
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);
         
            
            // In the designer, the bindings are filled from parsed sample JSON so a cart, a
            // location and a courier appear. At run time this block is skipped.
            if (DesignMode.IsDesignModeEnabled)
            {
                var cart_sample = "{\"status\":{\"code\":200,\"confirm\":\"success\",\"message\":[\"Success store carts\"]},\"details\":{\"carts\":[{\"id\":1,\"product_id\":1,\"quantity\":4,\"product_detail\":{\"id\":1,\"name\":\"ALUZE\",\"description\":\"<p>Semua wanita ingin memiliki kulit yang sehat, cerah, dan tampak lebih muda, untuk mewujudkanya kami mempersembahkan Aluze, minuman dengan rasa strawberry, buah yang mengandung glutathione precursor, collagen, vitamin dan gula buah 0 calorie, Bermanfaat membuat kulit menjadi cerah, sehat serta membantu menghilangkan jerawat, flek hitam dan menjadikan tubuh anda lebih bugar<br></p><p><br></p><p><b>Manfaat :</b></p><ol><li>Membantu meningkatkan Glutathione (mother of antioxidant) dalam tubuh untuk melindungi dari serangan radikal bebas yang menyebabkan penuaan dini</li><li>Membantu mencerahkan kulit</li><li>Membantu mengurangi kekeringan kulit</li><li>Membantu menghaluskan dan mengurangi kerut serta garis - garis penuaan </li><li>Membantu meningkatkan kekenyalan dan elastisitas kulit</li><li>Membantu mengurangi noda hitam</li><li>Membantu mencegah penyakit degeneratif seperti Kencing Manis, Darah Tinggi, Penyakit jantung, Alzhaimer, Parkinson Dll</li><li>Membantu mengoptimalkan fungsi sel-sel tubuh sehingga membuat sehat dan bugar</li><li>Membantu mengoptimalkan system imunitas</li></ol><p><br></p><p><b>Aturan minum &amp; Saran penyajian :</b></p><ol><li>Minum 1 (satu) sampai 2 (dua) sachet per hari</li><li>Sobek sachet masukan kedalam air 100ml</li><li>Aduk 40 kali agar larut</li><li>Aluze siap diminum</li></ol><div><br></div>\",\"specification\":\"BPOMRI MD 867010011064\",\"stock\":15,\"normal_price\":\"125000.00\",\"real_price\":\"99000.00\",\"point\":1,\"weight\":0.3,\"term\":null,\"confirmed\":1,\"open\":1,\"suspended\":0,\"photo_path\":{\"thumb_url\":\"http://shop.example/images/products/aluze_1.png\",\"photo_url\":\"http://shop.example/images/products/aluze_1.png\"}}},{\"id\":2,\"product_id\":2,\"quantity\":2,\"product_detail\":{\"id\":2,\"name\":\"BIO SILVER SPRAY\",\"description\":\"<p>Bio Silver Spray Terbuat dari Air ion Perak dicampur dengan beberapa Vitamin yang dibutuhkan untuk kesehatan dan kecantikan anda, serta ditambah penyulingan dari kelopak bunga mawar,merupakan terobosan terbaru dan sangat cocok untuk perawatan kesehatan kulit karena aman dan sangat lembut untuk semua jenis kulit.</p><p><b>Air ionic perak</b> adalah air hasil destilasi submicroscopic yang diproses secara elekrolisasi yang mengandung daya listrik positif (+) dan menggunakan tekhnologi NANO dengan campuran perak murni (Ag+) 99,99% dengan konsentrasi min 8 s/d max 15 ppm (parts permillion).</p><p><b>Vitamin E</b> Berperan sangat penting bagi kesehatan kulit, yaitu dengan menjaga, meningkatkan elastisitas dan kelembapan kulit, mencegah proses penuaan dini, melindungi kulit dari kerusakan akibat radiasi sinar ultraviolet, serta mempercepat proses penyembuhan luka.</p><p><b>Provitamin B5 atau D-Phantenol</b>&nbsp; memiliki fungsi sebagai penyembuh alami kulit dan pelindung. Jika disemprotkan pada kulit yang gatal, merah, dan sakit, provitamin B5 dapat mengatasinya. Serta dapat meregenerasikan jaringan kulit yang lebih elastis serta padat sehingga terciptanya kesembuhan alami.&nbsp; Iritasi kulit, peradangan pada kulit, yang dapat menyebabkan luka kulit dapat disembuhkan dengan Provitamin B5.</p><p><b>Vitamin C</b>&nbsp; Berperan sebagai antioksidan serta formula anti-aging dan anti-acne yang dapat membantu kulit tampak lebih cerah dan sehat, serta mencegah proses penuaan dini pada kulit</p><p><b>Kelopak Bunga Mawar</b> yang digunakan untuk membuat air mawar mengandung banyak vitamin, Selain itu Falvonoid (Antioksidan),tanin dan zinc juga sering ditemukan dalam air mawar. Semua kandungan tersebut berfungsi untuk memperbaiki tekstur dan kesehatan kulit secara keseluruhan.</p><p><b>Komposisi :</b></p><p>Aqua,ionic Perak Murni 99,99%, Vitamin E, Provitamin B-5, Vitamin C dan +ekstrak kelopak bunga mawar.</p><p><b>Kegunaan :</b></p><p>Efektif mengatasi berbagai masalah kulit wajah seperti : Jerawat,Flek Hitam,Kulit kering/Kusam,Kulit Keriput,Mengecilkan pori-pori wajah,menstabilkan PH diorgan intim wanita, sebagai Antiseptic alami serta penghilang bau serba guna.</p><p><b>Cara Pemakaian :</b></p><p>Arahkan BIO SILVER SPRAY ke wajah dan leher dengan jarak kira-kira 15-20cm. Pejamkan mata anda dan semprotkan langsung beberapa kali,biarkan hingga kering, BIO SILVER SPRAY dapat digunakan beberapa kali sepanjang hari untuk melembabkan kulit atau mengatur ulang make-up agar kulit anda terasa lebih segar,lembab dan bercahaya.</p><p>Gunakan BIO SILVER SPRAY setiap hari untuk memberi nutrisi dan perawatan yang menyegarkan serta melembabkan kulit wajah.</p><p><i><b>Simpan di bawah 25°,dan terlindung dari cahaya matahari.</b></i></p><div><div>Manfaat BIO SILVER SPRAY bagi tubuh :</div><div><br></div><ol><li>Membantu mengurangi kerusakkan pada rambut</li><li>Membantu pencegahan flu &amp; sinusitis</li><li>Membantu mengatasi penuaan dini</li><li>Membantu mengurangi garis-garis penuaan</li><li>Membantu menyembuhkan serta membantu menghilangkan bekas jerawat</li><li>Membantu mengecilkan pori-pori</li><li>Membantu mengencangkan wajah</li><li>Membantu mengobati sakit gigi, radang tenggorokan serta bau mulut</li><li>Membantu menghilangkan bau badan</li><li>Non Toxic, Tidak merusak ginjal, hati serta jantung</li><li>Membantu menguatkan fungsi pencernaan</li><li>Berfungsi sebagai penetral Racun</li><li>Aman dikonsumsi bersama obat dokter atau vitamin serta supplement lainnya</li><li>Anti bakteri : antibiotic &amp; antiseptic</li><li>Membantu mengurangi bau tidak sedap pada organ intim kewanitaan -&gt; pH seimbang</li></ol><p><br></p><p>ANJURAN PAKAI</p></div><div><div><b>Pemakaian Luar</b></div><div>Semprot ke wajah atau bagian tubuh yang membutuhkan Air ionik (Bio Silver Spray) 2 - 3 kali /hari</div></div><div><br></div><p><style type=\\\"text/css\\\">\\r\\np.p1 {margin: 0.0px 0.0px 8.0px 0.0px; text-align: justify; font: 11.0px 'Trebuchet MS'; color: #000000; -webkit-text-stroke: #000000}\\r\\nspan.s1 {font-kerning: none}\\r\\n</style><style type=\\\"text/css\\\">\\r\\np.p1 {margin: 0.0px 0.0px 8.0px 0.0px; text-align: justify; font: 11.0px 'Trebuchet MS'; color: #000000; -webkit-text-stroke: #000000}\\r\\nspan.s1 {font-kerning: none}\\r\\n</style></p>\",\"specification\":null,\"stock\":5,\"normal_price\":\"125000.00\",\"real_price\":\"99000.00\",\"point\":1,\"weight\":0.3,\"term\":null,\"confirmed\":1,\"open\":1,\"suspended\":0,\"photo_path\":{\"thumb_url\":\"http://shop.example/images/products/bioce_1.png\",\"photo_url\":\"http://shop.example/images/products/bioce_1.png\"}}},{\"id\":5,\"product_id\":3,\"quantity\":2,\"product_detail\":{\"id\":3,\"name\":\"Teh Anugerah\",\"description\":\"<p>Teh hitam asli tanpa campuran yang dipetik dari tiga daun teh pucuk terpilih dari perkebunan terbaik di jawa barat, diolah dengan proses Oksidasi Enzymatis sehingga menghasilkan aroma dan rasa yangnkhas berkualitas untuk kesehatan Anda.</p><p>Manfaat kesehatan dari minuman teh hitam :<br></p><ol><li>Teh hitam sebagai obat menurunkan berat badan dan obesitas</li><li>Teh hitam mengandung antioksidan tinggi untuk mencegah kerusakan yang disebabkan oleh radikal bebas sehingga memicu berbagai macam penyakit</li><li>Membantu mengurangi resiko serangan jantung dan stroke</li><li>Membantu melawan kanker dengan memperlambat pertumbuhan sel kanker</li><li>Membantu menjaga kelembaban dan kecerahan kulit wajah (Anti Aging Alami)</li><li>Membantu mengurangi kolesterol jahat dan meningkatkan kolesterol baik</li><li>Membantu menormalkan kadar asam urat didalam tubuh</li><li>Membantu pencegahan gejala flu, batuk, demam tinggi dan sakit kepala/migran</li><li>Membantu menurunkan kadar glukosa darah sehingga bermanfaat membantu penyembuhan penyakit diabetes</li><li>Membantu meningkatkan vitalitas dan stamina</li></ol><p><br></p><p>Saran Penyajian:</p><p>Untuk mendapatkan aroma, rasa dan manfaat yang maksimal,campurkan 0,5 sachet teh anugerah kedalam secangkir air panas (80’c). untuk mendapatkan manfaat maksimal, tambahkan madu/jahe/jeruk dan diminum selagi hangat.</p>\",\"specification\":\"PIRT No. 210320604081421\",\"stock\":10,\"normal_price\":\"125000.00\",\"real_price\":\"99000.00\",\"point\":1,\"weight\":0.3,\"term\":null,\"confirmed\":1,\"open\":1,\"suspended\":0,\"photo_path\":{\"thumb_url\":\"http://shop.example/images/products/teh_anugerah_1.png\",\"photo_url\":\"http://shop.example/images/products/teh_anugerah_1.png\"}}}]}}";
                var cart_sample_parse = JsonConvert.DeserializeObject<ProductCartModel>(cart_sample);
                ProductCarts = new ObservableCollection<ProductCart>(cart_sample_parse.Details.Carts);
                // Each line adds quantity times its real price as a whole number, e.g. 4 x 99000 +
                // 2 x 99000 = 594000.
                TotalPrice = ProductCarts.Sum(x => x.Quantity * Convert.ToInt64(x.ProductDetail.RealPrice));

                //courier + location
                IsLocationSet = true;
                IsCourierSet = true;
                MyLocation = JsonConvert.DeserializeObject<LocationObj>("{\"Province\":\"Jawa Barat\",\"City\":\"Kabupaten Indramayu\",\"SubDistric\":\"Kroya\",\"Id\":\"2068\"}");
                MyCourier = JsonConvert.DeserializeObject<CourierCostCost>("{\"value\":17000,\"etd\":\"1\",\"note\":\"\",\"fare_courier_id\":24,\"Name\":\"Citra Van Titipan Kilat (TIKI)\",\"ServiceName\":\"ONS\"}");
                // The sample fare is added to the goods total, as the courier path in
                // OnNavigatedTo does.
                SubTotal = TotalPrice + MyCourier.Value;
            }
            // The callback returns false, so the timer fires once after 300 ms. Neither load is
            // awaited, so both run in the background and may finish in either order after
            // construction.
            Device.StartTimer(TimeSpan.FromMilliseconds(300), () =>
           {
               GetSaldo();
               GetDefaultAddresses();
               return false;
           });
        }
        public ObservableCollection<ProductCart>ProductCarts
        {
            get =>_productCart;
            set => SetProperty(ref _productCart, value);
        }
        public long TotalPrice
        {
            get => _totalPrice;
            set =>SetProperty(ref _totalPrice, value);
        }
        public long SubTotal
        {
            get => _subtotal;
            set => SetProperty(ref _subtotal, value);
        }

        

        /// <summary>
        /// Opens the saved-address list with both sel and add set to true. An address chosen there
        /// comes back under the "address" key and is applied in OnNavigatedTo. A new Command is
        /// built on every get.
        /// </summary>
        public ICommand AddnewAddress
        {
            get
            {
                return new Command(
                                (c) =>
                                {
                                    IsAddressFromSelector = true;
                                    NavigationParameters x = new NavigationParameters();
                                    x.Add("sel", true);
                                    x.Add("add", true);
                                    _navigationService.NavigateAsync("AddressManagementListPage",x);
                                }
                                );
            }
        }

        /// <summary>
        /// Bound badge state. It is true only while shipping to an address whose IsPrimary flag was
        /// set when it was chosen.
        /// </summary>
        public bool IsAddrPrimary { get => _isAddrPrimary; set { _isAddrPrimary = value; OnPropertyChanged("IsAddrPrimary"); } }

        /// <summary>
        /// Same navigation as AddnewAddress but with add set to false. OnSetMyLocationExecuted also
        /// runs it once IsAddressFromSelector is true.
        /// </summary>
        public ICommand SelectMyLocation
        {
            get
            {
                return new Command(
                                () =>
                                {
                                    IsAddressFromSelector = true;
                                    NavigationParameters x = new NavigationParameters();
                                    x.Add("sel", true);
                                    x.Add("add", false);
                                    _navigationService.NavigateAsync("AddressManagementListPage", x);
                                }
                                );
            }
        }


        //1 = diambil sendiri 2= diantar
        protected int _sendPackageMode;
        /// <summary>
        /// Values set in this class: 0 when a pickable cart arrives and nothing is chosen yet, 1
        /// for pickup, and 2 for shipping. A cart that can't be picked up also gets 2. The pickup
        /// payload in OnOrderNowExecuted sends a literal 1 and does not read this property.
        /// </summary>
        public int SendPackageMode { get=>_sendPackageMode;
            set
            {
                _sendPackageMode = value;
                OnPropertyChanged("SendPackageMode");
            } 
        } 

        protected bool _isPickupSelected;
        /// <summary>
        /// Switching between pickup and courier rebuilds all of the address and price state.
        /// SubTotal is the goods total alone for pickup, or when no courier is chosen yet. It adds
        /// the courier fare only when shipping with a courier set. For example, 4 x 99000 plus a
        /// 17000 fare gives 413000. Needs CartDetail, and pickup mode needs at least one pickup
        /// address.
        /// </summary>
        public bool IsPickupSelected
        {
            get => _isPickupSelected;
            set
            {
                Console.WriteLine("step1");
                _isPickupSelected = value;
                Console.WriteLine("step1");
                // This first value is the goods total alone; the branch below replaces it when
                // shipping with a courier.
                SubTotal = ProductCarts.Sum(x => x.Quantity * Convert.ToInt64(x.ProductDetail.RealPrice));
                Console.WriteLine("step2");
                if (!value && MyCourier != null)
                {
                    SubTotal = ProductCarts.Sum(x => x.Quantity * Convert.ToInt64(x.ProductDetail.RealPrice)) + MyCourier.Value;
                }
                Console.WriteLine("step3");
                // The price counts as unavailable only when shipping with no courier chosen. In
                // pickup mode it is always available.
                PriceNotAvb = !value && !IsCourierSet;
                Console.WriteLine("step4");
                // The primary badge appears only for a shipped order, and only when CurAddr exists
                // and is primary.
                IsAddrPrimary = !value && (CurAddr!=null && CurAddr.IsPrimary);
                Console.WriteLine("step5");
                // In pickup mode the address can be changed only when there are at least two
                // pickup offices; with one, it is fixed. Shipping always allows a change.
                IsAvbSelectAddr = value ? CartDetail.pickupable.address.Count > 1 : true;
                Console.WriteLine("step6");
                // Pickup shows the first office, which is why pickup mode needs a non-empty list.
                // Shipping shows CurAddr, or an empty title when none is chosen.
                CurAddrTitle = (value ? CartDetail.pickupable.address.First().name : (CurAddr == null ? "" : CurAddr.NamaAlamat) );
                Console.WriteLine("step7");
                // The id is always taken from the first office, in both modes, but
                // OnOrderNowExecuted only checks it for pickup. An empty list gives "", which
                // blocks a pickup order.
                PickupAddressId = (CartDetail.pickupable.address.FirstOrDefault()?.id.ToString() ?? "");
                Console.WriteLine("step8");
                // Pickup always counts as having a location. Shipping counts only once CurAddr
                // exists.
                IsLocationSet = (value ? true : (!value && (CurAddr!=null)? true:false) );
                CurAddrFull = (value ? CartDetail.pickupable.address.First().detail : (CurAddr == null ? "" : CurAddr.DetailAlamat + " \n" + CurAddr.LocationString));
                Console.WriteLine("step9");
                OnPropertyChanged("IsPickupSelected");
            }
        }
          
        /// <summary>
        /// Does nothing when the cart can't be picked up, so SendPackageMode keeps the 2 set in
        /// OnNavigatedTo. Otherwise an action sheet offers pickup or shipping. Each option first
        /// sets IsPickupSelected, whose setter rebuilds prices and address text, and then sets the
        /// matching SendPackageMode.
        /// </summary>
        public ICommand OnSelectPickup
        {
            get
            {
                return new Command(
                    (c) =>
                    {
                if (!CartDetail.pickupable.IsPickable) { return;  }

                var xmenus = new List<ActionSheetOption>
                {
                    new ActionSheetOption("Ambil di Kantor Pusat", () => {
                            IsPickupSelected = true;
                            SendPackageMode = 1;
                        }),
                    new ActionSheetOption("Dikirim Ekspedisi", () => {
                            IsPickupSelected = false;
                            SendPackageMode = 2;
                        }),
                };
                UserDialogs.Instance.ActionSheet(new ActionSheetConfig()
                {
                    UseBottomSheet = false,
                    Title = "Pilih Tipe Pesanan",
                    Options = xmenus
                });
            }
            );
            }
        }
        /// <summary>
        /// Loads the user's saved addresses and, if one has Flag equal to 1, makes it the shipping
        /// address. A non-200 status only hides the loader and leaves every field as it was. An
        /// exception shows an alert and pops the current page, which leaves checkout. The loader is
        /// hidden on every path.
        /// </summary>
        private async Task GetDefaultAddresses()
        {
            // Set before the request, so from here on the location button opens the saved-address
            // list instead of the province selector.
            IsAddressFromSelector = true;
            UserDialogs.Instance.ShowLoading("loading...");
            try
            {
                var res = await _api.GetAddresses(new { client_id = Constants.ClientId }, Constants.Authorization);
                if (res.Status.Code != 200)
                {
                    UserDialogs.Instance.HideLoading();
                    return;
                }
                // Only the first address with Flag 1 is used. With none, no address is preset.
                var dacard = res.Details.Addresses.FirstOrDefault(x => x.Flag == 1);
                if (dacard != null)
                {
                    var defCard = dacard.UserAddress;
                    MyLocation = defCard.Location;
                    BuyerName = defCard.NamaPenerima;
                    BuyerPhone = defCard.Phone;
                    KodePos = defCard.KodePos;
                    DetailAddr = defCard.DetailAlamat;
                    IsLocationSet = true;
                    // The courier fare depends on the destination, so any earlier courier is
                    // cleared and must be picked again.
                    MyCourier = null;
                    IsCourierSet = false;
                    CurAddr = dacard.UserAddress;
                    // The badge takes the address's own primary flag before the object itself is
                    // marked primary.
                    IsAddrPrimary = CurAddr.IsPrimary; CurAddr.IsPrimary = true;
                    CurAddrFull = CurAddr.DetailAlamat + " \n" + CurAddr.LocationString;
                    CurAddrTitle = CurAddr.NamaAlamat;
                    IsAvbSelectAddr = true; 
                }
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception ex)
            {
                var ok = ex;
                UserDialogs.Instance.HideLoading();

                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("KESALAHAN", "Tidak dapat memuat list alamat", "OK");
                await Xamarin.Forms.Application.Current.MainPage.Navigation.PopAsync();
            }
        }

        /// <summary>
        /// Bound flag for the address-change control. IsPickupSelected sets it from the number of
        /// pickup offices; choosing an address sets it to true.
        /// </summary>
        protected bool _isAvbSelectAddr;
        public bool IsAvbSelectAddr { get=>_isAvbSelectAddr;  
            set
            {
                _isAvbSelectAddr = value;
                OnPropertyChanged("IsAvbSelectAddr");
            }
        }

        protected string _curAddrFull;
        public string CurAddrFull
        {
            get => _curAddrFull;
            set
            {
                _curAddrFull = value;
                OnPropertyChanged("CurAddrFull");
            }
        }

        protected string _curAddrTitle;
        public string CurAddrTitle
        {
            get => _curAddrTitle;
            set
            {
                _curAddrTitle = value;
                OnPropertyChanged("CurAddrTitle");
            }
        }

        /// <summary>
        /// Id of the chosen pickup office as text. Null or empty means none is chosen, and
        /// OnOrderNowExecuted rejects a pickup order in that state.
        /// </summary>
        protected string PickupAddressId;//alamat kantor

        /// <summary>
        /// Saved address currently used for shipping. Its fields fill the courier order payload and
        /// the shipping title and text that IsPickupSelected builds.
        /// </summary>
        protected Help.UserAddress _curAddr;
        public Help.UserAddress CurAddr
        {
            get => _curAddr;
            set
            {
                _curAddr = value;
                OnPropertyChanged("CurAddr");
            }
        }

        private DelegateCommand _setMylOCATION;
        public DelegateCommand SetMyLocation => _setMylOCATION ?? (_setMylOCATION = new DelegateCommand(OnSetMyLocationExecuted));
        /// <summary>
        /// Decides what the location button does. In pickup mode it shows a sheet of pickup
        /// offices. Otherwise it opens the saved-address list once IsAddressFromSelector is true,
        /// or the province-level location selector before that.
        /// </summary>
        async void OnSetMyLocationExecuted()
        {
            if (IsPickupSelected)//choose address
            {
                UserDialogs.Instance.ActionSheet(new ActionSheetConfig()
                {
                    Title = "Alamat Pickup",
                    Message = "Pilih Alamat Pengambilan",
                    Cancel = new ActionSheetOption("Batal"),
                    UseBottomSheet = true,
                    Options = CartDetail.pickupable.address.Select((x,i) => new ActionSheetOption(x.name, () => {
                                            CurAddrFull = CartDetail.pickupable.address[i].detail;
                                            CurAddrTitle = CartDetail.pickupable.address[i].name;
                                            PickupAddressId =CartDetail.pickupable.address[i].id.ToString() ?? "";
                                                    })).ToList()
                });
                return;
            }
            //kurir && manual
            if (IsAddressFromSelector)
            {
                SelectMyLocation.Execute(1);
                return;
            }
            else
            {
                NavigationParameters p = new NavigationParameters();
                p.Add(LocationSelectorPageViewModel.LOAD_PROVINCE, true);
                await _navigationService.NavigateAsync(nameof(LocationSelectorPage), p);
            }
        }
        /// <summary>
        /// Set to true by the address commands and by GetDefaultAddresses. While it is false, the
        /// location button opens LocationSelectorPage.
        /// </summary>
        protected bool IsAddressFromSelector;
        /// <summary>
        /// Navigation key under which the cart lines arrive in OnNavigatedTo.
        /// </summary>
        public static readonly string CARTS = "product.cart";

        private DelegateCommand _setMyCourier;
        public DelegateCommand SetMyCourier => _setMyCourier ?? (_setMyCourier = new DelegateCommand(OnSetMyCourierExecuted));
        /// <summary>
        /// Passes the cart lines, the destination id and the upgrade flag to the courier selector.
        /// It reads MyLocation.Id, so a location must be set first. The chosen fare comes back
        /// under COURIER_SEL and is applied in OnNavigatedTo.
        /// </summary>
        async void OnSetMyCourierExecuted()
        {
            NavigationParameters p = new NavigationParameters();
            p.Add(CourierSelectorPageViewModel.CARTS, ProductCarts.ToList());
            p.Add(CourierSelectorPageViewModel.DEST_ID, MyLocation.Id);
            p.Add("up", IsForUpgrade);
            await _navigationService.NavigateAsync(nameof(CourierSelectorPage), p);
        }

        private DelegateCommand _gotoTopup;
        public DelegateCommand GotoTopup => _gotoTopup ?? (_gotoTopup = new DelegateCommand(OnGotoTopup));
        async void OnGotoTopup()
        {
            await _navigationService.NavigateAsync(nameof(DepositeTopupPage));
        }

        /// <summary>
        /// Opens the bank form filled with the current BankData. A null answer keeps the old data.
        /// A returned value goes through the BankData setter, which recomputes IsBankFilled.
        /// </summary>
        public ICommand FillRekCommand
        {
            get
            {
                return new Command(async () =>
                {
                    var np = new NewBankFormPage();
                    var resp = await np.Ask(BankData);
                    if(resp != null)
                    {
                        BankData = resp;
                    }
                });
            }
        }

        protected LocationObj _mylocation;
        public LocationObj MyLocation
        {
            get => _mylocation;
            set => SetProperty(ref _mylocation, value);
        }

        protected CourierCostCost _myCourier;
        public CourierCostCost MyCourier
        {
            get => _myCourier;
            set => SetProperty(ref _myCourier, value);
        }

        /// <summary>
        /// Deposit balance loaded by GetSaldo. OnNavigatedTo compares it with SubTotal when a
        /// courier arrives.
        /// </summary>
        protected double _sisaSaldo;
        public double SisaSaldo
        {
            get => _sisaSaldo;
            set => SetProperty(ref _sisaSaldo, value);
        }

        protected bool _isLocationSet;
        public bool IsLocationSet
        {
            get => _isLocationSet;
            set => SetProperty(ref _isLocationSet, value);
        }
        protected bool _isCourierSet;
        public bool IsCourierSet
        {
            get => _isCourierSet;
            set => SetProperty(ref _isCourierSet, value);
        }
        protected bool _isCheckTerm;
        public bool IsCheckTerm
        {
            get => _isCheckTerm;
            set => SetProperty(ref _isCheckTerm, value);
        }

        protected bool _isSaldoShown;
        public bool IsSaldoShown
        {
            get => _isSaldoShown;
            set { 
                SetProperty(ref _isSaldoShown, value); 
            }
        }

        /// <summary>
        /// Copies the deposit total into SisaSaldo and only then shows the balance. On failure the
        /// error is logged and reported, the balance stays hidden and the user sees no alert.
        /// Because it is async void, callers can't await it.
        /// </summary>
        public async void GetSaldo()
        {
            try
            {
                var client_id =new { client_id = Constants.ClientId };
                var resp = await _api.CheckDeposite(client_id, Constants.Authorization);
                System.Console.WriteLine("NEW SALDO: "+resp.Details.Deposit);
                SisaSaldo = resp.Details.DepositTotal;
                IsSaldoShown = true;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Error refresh deposit: "+ex.Message);
                Utils.Utils.SendErrReport(ex);
            }
        }

        //execute
        DelegateCommand _orderNow;
        public DelegateCommand OrderNow => _orderNow ?? (_orderNow = new DelegateCommand(OnOrderNowExecuted));
        /// <summary>
        /// Checks run in this order, and the first one that fails shows its alert and stops: terms
        /// accepted, a pickup office chosen in pickup mode, a courier chosen when shipping. The
        /// upgrade payload is built before the confirmation dialog. After the user confirms,
        /// exactly one payload is passed to Orderproduct.
        /// </summary>
        async void OnOrderNowExecuted()
        {
            // With a debugger attached, fixed test values replace the receiver fields before
            // anything else runs.
            if (Debugger.IsAttached)
            {
                DetailAddr = "test development, ini alamat";
                BuyerName = "Budi Santoso";
                BuyerPhone = "0800000000";
            }
            if (!IsCheckTerm)
            {
                await _dialogService.DisplayAlertAsync("PERHATIAN", "Mohon ceklis syarat dan ketentuan", "OK");
                return;
            }
            if (IsPickupSelected && string.IsNullOrEmpty(PickupAddressId)) {
                await _dialogService.DisplayAlertAsync("PERHATIAN", "Mohon pilih alamat pengambilan", "OK");
                return;
            }
            if (!IsPickupSelected && !IsCourierSet)
            {
                await _dialogService.DisplayAlertAsync("PERHATIAN", "Mohon pilih kurir", "OK");
                return;
            }
            
            var cartss = string.Join(",", ProductCarts.Select(x => x.Id.ToString() ?? ""));
            Object data = null;
            // Upgrade orders send the receiver fields copied from the chosen address, the bank
            // account data and order_mode "upgrade". The courier id is null when no courier is
            // chosen.
            if (IsForUpgrade)
            {
                data = new { client_id = Constants.ClientId, carts = cartss, fare_courier_id = MyCourier?.FareCourierId,
                        address = DetailAddr, receiver = BuyerName, phone =BuyerPhone, note = "", kodepos=KodePos,name_account = BankData.OwnerName,bank_list = BankData.BranchOffice,
                                    nomor_account= BankData.Number,name_bank = BankData.BankName, email = BuyerEmail,order_mode = "upgrade"};
            }
           
            // Choosing "Kembali" returns false and ends checkout here without calling the server.
            if (!await _dialogService.DisplayAlertAsync("KONFIRMASI PEMBELIAN", "Pastikan produk yang Anda pesan sudah sesuai.", "Ya", "Kembali"))
            {
                return;
            }
            if (!IsForUpgrade)
            {
                // Pickup sends only the carts, mode 1 and the office id. Shipping sends the fare
                // id and the receiver fields from CurAddr. In this class MyCourier is set whenever
                // IsCourierSet is true, and the check above requires IsCourierSet.
                if (IsPickupSelected)
                {
                    Orderproduct(new { carts = cartss, send_package_mode = 1, pickup_address_id = PickupAddressId });
                }
                else
                {
                    Orderproduct(new
                    {
                        carts = cartss,
                        fare_courier_id = MyCourier.FareCourierId,
                        detail_alamat = CurAddr.DetailAlamat,
                        receiver = CurAddr.NamaPenerima,
                        phone = CurAddr.Phone,
                        kodepos = CurAddr.KodePos
                    });
                }
            }
            else
            {
                Orderproduct(data);
            }
        }
        /// <summary>
        /// Shared by Orderproduct and DoPaymentHandle. Replacing it cancels whichever order or
        /// payment request is still running.
        /// </summary>
        CancellationTokenSource _ct;
        /// <summary>
        /// Creates the order and, on status 200, starts payment with the new transaction id and
        /// mobile set to 1. Each call first cancels the previous request, so a repeated tap aborts
        /// the earlier one; that request's TaskCanceledException only hides the loader. A non-200
        /// status shows the first server message. HTTP and web failures are reported, logged and
        /// shown with a connection message.
        /// </summary>
        public async void Orderproduct(Object param)
        {
            if (_ct != null)
            {
                _ct.Cancel();
            }
            _ct = new CancellationTokenSource();

            System.Console.WriteLine("ORDER: " + JsonConvert.SerializeObject(param));
            UserDialogs.Instance.ShowLoading("Memproses pesanan...");
           
            try
            {
                var resp = await _api.CreateOrderProduct(param, Constants.Authorization,_ct.Token);

                UserDialogs.Instance.HideLoading();
                if (resp.Status.Code != 200)
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", resp.Status.Message[0] ?? "", "OK");
                    return;
                }
                else
                {
                    var param_payment = new Dictionary<string, Object>
                    {
                        { "client_id", Constants.ClientId },
                        { "transaction_id", resp.Details.Id },
                        { "mobile", 1},
                    };
                    // Not awaited. From here DoPaymentHandle shows and hides its own loader and
                    // dialogs.
                    DoPaymentHandle(param_payment, resp);
                }
            }
            catch(ApiException apiexc)
            {
                // An HTTP error body is parsed with the cart model only to read Status.Message.
                // The loader is hidden after the alert has been closed. A body without a message
                // is reported and shown as it is, below.
                if (apiexc.HasContent)
                {
                    ProductCartModel res = null;
                    try { res = apiexc.GetContentAs<ProductCartModel>(); } catch (JsonException) { }
                    var firstMsg = res?.Status?.Message?.FirstOrDefault();

                    if (firstMsg != null)
                    {
                        await _dialogService.DisplayAlertAsync("KESALAHAN", firstMsg, "OK");
                        UserDialogs.Instance.HideLoading();
                        return;
                    }
                }
                // Other errors are reported, and the raw content, which may be empty, is shown.
                Utils.Utils.SendErrReport(apiexc);
                UserDialogs.Instance.HideLoading();
                System.Console.WriteLine("API ERROR: " + apiexc.Content);
                await _dialogService.DisplayAlertAsync("KESALAHAN", apiexc.Content ?? "", "OK");

            }
            catch (TaskCanceledException){
                UserDialogs.Instance.HideLoading();
            }
            catch(System.Net.Http.HttpRequestException httpex)
            {
                Utils.Utils.SendErrReport(httpex);
                UserDialogs.Instance.HideLoading();
                System.Console.WriteLine("HTTP ERROR: " + httpex.Message);
                // The exception text is added after the connection message, so the user sees both.
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat terhubung ke Internet. "+ httpex.Message, "OK");
            }
            catch (System.Net.WebException webex)
            {
                Utils.Utils.SendErrReport(webex);
                UserDialogs.Instance.HideLoading();
                System.Console.WriteLine("HTTP ERROR: " + webex.Message);
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat terhubung ke Internet. " + webex.Message, "OK");
            }
           
        }

        /// <summary>
        /// Second step of checkout: asks the server for a payment URL for an order that already
        /// exists. Status 405 means the PIN is wrong or missing, so a PIN dialog is shown and this
        /// method calls itself again with the entered PIN. Status 404 means no PIN is set up yet,
        /// so setup runs first and then the request is repeated without a PIN. Code 200 opens the
        /// web payment page, and any other code shows the server message.
        /// </summary>
        private async void DoPaymentHandle(Dictionary<string, Object> param_payment,ProductReportDetailModel res,string pin = null)
        {
            // The pin key is written into the same dictionary the caller passed in, so it stays
            // there for any later call that reuses that dictionary.
            if (!string.IsNullOrEmpty(pin))
            {
                param_payment["pin"] = pin;
            }
            //status.code: 405 --> pin salah / tdk diisi
            //404 --> sekuriti pin harus disetting

            UserDialogs.Instance.ShowLoading("Memproses pembayaran...");
            PaymentUrisResponse res_create_payment;
            try
            {
                // Uses Orderproduct's token, so a new order started meanwhile cancels this
                // request, which then only hides the loader.
                res_create_payment = await _api.CreateOrderProductUrl(param_payment, Constants.Authorization, _ct.Token);
            }
            catch (OperationCanceledException)
            {
                UserDialogs.Instance.HideLoading();
                return;
            }
            catch (Exception ex)
            {
                Utils.Utils.SendErrReport(ex);
                UserDialogs.Instance.HideLoading();
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat memproses pembayaran. " + ex.Message, "OK");
                return;
            }
            UserDialogs.Instance.HideLoading();
            
            if (res_create_payment.Status.Code == 405)
            {
                // A message containing "salah" in any letter case is shown before the PIN dialog
                // opens again. Any other 405 goes straight to the dialog.
                if(res_create_payment.Status.Message.Any(c=> (c ?? "").ToLower().Contains("salah"))){
                    await _dialogService.DisplayAlertAsync("KESALAHAN",res_create_payment.Status.Message[0]??"", "OK");
                }
                // The callback ignores an empty PIN. Otherwise it waits, marks the dialog as
                // authenticated and retries with that PIN; another wrong PIN brings the retry back
                // to this branch.
                var pinV = new PinDialogView(); pinV.AuthCallback += async (sss,eee) => {
                    if (string.IsNullOrEmpty(eee.Pin))
                    {
                        return;
                    }
                    await Task.Delay(400);
                    eee.PinDialog.SetAuthStatus(true,false);
                    await Task.Delay(200);
                    DoPaymentHandle(param_payment, res,eee.Pin);
                };
                pinV.Show(false);
                return;

            }
            else if (res_create_payment.Status.Code == 404)
            {
                //need set up pin
                await _dialogService.DisplayAlertAsync("KESALAHAN","Anda belum mengatur PIN, mohon atur PIN terlebih dahulu untuk keamanan transaksi Anda.","ATUR PIN");
                // Payment is retried only if setup succeeds. If setup is cancelled, checkout ends
                // here with the order already created on the server.
                var dopin =await PinDialogView.DoSetupPin(null, false,true, null);
                if (dopin)
                {
                    DoPaymentHandle(param_payment, res);
                }
                return;
            }

            if (res_create_payment.Status.Code != 200)
            {
                await _dialogService.DisplayAlertAsync("KESALAHAN", res_create_payment.Status.Message?.FirstOrDefault() ?? "", "OK");
                return;
            }

           // Reached only for status 200, so Details.Url is read here.
           await _dialogService.DisplayAlertAsync("PEMESANAN BERHASIL","Pemesanan produk telah kami terima, akan segera kami proses setelah anda menyelesaikan pembayaran.", "BAYAR");


           // Waits until the web payment page completes before going on to the report.
           await new GrassWebPaymentPage(res_create_payment.Details.Url)
                   .WaitingForPayment(false);
            System.Console.WriteLine("res payment ok");
            NavigationParameters p =new NavigationParameters();
            // The report page is keyed by the transaction id from the order response, not from the
            // payment response.
            p.Add(ProductReportDetailPageViewModel.TRANS_KEY, res.Details.Id);
            await _navigationService.NavigateAsync("ProductReportDetailPage",p);

            await Task.Delay(500);
            // The short wait above lets the report page reach the stack first. The stack is copied
            // with ToList because RemovePage changes it during the loop. Pages whose title
            // contains "Keranjang" or "Ringkasan" are removed, so going back skips them.
            foreach (var page in Xamarin.Forms.Application.Current.MainPage.Navigation.NavigationStack.ToList())
            {
                System.Console.WriteLine("PAGE >>" + page.Title);
                if (page.Title.Contains("Keranjang") || page.Title.Contains("Ringkasan"))
                {
                    Xamarin.Forms.Application.Current.MainPage.Navigation.RemovePage(page);
                }
            }

        }

        //__________fr summary
        protected string _buyerName;
        public string BuyerName
        {
            get => _buyerName;
            set => SetProperty(ref _buyerName, value);
        }
        protected string _buyerPhone;
        public string BuyerPhone
        {
            get => _buyerPhone;
            set => SetProperty(ref _buyerPhone, value);
        }
        protected string _buyerEmail;
        public string BuyerEmail{
            get => _buyerEmail;
            set { _buyerEmail = value;OnPropertyChanged("BuyerEmail"); }
        }

        protected bool _isForUpgrade;
        public bool IsForUpgrade{
            // Turned on when an upgrade level arrives. It switches OnOrderNowExecuted to the
            // upgrade payload and is sent to the courier selector as "up".
            get=>_isForUpgrade;
            set{_isForUpgrade = value;OnPropertyChanged("IsForUpgrade"); }
        }

        protected string _deteilAddr;
        public string DetailAddr
        {
            get => _deteilAddr;
            set => SetProperty(ref _deteilAddr, value);
        }
        protected string _kodePos;
        public string KodePos
        {
            get => _kodePos;
            set => SetProperty(ref _kodePos, value);
        }

        protected bool _IsBankFilled;
        /// <summary>
        /// Placeholder shown until the bank form is filled. It has no Number, so IsBankFilled
        /// starts false.
        /// </summary>
        protected UserBank _bankData = new UserBank() { OwnerName="ISI DATA",Type= "Klik untuk mengisi data."};
        public UserBank BankData
        {
            get=>_bankData;
            set { _bankData = value;
                IsBankFilled = !string.IsNullOrEmpty(value.Number);
                OnPropertyChanged("BankData"); }
        }
        public bool IsBankFilled { get=>_IsBankFilled;
            set
            {
                _IsBankFilled = value;
                OnPropertyChanged("IsBankFilled");
            }
        }

        /// <summary>
        /// Starts true because no price is shown until a courier is chosen or pickup is selected.
        /// </summary>
        bool _priceNotAvb = true;
        public bool PriceNotAvb
        {
            get => _priceNotAvb;
            set
            {
                _priceNotAvb = value;
                OnPropertyChanged("PriceNotAvb");
            }
        }

        /// <summary>
        /// Set only when a courier arrives, as SisaSaldo &lt; SubTotal. For example, a 500000
        /// balance against a 611000 subtotal gives true.
        /// </summary>
        protected bool _isSaldoNotEnough;
        public bool IsSaldoNotEnough
        {
            get => _isSaldoNotEnough;
            set => SetProperty(ref _isSaldoNotEnough, value);
        }

        /// <summary>
        /// Stored when an upgrade level arrives; IsForUpgrade is the value the order code reads.
        /// </summary>
        UserLevelsMember UpLevel;
        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

        /// <summary>
        /// Holds the pickupable data that IsPickupSelected, OnSelectPickup and the pickup sheet
        /// read directly, so it must be set before any of them runs.
        /// </summary>
        ProductCartDetails _cartDetail;
        public ProductCartDetails CartDetail { get=>_cartDetail;
            set
            {
                _cartDetail = value;
                OnPropertyChanged("CartDetail");
            } }

        /// <summary>
        /// Sum of line quantities, e.g. 4 + 2 + 2 = 8.
        /// </summary>
        long _totalBarang;
        public long TotalBarang
        {
            get => _totalBarang;set
            {
                _totalBarang = value;
                OnPropertyChanged("TotalBarang");
            }
        }

        /// <summary>
        /// Navigation key under which the cart detail with pickup data arrives.
        /// </summary>
        internal static string CARTDETAIL = "product.cart.detail";
        /// <summary>
        /// Every parameter is optional, and each block runs only when its value is present. The
        /// blocks run in a fixed order: upgrade level, cart detail, cart lines, location, courier,
        /// then saved address. So a saved address that arrives together with a courier clears that
        /// courier again.
        /// </summary>
        public async void OnNavigatedTo(INavigationParameters parameters)
        {
            var carts = parameters.GetValue<ProductCartDetails>(CARTDETAIL);
            var cartpr = parameters.GetValue<ObservableCollection<ProductCart>>(CARTS);
            var locArea = parameters.GetValue<LocationObj>(LocationSelectorPageViewModel.LOCATION_RETURN);
            var courier = parameters.GetValue<CourierCostCost>(CourierSelectorPageViewModel.COURIER_SEL);

            var seladdr = parameters.GetValue<Help.UserAddress>("address");

            var mup = parameters.GetValue<UserLevelsMember>(Associate.UpgradeLevelPageVM.KEY_LEVELMEMBER_ID);
            if (mup != null)
            {
                UpLevel = mup;IsForUpgrade = true;
            }

            if (carts != null)
            {
                // 0 means pickup is possible but nothing is chosen yet. A cart that can't be
                // picked up goes straight to 2, shipping.
                SendPackageMode = ( (carts.pickupable.IsPickable)? 0: 2);
                if (Debugger.IsAttached)
                {
                    // With a debugger attached, two extra pickup offices are added so the pickup
                    // sheet has several choices.
                    carts.pickupable.address.Add(new PickupAddress() { cost = 0, name = "Plaza Blok M", detail = "Jalan Iskandarsyah II No.7, RW. 2, Melawai, Kebayoran Baru, RT.3/RW.1, Melawai, Kby. Baru\nKota Jakarta Selatan, Daerah Khusus Ibukota Jakarta 12160" });
                    carts.pickupable.address.Add(new PickupAddress()
                    {
                        cost = 0,
                        detail = "Jl. Angkasa I No.2 Kemayoran\nJakarta Pusat, DKI Jakarta 10610",
                        name = "Pasar Kemayoran"
                    });
                }
                
                CartDetail = carts;

                System.Console.WriteLine("cart detail: "+JsonConvert.SerializeObject(CartDetail));
            }

            if (cartpr != null)
            {
                // The same cart objects get IsFooter set, true only on the last one; with three
                // lines, only index 2 is true.
                ProductCarts = new ObservableCollection<ProductCart>(cartpr.ToList().Select((x, y) => { x.IsFooter = y == cartpr.Count - 1; return x;}).ToList());

                System.Console.WriteLine("CARTS: " + JsonConvert.SerializeObject(cartpr));
                TotalBarang = ProductCarts.Sum(x => x.Quantity);
                // TotalPrice holds the goods only. SubTotal adds the fare once a courier arrives.
                TotalPrice = ProductCarts.Sum(x => x.Quantity * Convert.ToInt64(x.ProductDetail.RealPrice));

            }
            // A new location from the selector makes the old fare invalid, so the courier is
            // cleared and must be chosen again.
            if (locArea != null)
            {
                MyLocation = locArea;
                IsLocationSet = true;
                MyCourier = null;
                IsCourierSet = false;
                System.Console.WriteLine("LOC OBJ: " + JsonConvert.SerializeObject(locArea));
            }
            if (courier != null)
            {
                IsCourierSet = true;
                MyCourier = courier;
                // Goods plus fare, e.g. 594000 + 17000 = 611000. PriceNotAvb is cleared so the
                // total is shown.
                SubTotal = TotalPrice + MyCourier.Value;
                PriceNotAvb = false;
                IsSaldoNotEnough = SisaSaldo< SubTotal;
                System.Console.WriteLine("===== OK? " + IsSaldoNotEnough.ToString() + String.Format("{0} -- {1}",SisaSaldo, SubTotal));

            }
            if (seladdr != null)
            {
                System.Console.WriteLine("add selected: primary? "+ seladdr.IsPrimary.ToString());
                MyLocation = seladdr.Location;
                BuyerName = seladdr.NamaPenerima;
                BuyerPhone = seladdr.Phone;
                KodePos = seladdr.KodePos;
                DetailAddr = seladdr.DetailAlamat;
                IsLocationSet = true;
                MyCourier = null;
                IsCourierSet = false;
                PriceNotAvb = true;
                // CurAddr must be set before IsPickupSelected below, because that setter reads it
                // to build the shipping title, the text and the primary badge.
                CurAddr = seladdr; IsAddrPrimary = CurAddr.IsPrimary; CurAddr.IsPrimary = seladdr.IsPrimary;
                CurAddrFull = CurAddr.DetailAlamat + " \n" + CurAddr.LocationString;
                CurAddrTitle = CurAddr.NamaAlamat;
                IsAvbSelectAddr = true;
                // Setting false runs the whole setter, so CartDetail must already be set. It
                // switches to shipping and, with the courier cleared above, marks the price
                // unavailable.
                IsPickupSelected = false;
            }
        }
    }
}
