/*
 * Backs a stockist's product list screen. Construction builds a REST client and starts loading the
 * product list in the background. Tapping a product fetches its detail into ProductDetail and
 * opens the detail panel through IsExpand. The options sheet opens a subsidy editor for the chosen
 * product. IsLoading, IsExpand and ProductDetail are the bindable state these calls share with the
 * view.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using TordaVia.Models.APIModels.Product;
using TordaVia.Services;
using TordaVia.Services.API;
using TordaVia.Views;
using TordaVia.Views.Product;
using Newtonsoft.Json;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using Xamarin.Forms;

namespace TordaVia.ViewModels.Product
{
    public class StockistProductListViewModel : BindableBase, INavigatedAware
    {
        /// <summary>
        /// Set only by the constructor; used for alerts, action sheets and the order-management
        /// navigation.
        /// </summary>
        private IPageDialogService _dialogService;
        private INavigationService _navigationService;
        private IGrassAPI _api;
        /// <summary>
        /// Starts as true so the view shows its loading state from construction, before
        /// UpdateListStock has issued its request.
        /// </summary>
        private bool _isLoading = true;
        private double _expandedPercentage;
        private bool _isExpand;
        private ProductDetails _productDetail;
        private int _unreadCount;
        private ObservableCollection<ProductItem> _Products;
        
        public StockistProductListViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _dialogService = dialogService;
            _navigationService = navigationService;
            // The Refit client is built here rather than injected, so every instance of this view
            // model gets its own client aimed at Constants.API_ENDPOINT.
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);

            // Parses the embedded product list into the dummydata field; nothing else in this
            // class reads that field.
            dummydata = JsonConvert.DeserializeObject<ProductListModel>( "{\"status\":{\"code\":200,\"confirm\":\"success\",\"message\":[\"Success get products\"]},\"details\":{\"products\":[{\"id\":1,\"name\":\"ALUZE MINUMAN BERKOLLAGEN\",\"stock\":4316,\"is_kitting\":\"F\",\"normal_price\":\"330000.00\",\"real_price\":\"275000.00\",\"url_image\":\"http://shop.example/assets/img/product/aluze.jpg\"},{\"id\":2,\"name\":\"AKUARINE COLLAGEN BODY SOAP 60 ML\",\"stock\":6110,\"is_kitting\":\"F\",\"normal_price\":\"204000.00\",\"real_price\":\"170000.00\",\"url_image\":\"http://shop.example/assets/img/product/akuarine.jpg\"},{\"id\":3,\"name\":\"BIOCE SILVER SPRAY\",\"stock\":8231,\"is_kitting\":\"F\",\"normal_price\":\"120000.00\",\"real_price\":\"100000.00\",\"url_image\":\"http://shop.example/assets/img/product/bioce_1.jpg\"},{\"id\":4,\"name\":\"ELPLUS\",\"stock\":9623,\"is_kitting\":\"F\",\"normal_price\":\"236400.00\",\"real_price\":\"197000.00\",\"url_image\":\"http://shop.example/assets/img/product/elplus.jpg\"},{\"id\":6,\"name\":\"TEH ANUGERAH\",\"stock\":7364,\"is_kitting\":\"F\",\"normal_price\":\"165600.00\",\"real_price\":\"138000.00\",\"url_image\":\"http://shop.example/assets/img/product/tehanugerah.jpg\"},{\"id\":7,\"name\":\"VOR VI\",\"stock\":9024,\"is_kitting\":\"F\",\"normal_price\":\"231000.00\",\"real_price\":\"192500.00\",\"url_image\":\"http://shop.example/assets/img/product/vorvi1.jpg\"},{\"id\":19,\"name\":\"KOPI MANSAP\",\"stock\":6212,\"is_kitting\":\"F\",\"normal_price\":\"360000.00\",\"real_price\":\"300000.00\",\"url_image\":\"http://shop.example/assets/img/product/kopimansap.jpg\"},{\"id\":21,\"name\":\"PROMO BUPO KOPI MANSAP (4 BOX 40 SACHET)\",\"stock\":1553,\"is_kitting\":\"T\",\"normal_price\":\"1200000.00\",\"real_price\":\"1000000.00\",\"url_image\":\"http://shop.example/assets/img/product/kopimansap.jpg\"},{\"id\":22,\"name\":\"BUPO ALUZE (3 BOX)\",\"stock\":1438,\"is_kitting\":\"T\",\"normal_price\":\"900000.00\",\"real_price\":\"750000.00\",\"url_image\":\"http://shop.example/assets/img/product/bupoaluze.jpg\"},{\"id\":23,\"name\":\"PAKET BUPO BIOCE (8 BOTOL)\",\"stock\":1028,\"is_kitting\":\"T\",\"normal_price\":\"840000.00\",\"real_price\":\"700000.00\",\"url_image\":\"http://shop.example/assets/img/product/bioce_1.jpg\"},{\"id\":24,\"name\":\"PAKET BUPO AKUARINE (5 BOTOL)\",\"stock\":1222,\"is_kitting\":\"T\",\"normal_price\":\"930000.00\",\"real_price\":\"775000.00\",\"url_image\":\"http://shop.example/assets/img/product/bupoakuarine.jpg\"},{\"id\":25,\"name\":\"PAKET BUPO ELPLUS (4 BOTOL)\",\"stock\":2405,\"is_kitting\":\"T\",\"normal_price\":\"870000.00\",\"real_price\":\"725000.00\",\"url_image\":\"http://shop.example/assets/img/product/bupoelplus.jpg\"},{\"id\":27,\"name\":\"PAKET BUPO TEH ANUGERAH (6 BOX)\",\"stock\":1227,\"is_kitting\":\"T\",\"normal_price\":\"912000.00\",\"real_price\":\"760000.00\",\"url_image\":\"http://shop.example/assets/img/product/bupotehanugerah.jpg\"},{\"id\":28,\"name\":\"PAKET BUPO VOR V (4 BOTOL)\",\"stock\":2256,\"is_kitting\":\"T\",\"normal_price\":\"882000.00\",\"real_price\":\"735000.00\",\"url_image\":\"http://shop.example/assets/img/product/bupovorvi.jpg\"},{\"id\":29,\"name\":\"PROMO BUPO KOPI MANSAP (2 BOX 20 SACHET)\",\"stock\":3106,\"is_kitting\":\"T\",\"normal_price\":\"600000.00\",\"real_price\":\"500000.00\",\"url_image\":\"http://shop.example/assets/img/product/kopimansap.jpg\"},{\"id\":33,\"name\":\"PAKET 1 KAOS SAP + 1 MASKER SAP 3PLY\",\"stock\":479,\"is_kitting\":\"F\",\"normal_price\":\"276000.00\",\"real_price\":\"230000.00\",\"url_image\":\"http://shop.example/assets/img/product/kaos.jpg\"},{\"id\":34,\"name\":\"3 MASKER SAP GOLD (3PLY COTTON COMBAT)\",\"stock\":155,\"is_kitting\":\"T\",\"normal_price\":\"120000.00\",\"real_price\":\"100000.00\",\"url_image\":\"http://shop.example/assets/img/product/masker.jpg\"},{\"id\":35,\"name\":\"1 MASKER SAP GOLD (3PLY COTTON COMBAT)\",\"stock\":467,\"is_kitting\":\"F\",\"normal_price\":\"42000.00\",\"real_price\":\"35000.00\",\"url_image\":\"http://shop.example/assets/img/product/masker.jpg\"},{\"id\":45,\"name\":\"REPEAT ORDER 2 BOX ALUZE (GRATIS 1 ALUZE)\",\"stock\":982,\"is_kitting\":\"F\",\"normal_price\":\"550000.00\",\"real_price\":\"550000.00\",\"url_image\":\"http://shop.example/assets/img/product/bupoaluze.jpg\"},{\"id\":46,\"name\":\"REPEAT ORDER 2 BOTOL ELPLUS (GRATIS 1 ELPLUS)\",\"stock\":997,\"is_kitting\":\"F\",\"normal_price\":\"390000.00\",\"real_price\":\"390000.00\",\"url_image\":\"http://shop.example/assets/img/product/bupoelplus.jpg\"},{\"id\":47,\"name\":\"REPEAT ORDER 2 BOX  KOPI MANSAP  (GRATIS 1 KOPI MANSAP)\",\"stock\":996,\"is_kitting\":\"F\",\"normal_price\":\"600000.00\",\"real_price\":\"600000.00\",\"url_image\":\"http://shop.example/assets/img/product/kopimansap.jpg\"},{\"id\":48,\"name\":\"REPEAT ORDER 4 BOTOL BIOCE (GRATIS 1 ALUZE)\",\"stock\":992,\"is_kitting\":\"F\",\"normal_price\":\"400000.00\",\"real_price\":\"400000.00\",\"url_image\":\"http://shop.example/assets/img/product/bioce_1.jpg\"},{\"id\":49,\"name\":\"REPEAT ORDER 3 BOTOL AKUARINE  (GRATIS 1 BioCe)\",\"stock\":995,\"is_kitting\":\"F\",\"normal_price\":\"500000.00\",\"real_price\":\"500000.00\",\"url_image\":\"http://shop.example/assets/img/product/bupoakuarine.jpg\"}]}}");

            // Parses an embedded detail response so that ProductDetail already has content before
            // any product is tapped.
            var sampleDetail = JsonConvert.DeserializeObject<GetProductDetail>(@"{""status"":{""code"":200,""confirm"":""success"",""message"":[""Success show products""]},""details"":{""id"":2,""name"":""AKUARINE COLLAGEN BODY SOAP 60 ML"",""description"":""Contrary to popular belief, Lorem Ipsum is not simply random text. It has roots in a piece of classical Latin literature from 45 BC, making it over 2000 years old. Richard McClintock, a Latin professor at Hampden-Sydney College in Virginia, looked up one of the more obscure Latin words, consectetur, from a Lorem Ipsum passage, and going through the cites of the word in classical literature, discovered the undoubtable source. Lorem Ipsum comes from sections 1.10.32 and 1.10.33 of de Finibus Bonorum et Malorum (The Extremes of Good and Evil) by Cicero, written in 45 BC. This book is a treatise on the theory of ethics, very popular during the Renaissance. The first line of Lorem Ipsum, Lorem ipsum dolor sit amet.., comes from a line in section 1.10.32."",""specification"":null,""stock"":5,""normal_price"":""204000.00"",""real_price"":""170000.00"",""point"":25,""postage_subsidies"":""10000.00"",""weight"":75,""is_kitting"":""F"",""term"":null,""open"":1,""sender"":1,""expired_at"":""2021-09-02 08:15:58"",""url_image"":[""http://shop.example/assets/img/product/akuarine.jpg"",""http://shop.example/assets/img/product/akuarine1.jpg"",""http://shop.example/assets/img/product/akuarine2.jpg"",""http://shop.example/assets/img/product/akuarine3.jpg"",""http://shop.example/assets/img/product/akuarine4.jpg"",""http://shop.example/assets/img/product/akuarine5.jpg""],""reviews"":null,""feedbacks"":null}}");
            ProductDetail = sampleDetail.Details;
            // UpdateListStock is async void, so this call starts the request and the constructor
            // returns before it finishes. Products stays null until a successful response arrives.
            UpdateListStock();
        }

        /// <summary>
        /// FETCH LIST STOCK
        /// </summary>
        private async void UpdateListStock()
        {
            // Exceptions from the request are caught here, because async void would otherwise
            // raise them on the UI context. This includes a reply whose Status or Details is null.
            try
            {
                // Raises a change notification even when the value is already true, as on the
                // first call from the constructor.
                IsLoading = true;
                var response = await _api.GetStockiestProducts(Constants.Authorization);
                IsLoading = false;

                // With any code other than 200, Products keeps its previous value, which is null
                // if no load has succeeded.
                if (response.Status.Code == 200)
                {
                    // Assigns a new collection instead of filling the old one, so the view is
                    // rebound through Products' change notification.
                    Products = new ObservableCollection<ProductItem>(response.Details.Products);
                }
            }
            catch (Exception)
            {
                // A failed request only clears the loading flag; no message is shown, and the list
                // stays as it was.
                IsLoading = false;
            }
        }
        
        /// <summary>
        /// Unlike Products, this setter and the ones below notify on every assignment, even when
        /// the value is unchanged.
        /// </summary>
        public double ExpandedPercentage
        {
            get => _expandedPercentage;
            set
            {
                _expandedPercentage = value;
                OnPropertyChanged("ExpandedPercentage");
                // Each assignment is also written to the console.
                Console.WriteLine(value);
            }
        }

        public bool IsExpand
        {
            get => _isExpand;
            set 
            {
                _isExpand = value;
                OnPropertyChanged("IsExpand");
            }
        }

        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                OnPropertyChanged("IsLoading");
            }
        }

        public ProductDetails ProductDetail
        {
            get => _productDetail;
            set
            {
                _productDetail = value;
                OnPropertyChanged("ProductDetail");
            }
        }

        public int UnreadCount
        {
            get => _unreadCount;
            set
            {
                _unreadCount = value;
                OnPropertyChanged("UnreadCount");
            }
        }

        /// <summary>
        /// Each read of this property returns a new Command. The page is opened with OrderList
        /// under the key "data", whatever the list holds at that moment, including null.
        /// NavigateAsync is not awaited, so navigation errors are not seen here.
        /// </summary>
        public ICommand OrderManageCommand => new Command(() =>
        {
            _navigationService.NavigateAsync("ProductOrderManagementPage", new NavigationParameters
            {
                {"data", OrderList}
            });
        });
        
        /// <summary>
        /// Any parameter other than a ProductItem is ignored. For a product, this runs one detail
        /// request, replaces ProductDetail on success, and opens the detail panel.
        /// </summary>
        public ICommand OnProductClicked => new Command<object>(async x =>
        {
            if (x is ProductItem productItem)
            {
                // The product id is wrapped in ProductIdBody<string> before it is passed to the detail call.
                // Since Id.ToString() on a value never returns null, the fallback to an empty
                // string does not take effect.
                ProductIdBody<string> pid = new ProductIdBody<string>(productItem.Id.ToString() ?? "");
                try
                {
                    // The loading overlay is hidden on both paths: after the awaited call, and
                    // again in the catch for a call that throws.
                    Acr.UserDialogs.UserDialogs.Instance.ShowLoading("memuat...");
                    var response = await _api.GetStockiestDetailProducts(pid, Constants.Authorization);
                    Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                    if (response.Status.Code == 200)
                    {
                        ProductDetail = response.Details;
                        // The guard avoids raising IsExpand again when the panel is already open
                        // and only its content changes.
                        if (!IsExpand)
                            IsExpand = true;
                    }
                    else
                    {
                        // Shows the first server message. An empty message list throws here, and
                        // the catch below then shows the generic error alert.
                        await _dialogService.DisplayAlertAsync("KESALAHAN", response.Status.Message[0] ?? "", "OK");
                    }
                }
                catch (Exception e)
                {
                    Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                    // A message that contains "the ssl" in any letter case is taken as a
                    // connection failure and gets a network alert. Any other message, or a null
                    // one, gets the generic alert with the exception text.
                    if (e.Message?.ToLower().Contains("the ssl")??false)
                        await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat terhubung ke jaringn. Periksa koneksi internet dan coba lagi.", "OK");
                    else await _dialogService.DisplayAlertAsync("KESALAHAN", "Terjadi kesalahan tak terduga. " + e.Message + ". Coba lagi", "OK");
                }               
            }
        });

        /// <summary>
        /// Closes the panel only; ProductDetail keeps the last product until another tap replaces
        /// it.
        /// </summary>
        public ICommand DismissDetailProduct => new Command(() =>
        {
            IsExpand = false;
        });


        /// <summary>
        /// The sheet offers a single option. Cancelling returns "Batal", which fails the "Subsidi"
        /// check, and a null or empty result returns early. So only the subsidy option reaches the
        /// editor.
        /// </summary>
        public ICommand OptionsCommand => new Command<object>(async x =>
        {
            var cmd = await _dialogService.DisplayActionSheetAsync("Pilihan", "Batal", null, "Set Subsidi Ongkir");

            if (String.IsNullOrEmpty(cmd))
                return;

            if (cmd.Contains("Subsidi"))
            {
                // The product arrives as the command parameter. A non-ProductItem parameter still
                // shows the sheet but opens nothing.
                var item = x as ProductItem;
                if (item != null)
                {
                    Console.WriteLine(">>> " + JsonConvert.SerializeObject(x));
                    // The editor is pushed on the current main page's Navigation stack with the
                    // product object, not through the Prism navigation service used by
                    // OrderManageCommand.
                    await Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(
                        new ProductSubsidiEditor(item));
                }
            }
        });

        public List<OrderDetail> OrderList { get; set; }
        private ProductListModel dummydata;
        /// <summary>
        /// SetProperty raises the change notification only when the new collection is a different
        /// instance from the current one.
        /// </summary>
        public ObservableCollection<ProductItem> Products
        {
            get => _Products;
            set => SetProperty(ref _Products, value);
        }

        /// <summary>
        /// Navigation hooks required by INavigatedAware; both are empty, so parameters passed to
        /// this page are ignored.
        /// </summary>
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
        }
    }
}
