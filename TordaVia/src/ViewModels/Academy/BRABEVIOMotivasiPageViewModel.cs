/*
 * Shows a shuffled set of quote images from DummyData. A tap opens a full-screen viewer at that
 * image, unless selection mode is on; then the tap toggles the image's Checked flag instead.
 * CheckedStateChange turns selection mode on or off, and unchecking the last image turns both
 * selection mode and sharing off. ShareAction saves the checked images to local files and shares
 * them together.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using TordaVia.Extensions;
using TordaVia.Models.Academy;
using TordaVia.Services;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using TordaVia.Views;
using TordaVia.Models.Dashboard;
using TordaVia.Models.Products;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace TordaVia.ViewModels.Academy
{
    public class BRABEVIOMotivasiPageViewModel : BindableBase
    {
        private Prism.Services.IPageDialogService _dialogService;
        private INavigationService _navigationService;

        /// <summary>
        /// Initialised here because the constructor adds to it.
        /// </summary>
        ObservableCollection<Motivasi> _motivasi = new ObservableCollection<Motivasi>();
        private bool _isCheckedEnable = false;
        private bool _shareEnable;
        DelegateCommand _checkedStateChange;

        public BRABEVIOMotivasiPageViewModel(INavigationService navigationService
            , Prism.Services.IPageDialogService dialogService)
        {
            _dialogService = dialogService;
            _navigationService = navigationService;

            List<string> T = DummyData.Motivasi_All;
            Shuffle.Shuffles(T);
            // Every image starts unchecked.
            foreach(string _t in T)
            {
                Motivasi.Add(new Motivasi()
                {
                    Image = _t,
                    Checked = false
                });
            }
        }

        /// <summary>
        /// Selection mode: false means a tap opens the viewer, true means a tap toggles the check.
        /// </summary>
        public bool CheckedEnable
        {
            get { return _isCheckedEnable; }
            set { SetProperty(ref _isCheckedEnable, value); }
        }

        public bool ShareEnable
        {
            get { return _shareEnable; }
            set { SetProperty(ref _shareEnable, value); }
        }

        public DelegateCommand CheckedStateChange =>
            _checkedStateChange ?? (_checkedStateChange = new DelegateCommand(OnCheckedStateChangeExecuted));

        void OnCheckedStateChangeExecuted()
        {
            CheckedEnable = !CheckedEnable;
        }

        DelegateCommand<Motivasi> _motivasiSelected;
        public DelegateCommand<Motivasi> MotivasiSelected =>
            _motivasiSelected ?? (_motivasiSelected = new DelegateCommand<Motivasi>(OnMotivasiSelectedExecuted));

        async void OnMotivasiSelectedExecuted(Motivasi motivasi)
        {
            if(!CheckedEnable)
            {
                // Both lists hold every image in Motivasi order, so the tapped index points to the
                // same image in either viewer.
                List<ProductTestimoni> blob = new List<ProductTestimoni>();
                List<SpecialOffer> blob2 = new List<SpecialOffer>();
                NavigationParameters parameters = new NavigationParameters();
                
                
                foreach(Motivasi m in Motivasi)
                {
                    blob.Add(new ProductTestimoni() { LargePhoto = m.Image, Title = "" });
                    blob2.Add(new SpecialOffer() { ImageUri = m.Image, Description = "" });
                }

                parameters.Add(PhotoViewSliderViewModel.BANNER_ALL, blob2);
                parameters.Add(PhotoViewSliderViewModel.BANNER_CLICKED, Motivasi.IndexOf(motivasi));
                
                // iOS goes through Prism navigation to PhotoViewSlider with the SpecialOffer list;
                // other platforms push PhotoShowPage with the ProductTestimoni list on the main
                // page's navigation.
                if(Device.RuntimePlatform == Device.iOS)
                {
                    parameters.Add(PhotoViewSliderViewModel.APP_TITLE, "Quote");

                    await _navigationService.NavigateAsync("PhotoViewSlider", parameters);
                }
                else
                    await Prism.PrismApplicationBase.Current.MainPage.Navigation.PushAsync(new PhotoShowPage(blob, Motivasi.IndexOf(motivasi), "Quote"));
                
                // Returns so the tap does not also toggle a check.
                return;
            }

            int index = Motivasi.IndexOf(motivasi);

            motivasi.Checked = !motivasi.Checked;

            // Removing and reinserting at the same index makes the collection raise change
            // notifications for that item.
            Motivasi.RemoveAt(index);
            Motivasi.Insert(index, motivasi);

            // Sharing is on while any image is checked; unchecking the last one also leaves
            // selection mode.
            if(Motivasi.Count(x => x.Checked) > 0)
                ShareEnable = true;
            else
            {
                CheckedEnable = false;
                ShareEnable = false;
            }
        }

        DelegateCommand _shareAction;
        public DelegateCommand ShareAction =>
            _shareAction ?? (_shareAction = new DelegateCommand(OnShareActionExecuted));

        /// <summary>
        /// Saves each checked image to a local file, then shares all the files in one request. With
        /// nothing checked, or when a download fails, nothing is shared.
        /// </summary>
        async void OnShareActionExecuted()
        {
            List<string> _all = new List<string>();
            
            DependencyService.Get<IMessage>().Show("Please wait...");

            try
            {
                // The file name comes from the image string's hash, so the same image maps to the
                // same name within one run.
                foreach(Motivasi m in Motivasi.Where(x => x.Checked))
                    _all.Add(await DependencyService.Get<ILocalFileProvider>().SaveFileToDisk(m.Image, $"kmj_image_{m.Image.GetHashCode()}.jpg"));
            }
            catch (Exception)
            {
                // The finally block still hides the wait message on this early return.
                return;
            }
            finally
            {
                DependencyService.Get<IMessage>().Hide();
            }
            
            // A one-shot timer (returning false stops it) runs the share half a second after the
            // wait message is hidden.
            Device.StartTimer(TimeSpan.FromSeconds(0.5), () => {

                // With nothing checked the list is empty and no share starts.
                if(_all.Count > 0)
                    DependencyService.Get<ILocalFileProvider>().ShareImageMulti(_all, "");

                return false;
            });
        }

        public ObservableCollection<Motivasi> Motivasi
        {
            get { return _motivasi; }
            set { SetProperty(ref _motivasi, value); }
        }
    }
}
