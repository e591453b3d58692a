/*
 * Holds the title, description and banner image of a campaign dialog. The three bindable
 * properties are filled in one of two ways. In the designer, the constructor fills them with
 * sample content. At runtime, OnNavigatedTo copies them from navigation parameters under the three
 * keys, but only when all three are present.
 */
using System;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Forms;

namespace TordaVia.ViewModels
{
    public class CampaignDialogViewModel : BindableBase, INavigatedAware
    {
        
        private string _campaignTitle;
        private string _campaignDescription;
        private Uri _campaignBanner;
        
        /// <summary>
        /// Keys a caller must use when passing campaign content to this dialog.
        /// </summary>
        public static readonly string CAMPAIGN_TITLE = "push.campaign.title";
        public static readonly string CAMPAIGN_DESC = "push.campaign.desc";
        public static readonly string CAMPAIGN_IMG = "push.campaign.img";
        
        public string CampaignTitle
        {
            get => _campaignTitle;
            set => SetProperty(ref _campaignTitle, value);
        }
        
        public string CampaignDescription
        {
            get => _campaignDescription;
            set => SetProperty(ref _campaignDescription, value);
        }

        public Uri CampaignBanner
        {
            get => _campaignBanner;
            set => SetProperty(ref _campaignBanner, value);
        }
        public CampaignDialogViewModel(INavigationService navigationService)
        {
            // Sample values appear only in design-mode previews. At runtime the properties stay
            // null until navigation supplies them.
            if (DesignMode.IsDesignModeEnabled)
            {
                CampaignTitle = "Promo Ke Jepang bersama Mitra Wisata";
                CampaignDescription = "Lorem ipsum, atau ringkasnya lipsum, adalah teks standar yang ditempatkan untuk mendemostrasikan.";
                CampaignBanner = new Uri("https://cdn.pbrd.co/images/HGrcQDc.png");
            }
        }
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
            
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // All three keys are required. If any one is missing, none of the properties change.
            if (parameters.ContainsKey(CAMPAIGN_TITLE) && 
                parameters.ContainsKey(CAMPAIGN_DESC) &&
                parameters.ContainsKey(CAMPAIGN_IMG))
            {
                CampaignTitle = parameters.GetValue<string>(CAMPAIGN_TITLE);
                CampaignDescription = parameters.GetValue<string>(CAMPAIGN_DESC);
                // The image value must be an absolute URI string, because the Uri string
                // constructor throws UriFormatException for relative or malformed input.
                CampaignBanner = new Uri(parameters.GetValue<string>(CAMPAIGN_IMG));
            }
        }
    }
}
