/*
 * Shows one product's details: the constructor starts an API fetch, and on success the image URLs
 * feed a carousel while the name, description and price are spliced into an HTML template shown in
 * a WebView. View pushes the page and returns a task. The task ends true when the WebView tries to
 * open the checkout link, and false when the page leaves the navigation stack any other way.
 * _result is created only in View, so the navigation and disappearing handlers rely on View having
 * run first. Tapping an image opens a photo page, and the toolbar button downloads the first image
 * and passes it with a share text to a platform file service.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using TordaVia.Models.APIModels;
using TordaVia.Models.APIModels.Product;
using TordaVia.Models.Dashboard;
using TordaVia.Models.Products;
using TordaVia.Services;
using TordaVia.Services.API;
using Newtonsoft.Json;
using Prism;
using Prism.Navigation;
using Refit;
using Xamarin.Forms;
#pragma warning disable CS0612

namespace TordaVia.Views.Product
{
    public partial class ProductDetailWebPage : ContentPage
    {
        /// <summary>
        /// Template with $title$, $price$ and $desc$ placeholders. LoadDetail replaces them once,
        /// in place, so after a successful load this holds finished HTML rather than the template.
        /// </summary>
        private string htmlpage;
        /// <summary>
        /// Result of View: webz_Navigating sets it to true on the checkout link, or OnDisappearing
        /// sets it to false, whichever comes first. The IsCompleted checks keep SetResult from
        /// running twice, which would throw.
        /// </summary>
        private TaskCompletionSource<bool> _result;
        /// <summary>
        /// Null until the API call succeeds. The share button checks for that, while OnImageClicked
        /// expects it to be set already.
        /// </summary>
        private TordaVia.Models.APIModels.Product.ProductDetails Product;

        private ContentPage thiz;
        /// <summary>
        /// caroo and webz are created in InitializeComponent, which LoadDetail runs before the API
        /// result reaches them.
        /// </summary>
        private Xamarin.Forms.CarouselView caroo;
        private WebView webz;

        /// <summary>
        /// The detail of the product with this id; View shows it.
        /// </summary>
        public ProductDetailWebPage(string ids)
        {
            BindingContext = new ProductDetViewModel(this);
            // The viewport meta tag sizes the HTML to the device width. The checkout anchor is
            // never followed, because webz_Navigating cancels navigation to its host and completes
            // the result instead.
            htmlpage = "<html><head><meta name=\"viewport\" content=\"width=device-width\"/></head><body>"
                + "<h3>$title$</h3><p><b>IDR $price$</b></p><div>$desc$</div>"
                + "<p><a href=\"https://checkout.example/cart\">BELI SEKARANG</a></p></body></html>";
            // LoadDetail is async void, so the constructor returns before any data arrives.
            LoadDetail(ids);
        }

        /// <summary>
        /// Builds the layout in code: a toolbar share item drawn from a font glyph, and a two-row
        /// grid. The first row is fixed at 270 units for the carousel, which sits in row 0 by
        /// default. The second row takes the remaining height for the WebView.
        /// </summary>
        private void InitializeComponent()
        {
            thiz = this;
            Title = "Detail Produk";

            var shareItem = new ToolbarItem
            {
                IconImageSource = new FontImageSource
                {
                    FontFamily = "Mi",
                    Color = Color.White,
                    Glyph = "\uF496"
                }
            };
            shareItem.Clicked += ToolbarItem_Clicked;
            ToolbarItems.Add(shareItem);

            var grid = new Grid { RowSpacing = 0 };
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(270) });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            caroo = new Xamarin.Forms.CarouselView
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                ItemTemplate = new DataTemplate(LoadDataTemplate)
            };
            caroo.PositionChanged += CarouselView_PositionChanged;
            grid.Children.Add(caroo);

            webz = new WebView();
            webz.Navigating += webz_Navigating;
            Grid.SetRow(webz, 1);
            grid.Children.Add(webz);

            Content = grid;
        }
        
        /// <summary>
        /// Runs InitializeComponent first so caroo and webz exist, then fetches the detail and
        /// fills both. On any exception it shows the message and pops the page, and OnDisappearing
        /// then reports false to a waiting View.
        /// </summary>
        private async void LoadDetail(string ids)
        {
            InitializeComponent();
            // Refit builds the IGrassAPI client for the endpoint on each load.
            var api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);
            CancellationTokenSource source = new CancellationTokenSource();
            var data = new {clientid = Constants.ClientId,
                            pid = ids,
                            pdcode =""};

            try
            {                
                // The title doubles as a loading indicator and is reset to "Detail Produk" on both
                // success and failure.
                Title = "memuat...";
                var cat = await api.GetProductDetail(data, Constants.Authorization, source.Token);
                Title = "Detail Produk";
                // Product is stored before the carousel and HTML are filled, so the share and
                // image handlers see the loaded detail from here on.
                this.Product = cat.Details;
                caroo.ItemsSource = cat.Details.Imgs;
                // string.Replace treats a null replacement as empty, so a null name or description
                // leaves that placeholder blank. The price is formatted as id-ID currency,
                // lowercased and stripped of "rp". For example, formatted text "Rp150.000" becomes
                // "rp150.000" after ToLower, and the last Replace leaves "150.000" to follow the
                // template's fixed "IDR" label.
                htmlpage = htmlpage.Replace("$title$", cat.Details.Name)
                    .Replace("$desc$", cat.Details.Description)
                    .Replace("$price$", cat.Details.RealPrice.ToString("C", CultureInfo.GetCultureInfo("id-ID")).ToLower().Replace("rp",""));

                // HtmlWebViewSource renders the filled string itself rather than fetching a page.
                webz.Source = new HtmlWebViewSource
                {
                    Html = htmlpage
                };            
            }
            catch(Exception ex)
            {
                Title = "Detail Produk";
                // The exception message is appended to the fixed text, so the user sees the raw
                // error. Both calls are awaited, so the page is popped only after the alert is
                // dismissed.
                await DisplayAlert("KESALAHAN", "Tidak dapat memuat detail produk. " + ex.Message, "Kembali");
                await Navigation.PopAsync();
                return;
            }
        }

        /// <summary>
        /// Index of the image the carousel currently shows, kept so the non-iOS gallery opens at
        /// the same picture.
        /// </summary>
        int BannerPos = 0;

        private void CarouselView_PositionChanged(object sender, PositionChangedEventArgs e)
        {
            BannerPos = e.CurrentPosition;
        }
        
        /// <summary>
        /// Pushes onto the application's main page navigation rather than this page's. On iOS a
        /// single-photo page shows only the tapped URL. Elsewhere the gallery gets every product
        /// image and starts at BannerPos, the carousel's current index.
        /// </summary>
        public async void OnImageClicked(string imgurl)
        {
            var url = imgurl;
            System.Console.WriteLine("CLICKED: " + url);
            var arr = new List<ProductTestimoni>();
            var arr2 = new List<SpecialOffer>();
            // arr keeps the order of Product.Imgs, so BannerPos indexes it directly.
            foreach (var img in this.Product.Imgs)
            {
                arr.Add(new ProductTestimoni { LargePhoto=img, Title="" });
                arr2.Add(new SpecialOffer { ImageUri=img, Description="" });
            }


            // Device.RuntimePlatform holds the string "iOS" on that platform.
            if (Device.RuntimePlatform == "iOS")
            {
                var single = new ProductTestimoni { LargePhoto = url, Message = "" };
                await PrismApplicationBase.Current.MainPage.Navigation.PushAsync(new PhotoShowPageiOS(single, Product.Name));
                
            }
            else
            {
                await PrismApplicationBase.Current.MainPage.Navigation.PushAsync(new PhotoShowPage(arr, BannerPos, Product.Name));
            }
        }

        /// <summary>
        /// Each call makes a fresh completion source, so the returned task belongs to this showing.
        /// The push is not awaited, and the task finishes only when webz_Navigating or
        /// OnDisappearing sets the result. For example, a caller awaiting View() gets true after a
        /// tap on the checkout link and false after pressing back.
        /// </summary>
        public Task<bool> View()
        {
            _result = new TaskCompletionSource<bool>();
            PrismApplicationBase.Current.MainPage.Navigation.PushAsync(this);
            return _result.Task;
        }

        private void webz_Navigating(object sender, WebNavigatingEventArgs e)
        {
            // Matches any URL that contains the checkout host as a substring. A null URL gives a
            // null result, which is not equal to true, so it is skipped.
            if (e.Url?.Contains("checkout.example") == true)
            {
                // Cancelling stops the WebView from loading the link.
                e.Cancel = true;
                // Setting true before the pop matters. The pop triggers OnDisappearing, which
                // finds the task already completed and does not overwrite it with false.
                if (!_result.Task.IsCompleted)
                {
                    _result.SetResult(true);
                }
                Navigation.PopAsync();
            }
        }

        /// <summary>
        /// Any exit that did not pass through the checkout link, such as back navigation, reports
        /// false. If the checkout link already set true, that value is kept. A page opened over this
        /// one (the photos) is no exit.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Enumerable.Contains scans the stack with default equality. A covered page is still
            // in the stack, and only a popped one is gone, so false is reported only on a real
            // exit.
            if (!_result.Task.IsCompleted && !System.Linq.Enumerable.Contains(Navigation.NavigationStack, this))
            {
                _result.SetResult(false);
            }
        }

        /// <summary>
        /// The share text for each product comes from a JSON object keyed by product id as a
        /// string, and an id without an entry gets empty text. Nothing is shared until Product is
        /// loaded.
        /// </summary>
        async void ToolbarItem_Clicked(System.Object sender, System.EventArgs e)
        {
            var msg = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>("{\"68\":\"Minuman yang Mengandung Glutation dan Kolagen sehingga dapat menjadi solusi praktis & alami tanpa bahan-bahan kimia yang bisa membantu anda mengatasi masalah penuaan dini\",\"69\":\"Produk cuci muka yang membantu merangsang sel-sel kulit aktif, meningkatkan produksi kolagen, dan meningkatkan kesehatan dan kecerahan kulit.\",\"70\":\"Terbuat dari Air ion Perak yang dicampur dengan beberapa Vitamin yang dibutuhkan untuk kesehatan dan kecantikan serta ditambah penyulingan dari kelopak bunga mawar. Ini merupakan terobosan terbaru dan sangat cocok untuk perawatan kesehatan kulit karena aman dan sangat lembut untuk semua jenis kulit.\",\"71\":\"Herbal alami 100% dari ekstrak herbal pilihan yang sangat efektif dan membantu meringankan diabetes dan berbagai jenis keluhan lainnya.\",\"72\":\"Teh Anugerah dapat membantu mengatasi Obesitas (kegemukan) dengan cara praktis & alami.\",\"73\":\"Merupakan paduan yang tepat dari biji kopi pilihan dengan codryceps, akar gingseng, L-citruline dan guarana sehingga menghasilkan minuman serbuk kopi yang sangat istimewa, bermanfat untuk membersihkan pembuluh darah.\",\"74\":\"Paket Sehat Asam Urat dari PT VITA terdapat produk Elplus dan Teh Anugerah yang membantu mengatasi masalah asam urat. Elplus mengandung Sambiloto yang memiliki zat aldehid, keton, alkana, dan flavonoid yang dikenal sebagai obat alami untuk meredakan sakit asam urat. Selain masalah persendian, Sambiloto juga bermanfaat untuk mengatasi darah tinggi, kolesterol, gula darah, dan meningkatkan imunitas. Teh Anugerah juga bermanfaat karena memiliki kandungan antioksidan tinggi yang bersihkan racun dalam tubuh dan kafein yang lebih rendah daripada kopi.\",\"75\":\"Paket Sehat Asam Urat dari PT VITA terdapat produk Elplus dan Teh Anugerah yang membantu mengatasi masalah asam urat. Elplus mengandung Sambiloto yang memiliki zat aldehid, keton, alkana, dan flavonoid yang dikenal sebagai obat alami untuk meredakan sakit asam urat. Selain masalah persendian, Sambiloto juga bermanfaat untuk mengatasi darah tinggi, kolesterol, gula darah, dan meningkatkan imunitas. Teh Anugerah juga bermanfaat karena memiliki kandungan antioksidan tinggi yang bersihkan racun dalam tubuh dan kafein yang lebih rendah daripada kopi.\",\"76\":\"Paket Sehat Asam Urat dari PT VITA terdapat produk Elplus dan Teh Anugerah yang membantu mengatasi masalah asam urat. Elplus mengandung Sambiloto yang memiliki zat aldehid, keton, alkana, dan flavonoid yang dikenal sebagai obat alami untuk meredakan sakit asam urat. Selain masalah persendian, Sambiloto juga bermanfaat untuk mengatasi darah tinggi, kolesterol, gula darah, dan meningkatkan imunitas. Teh Anugerah juga bermanfaat karena memiliki kandungan antioksidan tinggi yang bersihkan racun dalam tubuh dan kafein yang lebih rendah daripada kopi.\",\"77\":\"Paket Sehat & Cantik dari PT VITA dengan Produk Akuarine, Bioce dan Aluze adalah salah satau solusi terbaik untuk membantu menjaga tubuh agar tetap sehat dan bugar serta membuat penampilan akan terlihat lebih muda 10 tahun dari usia yang sesungguhnya.\",\"78\":\"Paket Sehat & Cantik dari PT VITA dengan Produk Akuarine, Bioce dan Aluze adalah salah satau solusi terbaik untuk membantu menjaga tubuh agar tetap sehat dan bugar serta membuat penampilan akan terlihat lebih muda 10 tahun dari usia yang sesungguhnya.\",\"79\":\"Paket Sehat & Cantik dari PT VITA dengan Produk Akuarine, Bioce dan Aluze adalah salah satau solusi terbaik untuk membantu menjaga tubuh agar tetap sehat dan bugar serta membuat penampilan akan terlihat lebih muda 10 tahun dari usia yang sesungguhnya.\",\"80\":\"Paket Sehat Diabetes dari PT VITA dengan Produk Elplus dan Aluze adalah salah satu solusi terbaik untuk membantu masalah Diabetes.\",\"81\":\"Paket Sehat Diabetes dari PT VITA dengan Produk Elplus dan Aluze adalah salah satu solusi terbaik untuk membantu masalah Diabetes.\",\"82\":\"Paket Sehat Diabetes dari PT VITA dengan Produk Elplus dan Aluze adalah salah satu solusi terbaik untuk membantu masalah Diabetes.\",\"83\":\"Paket Sehat Hipertensi dari PT VITA dengan Produk Elplus dan Teh Anugerah adalah salah satau solusi terbaik untuk membantu menormalkan tekanan darah.\",\"84\":\"Paket Sehat Hipertensi dari PT VITA dengan Produk Elplus dan Teh Anugerah adalah salah satau solusi terbaik untuk membantu menormalkan tekanan darah.\",\"85\":\"Paket Sehat Hipertensi dari PT VITA dengan Produk Elplus dan Teh Anugerah adalah salah satau solusi terbaik untuk membantu menormalkan tekanan darah.\",\"86\":\"Paket Sehat Jantung dari PT VITA dengan Produk Elplus dan Aluze adalah salah satau solusi terbaik untuk membantu masalah jantung.\",\"87\":\"Paket Sehat Jantung dari PT VITA dengan Produk Elplus dan Aluze adalah salah satau solusi terbaik untuk membantu masalah jantung.\",\"88\":\"Paket Sehat Jantung dari PT VITA dengan Produk Elplus dan Aluze adalah salah satau solusi terbaik untuk membantu masalah jantung.\",\"89\":\"Paket sehat Kolesterol dari PT VITA dengan Produk Elplus dan Teh Anugerah  adalah salah satau solusi terbaik untuk membantu untuk menangani masalah Kolesterol.\",\"90\":\"Paket sehat Kolesterol dari PT VITA dengan Produk Elplus dan Teh Anugerah  adalah salah satau solusi terbaik untuk membantu untuk menangani masalah Kolesterol.\",\"91\":\"Paket sehat Kolesterol dari PT VITA dengan Produk Elplus dan Teh Anugerah  adalah salah satau solusi terbaik untuk membantu untuk menangani masalah Kolesterol.\",\"92\":\"Paket Sehat liver dari PT VITA dengan Produk Elplus dan Aluze adalah salah satu solusi terbaik untuk membantu masalah Liver.\",\"93\":\"Paket Sehat liver dari PT VITA dengan Produk Elplus dan Aluze adalah salah satu solusi terbaik untuk membantu masalah Liver.\",\"94\":\"Paket Sehat liver dari PT VITA dengan Produk Elplus dan Aluze adalah salah satu solusi terbaik untuk membantu masalah Liver.\",\"95\":\"Paket Penyembuhan Mag/Gastro/GERD dari ALUZE dan BIOCE adalah solusi terbaik untuk mengatasi masalah pencernaan. ALUZE merupakan obat yang terbukti efektif dalam mengobati masalah mag/gastro/GERD, sedangkan BIOCE mengandung bahan aktif yang berkualitas tinggi untuk memberikan soulurun dari rasa sakit yang disebabkan oleh masalah pencernaan. Coba sekarang untuk hasil terbaik.\",\"96\":\"Paket Penyembuhan Mag/Gastro/GERD dari ALUZE dan BIOCE adalah solusi terbaik untuk mengatasi masalah pencernaan. ALUZE merupakan obat yang terbukti efektif dalam mengobati masalah mag/gastro/GERD, sedangkan BIOCE mengandung bahan aktif yang berkualitas tinggi untuk memberikan soulurun dari rasa sakit yang disebabkan oleh masalah pencernaan. Coba sekarang untuk hasil terbaik.\",\"97\":\"Paket Penyembuhan Mag/Gastro/GERD dari ALUZE dan BIOCE adalah solusi terbaik untuk mengatasi masalah pencernaan. ALUZE merupakan obat yang terbukti efektif dalam mengobati masalah mag/gastro/GERD, sedangkan BIOCE mengandung bahan aktif yang berkualitas tinggi untuk memberikan soulurun dari rasa sakit yang disebabkan oleh masalah pencernaan. Coba sekarang untuk hasil terbaik.\",\"98\":\"Paket Penyembuhan Struk dari ELPLUS, ALUZE, dan KOPI MANSAP adalah solusi terbaik untuk mengatasi masalah struk. ELPLUS dan ALUZE adalah obat yang efektif, sedangkan KOPI MANSAP mengandung antioksidan dan bermanfaat untuk sistem kekebalan tubuh. Coba sekarang untuk hasil terbaik.\",\"99\":\"Paket Penyembuhan Struk dari ELPLUS, ALUZE, dan KOPI MANSAP adalah solusi terbaik untuk mengatasi masalah struk. ELPLUS dan ALUZE adalah obat yang efektif, sedangkan KOPI MANSAP mengandung antioksidan dan bermanfaat untuk sistem kekebalan tubuh. Coba sekarang untuk hasil terbaik.\",\"100\":\"Paket Penyembuhan Struk dari ELPLUS, ALUZE, dan KOPI MANSAP adalah solusi terbaik untuk mengatasi masalah struk. ELPLUS dan ALUZE adalah obat yang efektif, sedangkan KOPI MANSAP mengandung antioksidan dan bermanfaat untuk sistem kekebalan tubuh. Coba sekarang untuk hasil terbaik.\",\"101\":\"ELPLUS dan ALUZE adalah obat yang efektif mengatasi masalah syaraf kejepit. Keduanya mengandung bahan aktif yang berkualitas tinggi untuk memberikan soulurun dari rasa sakit. Coba sekarang untuk hasil terbaik.\",\"102\":\"ELPLUS dan ALUZE adalah obat yang efektif mengatasi masalah syaraf kejepit. Keduanya mengandung bahan aktif yang berkualitas tinggi untuk memberikan soulurun dari rasa sakit. Coba sekarang untuk hasil terbaik.\",\"103\":\"ELPLUS dan ALUZE adalah obat yang efektif mengatasi masalah syaraf kejepit. Keduanya mengandung bahan aktif yang berkualitas tinggi untuk memberikan soulurun dari rasa sakit. Coba sekarang untuk hasil terbaik.\",\"105\":\"Minuman ekstrak buah pertama yang mengandung mineral consetrat tinggi. Bersumber dari mineral calcium coral Carribean Island, Produk ini sangat dibutuhkan sebagai asupan nutrisi tambahan untuk anak-anak & Remaja, orang dewasa & Lansia serta Ibu Hamil & Menyusui. \"}");
            
            if (Product != null)
            {
                string shareUrl = Constants.UserCfg.share_channel.url;            
                
                string filename = String.Format("vita_image_prodid{0}.jpg", Product.Id);
                // The page shows RealPrice without the currency symbol, but the share text uses
                // NormalPrice with the id-ID currency format left intact.
                string desc = Convert.ToString(Product.NormalPrice.ToString("C", CultureInfo.GetCultureInfo("id-ID")));
                // Concatenating "" with Id turns the id into the string key used in the JSON.
                string msgtxt = msg.ContainsKey("" + this.Product.Id) == true ? msg["" + this.Product.Id] : "";
                
                // The loading message is hidden in the finally block below, so it disappears
                // whether the download succeeds or fails.
                DependencyService.Get<TordaVia.Services.IMessage>().Show("Loading...");
                // The platform service supplies a cache path named after the product id. Any file
                // already there is deleted, so each share starts from a fresh download instead of
                // a file left by an earlier tap.
                string filepath = DependencyService.Get<ILocalFileProvider>().SetCachedFile(String.Format("productshare{0}.jpg", Product.Id));
                if (File.Exists(filepath))
                {
                    File.Delete(filepath);
                }

                WebClient wc = new WebClient();
                // Only the first product image is downloaded and shared; a failed download shares
                // nothing.
                try
                {
                    await wc.DownloadFileTaskAsync(Product.Imgs[0], filepath);
                }
                catch (Exception)
                {
                    return;
                }
                finally
                {
                    DependencyService.Get<TordaVia.Services.IMessage>().Hide();
                }
                await Task.Delay(500);
                // The shared text joins the product name, its message, the formatted price and the
                // share channel URL from the user config, with a newline before the price.
                DependencyService.Get<ILocalFileProvider>().ShareImage(filepath, "VITA BRABEVIO: " + Product.Name + ". " + msgtxt + " \nHarga "+desc+", dapatkan point dari belanja produk-produk VITA. Download disini " + shareUrl);
            }
        }
    }
}
