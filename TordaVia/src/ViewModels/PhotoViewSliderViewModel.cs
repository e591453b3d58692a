/*
 * Backs a banner slider. OnNavigatedTo receives the full offer list, the index of the tapped offer
 * and an optional title. PhotoNav then steps BannerPos back or forward and keeps CurrentImage in
 * step with Offers. ShareClicked saves the current offer's image to a local file through the
 * platform file provider and passes that file to ShareImage half a second later. Both commands
 * index Offers by BannerPos, so both depend on navigation having supplied a list first.
 */
using TordaVia.Models.Dashboard;
using TordaVia.Services;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace TordaVia.ViewModels
{
    public class PhotoViewSliderViewModel : BindableBase, INavigatedAware
    {
        INavigationService _navigationService;
        IPageDialogService _dialogService;

        /// <summary>
        /// BANNER_ALL and BANNER_ALL_STRING hold the same key, so either constant finds the offer
        /// list.
        /// </summary>
        public static readonly string BANNER_ALL = "special.offer.key";
        public static readonly string BANNER_ALL_STRING = "special.offer.key";
        public static readonly string APP_TITLE = "special.offer.title";
        public static readonly string BANNER_CLICKED = "special.offer.click";

        public PhotoViewSliderViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            Title = "...";
        }

        string _currentImage;

        public string CurrentImage { get => _currentImage; set => SetProperty(ref _currentImage, value); }

        int _bannerPos;

        public int BannerPos { get => _bannerPos; set => SetProperty(ref _bannerPos, value); }
        string _title;

        public string Title { get => _title; set => SetProperty(ref _title, value); }
        ObservableCollection<SpecialOffer> _offers;

        public ObservableCollection<SpecialOffer> Offers { get => _offers; set => SetProperty(ref _offers, value); }
        private DelegateCommand<string> _photoNav;

        public DelegateCommand<string> PhotoNav =>
            _photoNav ?? (_photoNav = new DelegateCommand<string>(OnPhotoNavExecuted));

        /// <summary>
        /// A type of "1" steps back, and any other value steps forward. Movement is clamped at both
        /// ends: with three offers and BannerPos 2, a forward step leaves BannerPos at 2 and
        /// CurrentImage unchanged.
        /// </summary>
        void OnPhotoNavExecuted(string type)
        {
            if (type == "1")
            {
                if (BannerPos > 0)
                {
                    BannerPos--;
                    CurrentImage = Offers[BannerPos].ImageUri;
                }
                else
                {
                    // Already at the first banner, so the position is re-set to 0 and the image
                    // stays the same.
                    BannerPos = 0;
                }
            }
            else
            {
                if (BannerPos < Offers.Count - 1)
                {
                    BannerPos++;
                    CurrentImage = Offers[BannerPos].ImageUri;
                }
                else
                {
                    BannerPos = Offers.Count - 1;
                }
            }
        }

        private DelegateCommand _shareClicked;
        public DelegateCommand ShareClicked => _shareClicked ?? (_shareClicked = new DelegateCommand(OnShareClickedExecuted));

        async void OnShareClickedExecuted()
        {
            var sp = Offers[BannerPos];
            // The file name comes from the hash of the image URI, so the same image gets the same
            // name within a run.
            var filename = $"sap_image_{sp.ImageUri.GetHashCode()}.jpg";

            DependencyService.Get<IMessage>().Show($"Please wait...");

            string outs;
            // If saving fails, the method returns without sharing. The finally block hides the
            // wait toast in both cases.
            try
            {
                outs = await DependencyService.Get<ILocalFileProvider>().SaveFileToDisk(sp.ImageUri, filename);
            }
            catch (System.Exception)
            {
                return;
            }
            finally
            {
                DependencyService.Get<IMessage>().Hide();
            }

            // Sharing is deferred by 0.5 s on a one-shot timer, after the toast has been hidden.
            Device.StartTimer(System.TimeSpan.FromSeconds(0.5), () =>
            {
                DependencyService.Get<ILocalFileProvider>().ShareImage(outs, "");
                return false;
            });
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }
        /// <summary>
        /// Prism's GetValue returns the type's default when a key is absent, so a missing index
        /// becomes 0 and a missing title becomes null. The offers are replaced only when a list
        /// arrives, and the index must be within that list.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            var list = parameters.GetValue<List<SpecialOffer>>(BANNER_ALL);
            var idx = parameters.GetValue<int>(BANNER_CLICKED);
            var ttl = parameters.GetValue<string>(APP_TITLE);

            if (ttl != null)
            {
                Title = ttl;
            }
            else
            {
                Title = "Detail";
            }

            if (list != null)
            {
                Offers = new ObservableCollection<SpecialOffer>(list);

                System.Console.WriteLine("all banner: " + JsonConvert.SerializeObject(Offers));

                CurrentImage = list[idx].ImageUri;
                BannerPos = idx;
            }
        }
    }
}
