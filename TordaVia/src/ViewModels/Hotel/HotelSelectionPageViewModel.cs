/*
 * Backs a city picker for hotel search. It loads the domestic or the international city list,
 * chosen by HotelSearchPage.IsDomesticMode, either from the API or from the static lists cached on
 * HotelSelectionPage, and wraps it in one named group for binding. HotelListSource keeps the
 * unfiltered grouped list, while HotelList is what the view shows and is replaced on every search
 * keystroke by filtering HotelListSource. Picking a city sends it back to the previous page as a
 * navigation parameter under HOTEL_KEY. In design mode the constructor first fills both lists from
 * embedded JSON, and then the normal load still runs.
 */
using TordaVia.Models.APIModels.Flight;
using TordaVia.Models.APIModels.Hotel;
using TordaVia.Models.Flight;
using TordaVia.Models.Hotel;
using TordaVia.Services.API;
using TordaVia.ViewModels.Flight;
using TordaVia.Views.Hotel;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using TordaVia.Services;
namespace TordaVia.ViewModels.Hotel
{
    /// <summary>
    /// Each bindable value sits in a plain field and is assigned through BindableBase.SetProperty,
    /// so bound views refresh whenever a property is assigned a new value.
    /// </summary>
    public class HotelSelectionPageViewModel : BindableBase
    {
        /// <summary>
        /// What the list view binds to. Loads and searches assign a new collection each time rather
        /// than editing this one in place.
        /// </summary>
        ObservableCollection<HotelGrouped> _hotelList;
        /// <summary>
        /// Unfiltered grouped list for the current mode. Searching reads only its first group and
        /// never changes it, so shortening the search text can rebuild a wider list from it.
        /// </summary>
        List<HotelGrouped> _hotelListSource;
        /// <summary>
        /// Built lazily by the OnSearchbarChanged getter.
        /// </summary>
        DelegateCommand<object> _onSearchbarChanged;
        /// <summary>
        /// Navigation parameter key under which the chosen HotelCity is returned to the previous
        /// page.
        /// </summary>
        public static string HOTEL_KEY = "hotel.select";

		string _title;


		INavigationService _navigationService;

		private readonly IPageDialogService _dialogService;

		/// <summary>
		/// IsNotFound is set when a load fails, is cancelled or returns no cities, or when a search
		/// matches nothing. IsBusy covers the time a load is running.
		/// </summary>
		bool _isNotFound, _isBusy;

		/// <summary>
		/// Refit client for IGrassAPI. Its calls take a cancellation token, which lets GetCityList
		/// cancel an earlier request.
		/// </summary>
		IGrassAPI _api2;

		/// <summary>
		/// Prism supplies both services by injection, while the API client is created here from
		/// Constants.API_ENDPOINT2.
		/// </summary>
		public HotelSelectionPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
		{

			_navigationService = navigationService;
			_dialogService = dialogService;

			Title = "Pencarian Hotel";

			// Busy is set before any load starts, so the view shows progress until GetCityList or
			// the design-mode branch clears it.
			IsBusy = true;
			_api2 = RestService.For<IGrassAPI>(Constants.API_ENDPOINT2);

			// Runs only inside the designer, so the page previews with sample content. At run time
			// this branch is skipped.
			if (DesignMode.IsDesignModeEnabled)
            {
                var res_hotel = Newtonsoft.Json.JsonConvert.DeserializeObject<List<HotelCity>>(@"[{""id"":""WSASIDABA"",""city"":""Ambarawa""},{""id"":""WSASIDAEG"",""city"":""Padang Sidempuan""},{""id"":""WSASIDAMQ"",""city"":""Ambon""},{""id"":""WSASIDAYR"",""city"":""Anyer""},{""id"":""WSASIDBDJ"",""city"":""Banjarmasin""},{""id"":""WSASIDBDO"",""city"":""Bandung""},{""id"":""WSASIDBDS"",""city"":""Bondowoso""},{""id"":""WSASIDBEJ"",""city"":""Berau""},{""id"":""WSASIDBGR"",""city"":""Bogor""},{""id"":""WSASIDBIK"",""city"":""Biak""},{""id"":""WSASIDBJA"",""city"":""Banjarnegara""},{""id"":""WSASIDBJO"",""city"":""Bojonegoro""},{""id"":""WSASIDBJU"",""city"":""Banjarbaru""},{""id"":""WSASIDBKA"",""city"":""Bangka""},{""id"":""WSASIDBKG"",""city"":""Bukit Lawang""},{""id"":""WSASIDBKI"",""city"":""Bekasi""},{""id"":""WSASIDBKN"",""city"":""Bukittinggi""},{""id"":""WSASIDBKS"",""city"":""Bengkulu""},{""id"":""WSASIDBLG"",""city"":""Belitung""},{""id"":""WSASIDBMO"",""city"":""Bromo""},{""id"":""WSASIDBMU"",""city"":""BIMA""},{""id"":""WSASIDBPN"",""city"":""Balikpapan""},{""id"":""WSASIDBRI"",""city"":""Berastagi""},{""id"":""WSASIDBTA"",""city"":""Bintan""},{""id"":""WSASIDBTE"",""city"":""Baturaden""},{""id"":""WSASIDBTH"",""city"":""Batam""},{""id"":""WSASIDBTJ"",""city"":""Banda Aceh""},{""id"":""WSASIDBTN"",""city"":""Banten""},{""id"":""WSASIDBTR"",""city"":""Batusangkar""},{""id"":""WSASIDBTT"",""city"":""Blitar""},{""id"":""WSASIDBTU"",""city"":""Batu""},{""id"":""WSASIDBTW"",""city"":""Batulicin""},{""id"":""WSASIDBUW"",""city"":""Baubau""},{""id"":""WSASIDBWX"",""city"":""Banyuwangi""},{""id"":""WSASIDBXT"",""city"":""Bontang""},{""id"":""WSASIDCAR"",""city"":""Cianjur""},{""id"":""WSASIDCBN"",""city"":""Cirebon""},{""id"":""WSASIDCDA"",""city"":""Candidasa""},{""id"":""WSASIDCGK"",""city"":""Jakarta""},{""id"":""WSASIDCKG"",""city"":""Cikarang""},{""id"":""WSASIDCLN"",""city"":""Cilegon""},{""id"":""WSASIDCPF"",""city"":""Cepu""},{""id"":""WSASIDCPS"",""city"":""Cipanas""},{""id"":""WSASIDCSA"",""city"":""Cisarua""},{""id"":""WSASIDCTA"",""city"":""Central Java""},{""id"":""WSASIDCXP"",""city"":""Cilacap""},{""id"":""WSASIDDJB"",""city"":""Jambi""},{""id"":""WSASIDDJJ"",""city"":""Jayapura""},{""id"":""WSASIDDPK"",""city"":""Depok""},{""id"":""WSASIDDPS"",""city"":""Bali""},{""id"":""WSASIDDPU"",""city"":""Dompu""},{""id"":""WSASIDDUM"",""city"":""Dumai""},{""id"":""WSASIDEJA"",""city"":""East Java""},{""id"":""WSASIDFRD"",""city"":""Flores, ID""},{""id"":""WSASIDGLN"",""city"":""Gili Trawangan""},{""id"":""WSASIDGLR"",""city"":""Gili Air""},{""id"":""WSASIDGRT"",""city"":""Garut""},{""id"":""WSASIDGSK"",""city"":""Gresik""},{""id"":""WSASIDGTO"",""city"":""Gorontalo""},{""id"":""WSASIDIDU"",""city"":""Indramayu""},{""id"":""WSASIDIRA"",""city"":""Irian Jaya""},{""id"":""WSASIDJBB"",""city"":""Jember""},{""id"":""WSASIDJBG"",""city"":""Jombang""},{""id"":""WSASIDJBN"",""city"":""Jimbaran""},{""id"":""WSASIDJOG"",""city"":""Yogyakarta""},{""id"":""WSASIDJPA"",""city"":""Jepara""},{""id"":""WSASIDJVA"",""city"":""Java""},{""id"":""WSASIDKBN"",""city"":""Kebumen""},{""id"":""WSASIDKDI"",""city"":""Kendari""},{""id"":""WSASIDKDR"",""city"":""Kediri""},{""id"":""WSASIDKDS"",""city"":""Kudus""},{""id"":""WSASIDKLN"",""city"":""Kalimantan""},{""id"":""WSASIDKNN"",""city"":""Kuningan""},{""id"":""WSASIDKNO"",""city"":""Medan""},{""id"":""WSASIDKOE"",""city"":""Kupang""},{""id"":""WSASIDKRG"",""city"":""Karawang""},{""id"":""WSASIDKTE"",""city"":""Kuta Cane""},{""id"":""WSASIDKTG"",""city"":""Ketapang""},{""id"":""WSASIDKTI"",""city"":""Kutai""},{""id"":""WSASIDKTN"",""city"":""Klaten""},{""id"":""WSASIDKWB"",""city"":""Karimunjawa""},{""id"":""WSASIDLBA"",""city"":""Lubuk Linggau""},{""id"":""WSASIDLBD"",""city"":""Lembongan Island""},{""id"":""WSASIDLBJ"",""city"":""Labuan Bajo""},{""id"":""WSASIDLBU"",""city"":""Labuhanbatu""},{""id"":""WSASIDLGN"",""city"":""Legian""},{""id"":""WSASIDLMG"",""city"":""Lumajang""},{""id"":""WSASIDLMN"",""city"":""Lamongan""},{""id"":""WSASIDLOP"",""city"":""Lombok""},{""id"":""WSASIDLPG"",""city"":""Lampung""},{""id"":""WSASIDLUW"",""city"":""Luwuk""},{""id"":""WSASIDMDA"",""city"":""Madura""},{""id"":""WSASIDMDC"",""city"":""Manado""},{""id"":""WSASIDMDN"",""city"":""Madiun""},{""id"":""WSASIDMGG"",""city"":""Magelang""},{""id"":""WSASIDMJO"",""city"":""Mojokerto""},{""id"":""WSASIDMJU"",""city"":""Mamuju""},{""id"":""WSASIDMKW"",""city"":""Manokwari""},{""id"":""WSASIDMLG"",""city"":""Malang""},{""id"":""WSASIDMLU"",""city"":""Maluku""},{""id"":""WSASIDMOF"",""city"":""Maumere""},{""id"":""WSASIDMRM"",""city"":""Muara Enim""},{""id"":""WSASIDMYD"",""city"":""Moyo Island""},{""id"":""WSASIDNSA"",""city"":""Nusa Dua""},{""id"":""WSASIDPBH"",""city"":""prabumulih""},{""id"":""WSASIDPBO"",""city"":""Probolinggo""},{""id"":""WSASIDPCK"",""city"":""Puncak""},{""id"":""WSASIDPCN"",""city"":""Pacitan""},{""id"":""WSASIDPDG"",""city"":""Padang""},{""id"":""WSASIDPDN"",""city"":""Pandaan""},{""id"":""WSASIDPGA"",""city"":""Pengandaran""},{""id"":""WSASIDPGN"",""city"":""Pangandaran""},{""id"":""WSASIDPKA"",""city"":""Pekalongan""},{""id"":""WSASIDPKN"",""city"":""Pangkalan Bun""},{""id"":""WSASIDPKU"",""city"":""Pekanbaru""},{""id"":""WSASIDPKY"",""city"":""Palangkaraya""},{""id"":""WSASIDPLM"",""city"":""Palembang""},{""id"":""WSASIDPLR"",""city"":""Pulau Samosir""},{""id"":""WSASIDPLU"",""city"":""Pelabuhan Ratu""},{""id"":""WSASIDPLW"",""city"":""Palu""},{""id"":""WSASIDPMG"",""city"":""Pemalang""},{""id"":""WSASIDPMN"",""city"":""Pamekasan""},{""id"":""WSASIDPMR"",""city"":""Pematang Siantar""},{""id"":""WSASIDPNG"",""city"":""Panakkukang""},{""id"":""WSASIDPNK"",""city"":""Pontianak""},{""id"":""WSASIDPNO"",""city"":""Ponorogo""},{""id"":""WSASIDPPA"",""city"":""Papua""},{""id"":""WSASIDPRE"",""city"":""Pare-pare""},{""id"":""WSASIDPSN"",""city"":""Pasuruan""},{""id"":""WSASIDPTI"",""city"":""pati""},{""id"":""WSASIDPUM"",""city"":""Kolaka""},{""id"":""WSASIDPWA"",""city"":""Purwakarta""},{""id"":""WSASIDPWL"",""city"":""Purwokerto""},{""id"":""WSASIDPWN"",""city"":""Purwodadi Grobogan""},{""id"":""WSASIDPXA"",""city"":""Lahat""},{""id"":""WSASIDRBG"",""city"":""Rembang""},{""id"":""WSASIDRIU"",""city"":""Riau""},{""id"":""WSASIDSBA"",""city"":""Sumba""},{""id"":""WSASIDSBG"",""city"":""Subang""},{""id"":""WSASIDSBR"",""city"":""Sumbawa Besar""},{""id"":""WSASIDSDO"",""city"":""Sidoarjo""},{""id"":""WSASIDSGA"",""city"":""Singaraja""},{""id"":""WSASIDSGT"",""city"":""Sungailiat""},{""id"":""WSASIDSIW"",""city"":""Parapat""},{""id"":""WSASIDSKG"",""city"":""Singkawang""},{""id"":""WSASIDSKI"",""city"":""Sukabumi""},{""id"":""WSASIDSLA"",""city"":""Salatiga""},{""id"":""WSASIDSLI"",""city"":""Sulawesi""},{""id"":""WSASIDSMA"",""city"":""Sumatra""},{""id"":""WSASIDSMK"",""city"":""Seminyak""},{""id"":""WSASIDSMQ"",""city"":""Sampit""},{""id"":""WSASIDSMR"",""city"":""Samosir""},{""id"":""WSASIDSNR"",""city"":""Sanur""},{""id"":""WSASIDSOC"",""city"":""Solo City""},{""id"":""WSASIDSOQ"",""city"":""Sorong""},{""id"":""WSASIDSRA"",""city"":""Serang""},{""id"":""WSASIDSRE"",""city"":""Sragen""},{""id"":""WSASIDSRG"",""city"":""Semarang""},{""id"":""WSASIDSRI"",""city"":""Samarinda""},{""id"":""WSASIDSRN"",""city"":""Sarangan""},{""id"":""WSASIDSTO"",""city"":""Situbondo""},{""id"":""WSASIDSUB"",""city"":""Surabaya""},{""id"":""WSASIDSUP"",""city"":""Sumenep""},{""id"":""WSASIDSWQ"",""city"":""Sumbawa""},{""id"":""WSASIDTBA"",""city"":""Tuban""},{""id"":""WSASIDTBN"",""city"":""Tabanan""},{""id"":""WSASIDTGG"",""city"":""Tangerang""},{""id"":""WSASIDTGL"",""city"":""Tegal""},{""id"":""WSASIDTGN"",""city"":""Tenggarong""},{""id"":""WSASIDTIM"",""city"":""Timika""},{""id"":""WSASIDTJA"",""city"":""Tanjung Benoa""},{""id"":""WSASIDTJB"",""city"":""Tanjung Balai Karimun""},{""id"":""WSASIDTJG"",""city"":""Tanjung Lesung""},{""id"":""WSASIDTJS"",""city"":""Tanjung Selor""},{""id"":""WSASIDTKG"",""city"":""Bandar Lampung""},{""id"":""WSASIDTLG"",""city"":""Taliwang""},{""id"":""WSASIDTLN"",""city"":""Tulungagung""},{""id"":""WSASIDTNJ"",""city"":""Tanjung Pinang""},{""id"":""WSASIDTRA"",""city"":""Toraja""},{""id"":""WSASIDTRK"",""city"":""Tarakan""},{""id"":""WSASIDTSY"",""city"":""Tasikmalaya""},{""id"":""WSASIDTTE"",""city"":""Ternate, Indonesia""},{""id"":""WSASIDTTR"",""city"":""Tana Toraja""},{""id"":""WSASIDTTS"",""city"":""Tretes""},{""id"":""WSASIDTWU"",""city"":""Tawangmangu""},{""id"":""WSASIDUPG"",""city"":""Makassar""},{""id"":""WSASIDWGP"",""city"":""Waingapu""},{""id"":""WSASIDWJA"",""city"":""West Java""},{""id"":""WSASIDWMX"",""city"":""Wamena""},{""id"":""WSASIDWNO"",""city"":""Wonosobo""},{""id"":""WSASIDWSA"",""city"":""West Sumatra""}]");
                var res_hotel_intl = Newtonsoft.Json.JsonConvert.DeserializeObject<List<HotelCity>>(@"[{""id"":""WSASHKCCI"",""city"":""Cheung Chau Island""},{""id"":""WSASHKHKG"",""city"":""Hong Kong City""},{""id"":""WSASHKLTD"",""city"":""Lantau Island""},{""id"":""WSASHKNTS"",""city"":""New Territories""},{""id"":""WSASIDWTY"",""city"":""Waterfront City""},{""id"":""WSASSGSIN"",""city"":""Singapore City""},{""id"":""WSASTHANN"",""city"":""Amnat Charoen""},{""id"":""WSASTHAYA"",""city"":""Ayutthaya""},{""id"":""WSASTHBFV"",""city"":""Buriram""},{""id"":""WSASTHBKK"",""city"":""Bangkok""},{""id"":""WSASTHBKN"",""city"":""Bueng Kan""},{""id"":""WSASTHCAI"",""city"":""Cha-am, Phetchaburi""},{""id"":""WSASTHCEI"",""city"":""Chiang Rai""},{""id"":""WSASTHCJM"",""city"":""Chumphon""},{""id"":""WSASTHCNT"",""city"":""Chai Nat""},{""id"":""WSASTHCNX"",""city"":""Chiang Mai""},{""id"":""WSASTHCTI"",""city"":""Chanthaburi""},{""id"":""WSASTHCYM"",""city"":""Chaiyaphum""},{""id"":""WSASTHHDY"",""city"":""Hat Yai, Songkhla""},{""id"":""WSASTHHGN"",""city"":""Mae Hong Son""},{""id"":""WSASTHHHN"",""city"":""Hua Hin, Prachuap Khiri Khan""},{""id"":""WSASTHHHQ"",""city"":""Prachuap Khiri Khan""},{""id"":""WSASTHHKT"",""city"":""Phuket""},{""id"":""WSASTHKBV"",""city"":""Krabi""},{""id"":""WSASTHKCI"",""city"":""Kanchanaburi""},{""id"":""WSASTHKCT"",""city"":""Ko Chang, Trat""},{""id"":""WSASTHKDT"",""city"":""Nakhon Pathom""},{""id"":""WSASTHKHG"",""city"":""Ko Hai, Trang""},{""id"":""WSASTHKKC"",""city"":""Khon Kaen""},{""id"":""WSASTHKKM"",""city"":""Lop Buri""},{""id"":""WSASTHKKT"",""city"":""Ko Kood, Trat""},{""id"":""WSASTHKLA"",""city"":""Khao Lak, Phangnga""},{""id"":""WSASTHKLI"",""city"":""Ko Lanta, Krabi""},{""id"":""WSASTHKLN"",""city"":""Kalasin""},{""id"":""WSASTHKLU"",""city"":""Ko Lipe, Satun""},{""id"":""WSASTHKOP"",""city"":""Nakhon Phanom""},{""id"":""WSASTHKPB"",""city"":""Ko Phi Phi, Krabi""},{""id"":""WSASTHKPI"",""city"":""Ko Pha-ngan, Surat Thani""},{""id"":""WSASTHKPT"",""city"":""Kamphaeng Phet""},{""id"":""WSASTHKSG"",""city"":""Ko Samet, Rayong""},{""id"":""WSASTHKTI"",""city"":""Ko Tao, Surat Thani""},{""id"":""WSASTHKYA"",""city"":""Khao Yai, Nakhonratchasima""},{""id"":""WSASTHLOE"",""city"":""Loei""},{""id"":""WSASTHLPN"",""city"":""Lamphun""},{""id"":""WSASTHLPT"",""city"":""Lampang""},{""id"":""WSASTHMDN"",""city"":""Mukdahan""},{""id"":""WSASTHMHM"",""city"":""Maha Sarakham""},{""id"":""WSASTHNAK"",""city"":""Nakhon Ratchasima""},{""id"":""WSASTHNAW"",""city"":""Narathiwat""},{""id"":""WSASTHNKI"",""city"":""Nong Khai""},{""id"":""WSASTHNKK"",""city"":""Nakhon Nayok""},{""id"":""WSASTHNNT"",""city"":""Nan""},{""id"":""WSASTHNST"",""city"":""Nakhon Si Thammarat""},{""id"":""WSASTHNTI"",""city"":""Nonthaburi""},{""id"":""WSASTHPBN"",""city"":""Pran Buri, Prachuap Khiri Khan""},{""id"":""WSASTHPCI"",""city"":""Phetchaburi""},{""id"":""WSASTHPCR"",""city"":""Prachin Buri""},{""id"":""WSASTHPCT"",""city"":""Phichit""},{""id"":""WSASTHPHS"",""city"":""Phitsanulok""},{""id"":""WSASTHPHY"",""city"":""Phetchabun""},{""id"":""WSASTHPMM"",""city"":""Chachoengsao""},{""id"":""WSASTHPNA"",""city"":""Phangnga""},{""id"":""WSASTHPRH"",""city"":""Phrae""},{""id"":""WSASTHPTG"",""city"":""Phatthalung""},{""id"":""WSASTHPTI"",""city"":""Pathum Thani""},{""id"":""WSASTHPTR"",""city"":""Pattaya, Chon Buri""},{""id"":""WSASTHPXR"",""city"":""Surin""},{""id"":""WSASTHPYO"",""city"":""Phayao""},{""id"":""WSASTHQHI"",""city"":""Chon Buri""},{""id"":""WSASTHRCI"",""city"":""Ratchaburi""},{""id"":""WSASTHROI"",""city"":""Roi Et""},{""id"":""WSASTHSBI"",""city"":""Sing Buri""},{""id"":""WSASTHSGZ"",""city"":""Songkhla""},{""id"":""WSASTHSKO"",""city"":""Sa Kaeo""},{""id"":""WSASTHSMM"",""city"":""Samut Songkhram""},{""id"":""WSASTHSMN"",""city"":""Samut Prakan""},{""id"":""WSASTHSMO"",""city"":""Samut Sakhon""},{""id"":""WSASTHSNO"",""city"":""Sakon Nakhon""},{""id"":""WSASTHSPI"",""city"":""Suphan Buri""},{""id"":""WSASTHSRI"",""city"":""Saraburi""},{""id"":""WSASTHSST"",""city"":""Si Sa Ket""},{""id"":""WSASTHSTN"",""city"":""Satun""},{""id"":""WSASTHTDX"",""city"":""Trat""},{""id"":""WSASTHTHS"",""city"":""Sukhothai""},{""id"":""WSASTHTKH"",""city"":""Nakhon Sawan""},{""id"":""WSASTHTKT"",""city"":""Tak""},{""id"":""WSASTHTST"",""city"":""Trang""},{""id"":""WSASTHUBP"",""city"":""Ubon Ratchathani""},{""id"":""WSASTHUNN"",""city"":""Ranong""},{""id"":""WSASTHURT"",""city"":""Surat Thani""},{""id"":""WSASTHUSM"",""city"":""Ko Samui, Surat Thani""},{""id"":""WSASTHUTH"",""city"":""Udon Thani""},{""id"":""WSASTHUTI"",""city"":""Uthai Thani""},{""id"":""WSASTHUTP"",""city"":""Rayong""},{""id"":""WSASTHUTR"",""city"":""Uttaradit""},{""id"":""WSASTHYSN"",""city"":""Yasothon""}]");
                var city = BuildHotelGrouped(res_hotel, res_hotel_intl);
                HotelListSource = FlightSearchPageViewModel.Clone<List<HotelGrouped>>(city);

                HotelList = new ObservableCollection<HotelGrouped>(city);
				IsBusy = false;
			}

            
			// The load is queued on the main thread instead of awaited, since a constructor cannot
			// await. GetCityList is async void, so it handles its own errors.
			Device.BeginInvokeOnMainThread(() => {
				GetCityList();
			});
		}
		 
		/// <summary>
		/// Puts the domestic input into one group and the international input into another, keeping
		/// an item when keyword is null or when the lowercased city contains the lowercased
		/// keyword. For example, keyword "BAN" keeps "Bandung" because "bandung" contains "ban". An
		/// empty keyword keeps every item. Only the group for the current
		/// HotelSearchPage.IsDomesticMode is returned, read at call time, so the result always
		/// holds exactly one group, which may be empty.
		/// </summary>
		public List<HotelGrouped> BuildHotelGrouped (List<HotelCity> res_hotel_dom, List<HotelCity> res_hotel_intl, string keyword = null)
        {
			var domestik = new HotelGrouped()
			{
				ShortName = "D",
				LongName = "Domestik"
			};

			var intl = new HotelGrouped()
			{
				ShortName = "I",
				LongName = "Internasional"
			};

			foreach (var item in res_hotel_dom)
			{
				if(keyword == null || item.City.ToLower().Contains(keyword.ToLower()) )
                {
					domestik.Add(item);
				}
			}
			foreach (var item in res_hotel_intl)
			{
				if (keyword == null || item.City.ToLower().Contains(keyword.ToLower()))
				{
					intl.Add(item);
				}
			}

			var city = new List<HotelGrouped>();
			if (HotelSearchPage.IsDomesticMode)
				city.Add(domestik);

			if (!HotelSearchPage.IsDomesticMode)
				city.Add(intl);

			return city;
		}


		/// <summary>
		/// Token source of the latest load. Replacing it and cancelling the old one makes an
		/// earlier, still-running request end in TaskCanceledException.
		/// </summary>
		CancellationTokenSource _ct;
		/// <summary>
		/// Loads the city list for the current mode. A cached static list on HotelSelectionPage is
		/// reused when it has more than one entry; otherwise the mode's endpoint is called and the
		/// result is cached. Each fetch also stores an empty list for the other mode, so after
		/// switching modes the other mode's earlier cache is replaced and that list is fetched
		/// again later.
		/// </summary>
		public async void GetCityList()
		{
			// Cancels any earlier load, so that load ends in the TaskCanceledException handler
			// below.
			if (_ct != null)
				_ct.Cancel();

			_ct = new CancellationTokenSource();

			if (HotelSearchPage.IsDomesticMode)
			{
				// The check is Count > 1 rather than > 0, so a cached list holding a single city
				// is fetched again. Both cached lists are passed, but only the domestic one
				// reaches the result in this mode.
				if (HotelSelectionPage.CityHotels != null && HotelSelectionPage.CityHotels.Count > 1)
				{
					var groupedA = BuildHotelGrouped(HotelSelectionPage.CityHotels, HotelSelectionPage.CityHotels_Intl);
					HotelList = new ObservableCollection<HotelGrouped>(groupedA);
					HotelListSource = FlightSearchPageViewModel.Clone<List<HotelGrouped>>(groupedA);

					IsBusy = false;
					return;
				}
			} else
			{
				// Same reuse as the domestic branch, keyed on the international cache. Only the
				// international list reaches the result here.
				if (HotelSelectionPage.CityHotels_Intl != null && HotelSelectionPage.CityHotels_Intl.Count > 1)
				{
					var groupedA = BuildHotelGrouped(HotelSelectionPage.CityHotels, HotelSelectionPage.CityHotels_Intl);
					HotelList = new ObservableCollection<HotelGrouped>(groupedA);
					HotelListSource = FlightSearchPageViewModel.Clone<List<HotelGrouped>>(groupedA);

					IsBusy = false;
					return;
				}
			}
			try
			{
				IsBusy = true;

				// Only the current mode's endpoint is called. The other list is an empty
				// placeholder, so BuildHotelGrouped and the count below can treat both lists
				// alike.
				var res_hotel_dom = HotelSearchPage.IsDomesticMode ? await _api2.GetHotelCity(_ct.Token) : new List<HotelCity>();
				var res_hotel_intl = !HotelSearchPage.IsDomesticMode ? await _api2.GetHotelIntlCity(_ct.Token) : new List<HotelCity>();

				IsBusy = false;
				var airport = BuildHotelGrouped(res_hotel_dom, res_hotel_intl);

				// HotelListSource is filled through FlightSearchPageViewModel.Clone and HotelList
				// from the list itself. Later searches read only HotelListSource.
				HotelListSource = FlightSearchPageViewModel.Clone<List<HotelGrouped>>(airport);

				HotelList = new ObservableCollection<HotelGrouped>(airport);
				// The raw lists are cached only after the calls succeed, so a failed or cancelled
				// load leaves the previous cache in place.
				HotelSelectionPage.CityHotels = res_hotel_dom;
				HotelSelectionPage.CityHotels_Intl = res_hotel_intl;


				// Example: the domestic call returns 0 cities and the international list is the
				// empty placeholder, so 0 + 0 <= 0 sets IsNotFound.
				IsNotFound = res_hotel_dom.Count + res_hotel_intl.Count <= 0;
			}
			catch (ApiException apiExcp)
			{
				// The server's error body becomes the alert text, or an empty message when it has
				// none.
				IsNotFound = true;
				IsBusy = false;
				Console.WriteLine("API ERROR: " + apiExcp.Content);
				await _dialogService.DisplayAlertAsync("KESALAHAN", apiExcp.Content ?? "", "OK");
			}
			catch (TaskCanceledException)
			{
				// Reached when a newer GetCityList cancels this one, or when the HTTP request
				// times out. No alert is shown in either case.
				IsBusy = false;
				IsNotFound = true;
			}
			catch (HttpRequestException httpRequestException)
			{
				IsBusy = false;
				IsNotFound = true;
				Console.WriteLine("HTTP ERROR: " + httpRequestException.Message);
				// The page is closed before the alert is awaited, so the message appears over the
				// previous page.
				await _navigationService.GoBackAsync();
				await _dialogService.DisplayAlertAsync("KESALAHAN", "Gagal memuat daftar kota. Cek koneksi Internet dan coba lagi. " + httpRequestException.Message, "OK");
			}
		}

		/// <summary>
		/// Replaced as a whole by loads and searches. SetProperty raises the change so the view
		/// rebinds.
		/// </summary>
		public ObservableCollection<HotelGrouped> HotelList
		{
			get { return _hotelList; }
			set { SetProperty(ref _hotelList, value); }
		}

		public List<HotelGrouped> HotelListSource
		{
			get { return _hotelListSource; }
			set { SetProperty(ref _hotelListSource, value); }
		}

        /// <summary>
        /// Created once on first access. The search bar's text arrives as the command parameter.
        /// </summary>
        public DelegateCommand<object> OnSearchbarChanged
        {
			get { return _onSearchbarChanged ?? (_onSearchbarChanged = new DelegateCommand<object>(OnOnSearchbarChangedExecuted)); }
        }


        /// <summary>
        /// Filters the current group by the typed text. Both list arguments are the first group of
        /// HotelListSource, because that list holds only the current mode's group;
        /// BuildHotelGrouped then keeps whichever copy matches the mode. Filtering always starts
        /// from the unfiltered source, so deleting characters widens the results again.
        /// </summary>
        void OnOnSearchbarChangedExecuted(object oo)
        {

			// Nothing is filtered before the first load has filled HotelList, and a null parameter
			// is ignored.
			if (oo == null || HotelList == null || HotelList.Count < 1)
				return;
			
			// The parameter is cast to string. An empty string matches every city and restores the
			// full list.
			string pKey = (string)oo;
			if (pKey == null)
				return;

			var cityGrouped = BuildHotelGrouped(HotelListSource[0].ToList(), HotelListSource[0].ToList(), pKey);

			if (cityGrouped == null)
				return;

			// True when the single returned group has no matches, for example a keyword that no
			// city name contains.
			IsNotFound = !cityGrouped.Any(g => g.Any());
			// HotelListSource is left untouched, so only the displayed list reflects the filter.
			HotelList = new ObservableCollection<HotelGrouped>(cityGrouped);
		}

		public string Title
		{
			get { return _title; }
			set { SetProperty(ref _title, value); }
		}

		public bool IsNotFound
		{
			get { return _isNotFound; }
			set { SetProperty(ref _isNotFound, value); }
		}

		public bool IsBusy
		{
			get { return _isBusy; }
			set { SetProperty(ref _isBusy, value); }
		}

        DelegateCommand<HotelCity> _onHotelSelected;

        /// <summary>
        /// Created lazily like OnSearchbarChanged. The list passes the tapped HotelCity as the
        /// parameter.
        /// </summary>
        public DelegateCommand<HotelCity> OnHotelSelected
		{
			get { return _onHotelSelected ?? (_onHotelSelected = new DelegateCommand<HotelCity>(OnOnHotelSelectedExecuted)); }
        }

		/// <summary>
		/// Returns the tapped city to the page that opened this one, which reads it under
		/// HOTEL_KEY.
		/// </summary>
		private async void OnOnHotelSelectedExecuted(HotelCity hotel)
		{
			NavigationParameters param = new NavigationParameters();
			param.Add(HOTEL_KEY, hotel);

			await _navigationService.GoBackAsync(param);
		}

	}
}
