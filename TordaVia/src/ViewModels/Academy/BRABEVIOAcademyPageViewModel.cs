/*
 * Loads the academy media list for the content type passed in navigation. It filters the list by
 * audio or video and by the user's role, builds tag tabs from the items' tags, and lets the user
 * narrow the list by tapping a tab. OnNavigatedTo reads the type and calls GetAllContents, which
 * cancels any earlier request, picks the API call for that type, stores the filtered result in
 * globaldata and fills ContentTags through ExtractTags. OnTagClikcedExecuted moves the selection
 * flag between tabs and rebuilds BRABEVIOContents from globaldata, so it works only after a load
 * has finished. API errors, cancellation and connection failures are each caught; every handler
 * clears IsBusy and calls Hide on the IMessage service.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using TordaVia.Models.Academy;
using TordaVia.Services;
using TordaVia.Services.API;
using TordaVia.Utils;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using Xamarin.Forms;

namespace TordaVia.ViewModels.Academy
{
    public class BRABEVIOAcademyPageViewModel : BindableBase, INavigatedAware
    {
        /// <summary>
        /// Navigation parameter key; its int value picks which content type GetAllContents loads.
        /// </summary>
        public static string CONTENT_TYPE = "brabevio.media.type";
        //==============Media Type
        public static int TYPE_VIDEO = 2;
        public static int TYPE_AUDIO = 3;
        public static int TYPE_TESTIMONI = 4;
        public static int TYPE_TESTIMONI_PENYAKIT = 14;
        public static int TYPE_VIDEOIKLAN = 8;
        public static int TYPE_VIDEOREKAMANLIVE = 9;
        public static int TYPE_PENJELASAN_PRODUK = 5;
        public static int TYPE_MINREAL = 15;
        public static int TYPE_DIGITAL_EDU = 6;
        public static int TYPE_DIGITAL_TUTS = 7;

        DelegateCommand<BRABEVIOContentTag> _tagClikced;
        INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private readonly IGrassAPI _api;
        
        private ObservableCollection<BRABEVIOContent> _brabevioContents = new ObservableCollection<BRABEVIOContent>();
        private ObservableCollection<BRABEVIOContentTag> _contentTag = new ObservableCollection<BRABEVIOContentTag>();

        /// <summary>
        /// Starts true so the busy indicator shows until the first load ends.
        /// </summary>
        private bool _isBusy = true;
        private bool _isTabShow = true;
        /// <summary>
        /// Placeholder title, shown until a successful load replaces it.
        /// </summary>
        private string _title = "Memuat Konten...";
        private int _bannerPos;
        /// <summary>
        /// Source for the request in flight; each GetAllContents call cancels it and makes a new
        /// one.
        /// </summary>
        private CancellationTokenSource _ct;

        public BRABEVIOAcademyPageViewModel (INavigationService navigationService
            , IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            
            // The shared client uses SCRIPT_ENDPOINT; only the Minreal type builds a separate
            // client for API_ENDPOINT.
            _api = RestService.For<IGrassAPI>(Constants.SCRIPT_ENDPOINT);
        }

        /// <summary>
        /// Counts how many items carry each tag, then appends the tabs: first an "all" tab that is
        /// selected and sized by the total item count, then one tab per distinct tag sized by its
        /// count. For example, items tagged [a, b] and [a] give "Semua" 2, a 2 and b 1.
        /// </summary>
        void ExtractTags(List<BRABEVIOContent> data)
        {
            var allTags = new Dictionary<string, int>();
            foreach(List<string> a in data.Select(x => x.Tags))
            {
                foreach(string tag in a)
                {
                    int _v;
                    // The count for a tag already seen is read and increased by one; a new tag
                    // starts at 1.
                    if(allTags.ContainsKey(tag) && allTags.TryGetValue(tag, out _v))
                        allTags[tag] = _v + 1;
                    else
                        allTags.Add(tag, 1);
                }
            }

            // This tab sits at index 0, and OnTagClikcedExecuted treats index 0 as "no filter".
            ContentTags.Add(new BRABEVIOContentTag() { Selected = true, Size = data.Count, Label = "Semua" });
            foreach(KeyValuePair<string, int> k in allTags)
                ContentTags.Add(new BRABEVIOContentTag() { Label = k.Key, Selected = false, Size = k.Value });

            // Tabs show only with the "all" tab plus at least two distinct tags; a single distinct
            // tag gives Count 2 and hides them.
            IsTabShow = ContentTags.Count > 2;
        }  

        public DelegateCommand<BRABEVIOContentTag> TagClikced =>
            _tagClikced ?? (_tagClikced = new DelegateCommand<BRABEVIOContentTag>(OnTagClikcedExecuted));

        /// <summary>
        /// Tabs whose label starts with "#" are for associates: with no user, or with role "sub",
        /// an alert is shown and the selection stays as it was. Otherwise the old and new tabs swap
        /// their Selected flags and the item list is rebuilt from globaldata.
        /// </summary>
        async void OnTagClikcedExecuted(BRABEVIOContentTag tag)
        {
            Console.WriteLine("klik: " + tag.Label);

            if(tag.Label.StartsWith("#"))
            {
                if(Constants.Me == null || Constants.Me.Role.Equals("sub"))
                {
                    //tampilkan peringatan bahwa konten ini cuman untuk Associate
                    await _dialogService.DisplayAlertAsync("Hanya Associate", Constants.Me == null ? "Anda belum terdaftar sebagai Associate KMJ, silahkan mendaftar Associate KMJ." : "Anda belum terdaftar sebagai Associate KMJ, silahkan mendaftar Associate KMJ. Silahkan hubungi Master " + Constants.Me.Upline.Phone, "OK");

                    return;
                }
            }

            // Position read before any change so the tag is reinserted at the same index.
            int _oldSelectedPosition = ContentTags.IndexOf(tag);
            
            // Tapping the current tab does nothing, which keeps exactly one tab selected.
            if (tag.Selected) return;

            // First throws when no tab is selected; after a load, ExtractTags has added the
            // selected "all" tab.
            BRABEVIOContentTag oldSelected = ContentTags.First(x => x.Selected);
            int oldSelectedPosition = ContentTags.IndexOf(oldSelected);
            tag.Selected = !tag.Selected;
            oldSelected.Selected = !oldSelected.Selected;
            // Removing and reinserting at the same index makes the collection raise change
            // notifications for that position, so bound views pick up the new flag.
            ContentTags.RemoveAt(oldSelectedPosition);
            ContentTags.Insert(oldSelectedPosition, oldSelected);

            ContentTags.RemoveAt(_oldSelectedPosition);
            ContentTags.Insert(_oldSelectedPosition, tag);

            BRABEVIOContentTag now_selected = ContentTags.First(x => x.Selected);

            //ambil data dari global data
            if(ContentTags.IndexOf(now_selected) == 0)
                BRABEVIOContents = new ObservableCollection<BRABEVIOContent>(globaldata);
            else
                BRABEVIOContents = new ObservableCollection<BRABEVIOContent>(
                    globaldata.Where(x => x.Tags.Contains(now_selected.Label))
                );
        }

        public ObservableCollection<BRABEVIOContent> BRABEVIOContents
        {
            get { return _brabevioContents; }
            set { SetProperty(ref _brabevioContents, value); }
        }

        public ObservableCollection<BRABEVIOContentTag> ContentTags
        {
            get { return _contentTag; }
            set { SetProperty(ref _contentTag, value); }
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            set { SetProperty(ref _isBusy, value); }
        }

        public bool IsTabShow
        {
            get { return _isTabShow; }
            set { SetProperty(ref _isTabShow, value); }
        }

        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        public int BannerPos
        {
            get { return _bannerPos; }
            set { SetProperty(ref _bannerPos, value); }
        }

        /// <summary>
        /// Result of the last successful load after type and role filtering. It is a deferred LINQ
        /// query, so each enumeration reruns the filters over the response details.
        /// </summary>
        public IEnumerable<BRABEVIOContent> globaldata { get; private set; }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Every arrival on the page starts a new load for the type in the parameters.
            GetAllContents(parameters.GetValue<int>(CONTENT_TYPE));
        }

        async void GetAllContents(int _type)
        {
            // Cancels any earlier request that is still running, so only the newest load goes on.
            if(_ct != null) _ct.Cancel();
                
            _ct = new CancellationTokenSource();
            IsBusy = true;

            try
            {
                BRABEVIOContentModel _modelResult = null;

                // Audio and video share one endpoint and are split later by VideoId. A type that
                // matches no branch leaves _modelResult null, and the method ends after clearing
                // the busy state.
                if(_type == TYPE_AUDIO || _type == TYPE_VIDEO)
                    _modelResult = await this._api.GetBRABEVIOContents("1", _ct.Token);
                else if(_type == TYPE_TESTIMONI)
                    _modelResult = await this._api.GetBRABEVIOProdukTestimoni("1", _ct.Token);
                else if(_type == TYPE_TESTIMONI_PENYAKIT)
                    _modelResult = await this._api.GetBRABEVIOTestiPenyakit("1", _ct.Token);
                else if(_type == TYPE_MINREAL)
                {
                    // Minreal comes from a different endpoint with its own response shape. It is
                    // mapped into an BRABEVIOContentModel with status 200 so the rest of the method
                    // handles it like the other types. Every item becomes a video tagged only
                    // "Minreal".
                    var res = await RestService.For<IGrassAPI>(Constants.API_ENDPOINT).GetBRABEVIOProdukPenjelasanMinreal(Constants.Authorization);
                    // Only a 200 status is mapped; any other status leaves _modelResult null, so
                    // no list and no alert are shown. This call passes no cancellation token.
                    if(res.Status.Code == 200)
                    {
                        Console.WriteLine(Newtonsoft.Json.JsonConvert.SerializeObject(res.Details.data));
                        _modelResult = new BRABEVIOContentModel()
                        {
                            Status = new BRABEVIOContentStatus() { Code = 200, Confirm = "yes" },
                            Details = res.Details.data.Select(x => {
                                BRABEVIOContent _data = new BRABEVIOContent();
                                _data.ContentType = BRABEVIOContent.ContentTypes.Video;
                                _data.Duration = x.duration;
                                _data.Tags = new List<string>() { "Minreal" };
                                _data.Title = x.title;
                                // The VideoId is the part of the thumbnail URL after the first
                                // "com/vi/" and before "/0.jpg"; for example,
                                // ".../com/vi/abc123/0.jpg" gives "abc123". The thumbnail must
                                // contain "com/vi/".
                                _data.VideoId = x.thumbnail.Split(new string[] {"com/vi/"}, StringSplitOptions.None)[1].Split(new string[] {"/0.jpg"}, StringSplitOptions.None)[0];
                                return _data;
                            }).ToList()
                        };
                    }
                }
                else if(_type == TYPE_PENJELASAN_PRODUK)
                    _modelResult = await this._api.GetBRABEVIOProdukPenjelasan("1", _ct.Token);
                else if(_type == TYPE_DIGITAL_EDU)
                    _modelResult = await this._api.GetBRABEVIOEdukasi("1", _ct.Token);
                else if(_type == TYPE_VIDEOREKAMANLIVE)
                    _modelResult = await this._api.GetBRABEVIOLive("1", _ct.Token);
                else if(_type == TYPE_VIDEOIKLAN)
                    _modelResult = await this._api.GetVideoIklan("1", _ct.Token);
                else if(_type == TYPE_DIGITAL_TUTS)
                    _modelResult = await this._api.GetBRABEVIOTutorial("1", _ct.Token);
            
                // The busy state is cleared before the result is checked, so each return below
                // leaves the page usable.
                DependencyService.Get<IMessage>().Hide();
                IsBusy = false;

                // A null result, from an unmatched type or a failed Minreal call, or a missing
                // status ends without a message.
                if(_modelResult == null || _modelResult.Status == null) return;

                // A non-200 status shows the first server message; Message must have at least one
                // entry.
                if(_modelResult.Status.Code != 200)
                    await _dialogService.DisplayAlertAsync("KESALAHAN", _modelResult.Status.Message[0] ?? "", "OK");
                else
                {
                    // Audio keeps items without a VideoId, and every other type keeps items that
                    // have one. For example, with type 3 an item with an empty VideoId stays.
                    globaldata = _modelResult.Details.Where(x => {
                            return _type == TYPE_AUDIO ? string.IsNullOrEmpty(x.VideoId) : !string.IsNullOrEmpty(x.VideoId);
                        });

                    // Tabs are built before the role filter, so "#" tags still appear as tabs for
                    // restricted users; tapping one shows the associate alert.
                    ExtractTags(globaldata.ToList());

                    // With no user or role "sub", any item that carries a "#" tag is removed from
                    // the list.
                    if(Constants.Me == null || Constants.Me.Role == "sub")
                        globaldata = globaldata.Where(x => !x.Tags.Any(c => c.StartsWith("#")));

                    BRABEVIOContents = new ObservableCollection<BRABEVIOContent>(globaldata);

                    Title = _type == TYPE_AUDIO ? "BRABEVIO Audio" 
                        : _type == TYPE_VIDEO ? "BRABEVIO Video" 
                        : _type == TYPE_TESTIMONI_PENYAKIT ? "Berdasarkan Penyakit"
                        : _type == TYPE_MINREAL ? "Penjelasan dan Demo Produk Minreal"
                        : _type == TYPE_TESTIMONI ? "Testimoni" 
                        : _type == TYPE_PENJELASAN_PRODUK ? "Penjelasan Produk"
                        : _type == TYPE_DIGITAL_EDU ? "Video Edukasi"
                        : _type == TYPE_DIGITAL_TUTS ? "Video Tutorial"
                        : _type == TYPE_VIDEOIKLAN ? "Video Iklan"
                        : "-";
                    
                    // The live type is not in the chain above, which gives it "-"; this line
                    // replaces that title.
                    if(_type == TYPE_VIDEOREKAMANLIVE) Title = "Rekaman Live";
                }
            }
            catch (ApiException exc) 
            {
                // API errors are reported, and the response body, or an empty string, is shown to
                // the user.
                Utils.Utils.SendErrReport(exc);
                IsBusy = false;
                DependencyService.Get<IMessage>().Hide();
                Console.WriteLine("API ERROR: " + exc.Content);
                await _dialogService.DisplayAlertAsync("KESALAHAN", exc.Content ?? "", "OK");
            }
            catch (TaskCanceledException)
            {
                // Cancellation only clears the busy state and shows no alert.
                IsBusy = false;
                DependencyService.Get<IMessage>().Hide();
            }
            catch(HttpRequestException exc)
            {
                // Connection failures are reported and shown with the exception message.
                Utils.Utils.SendErrReport(exc);
                IsBusy = false;
                DependencyService.Get<IMessage>().Hide();
                Console.WriteLine("HTTP ERROR: " + exc.Message);
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat terhubung ke Internet. " + exc.Message, "OK");
            }
            catch(WebException exc)
            {
                // Handled the same way as HttpRequestException.
                Utils.Utils.SendErrReport(exc);
                IsBusy = false;
                DependencyService.Get<IMessage>().Hide();
                Console.WriteLine("HTTP ERROR: " + exc.Message);
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat terhubung ke Internet. " + exc.Message, "OK");
            }
        }
        
    }
}
