/*
 * Runs a modal page where PulsaBtn and PaketDataBtn act as a two-way selector: each tap handler
 * paints the chosen view with the app's Accent colour and white text, and greys the other. The
 * constructor copies PaketDataBtn's visibility onto PulsaBtn, so the two show and hide together.
 * Other handlers close the modal or push a nominal selection page.
 */
using TordaVia.Controls;
using TordaVia.ViewModels.PPOB;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Prism;

namespace TordaVia.Views.PPOB
{
    public partial class PulsaInquiryPage : ContentPage
    {
        public PulsaInquiryPage()
        {
            InitializeComponent();
            // This is attached after InitializeComponent so that both named views already exist;
            // every IsVisible change on PaketDataBtn is copied to PulsaBtn.
            PaketDataBtn.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName.Equals("IsVisible"))
                {
                    PulsaBtn.IsVisible = PaketDataBtn.IsVisible;
                }
            };
            
        }

        void SelectSavedNumber(View arg1, object arg2)
        {
            System.Console.WriteLine("OKE SELECT BROOO...");
        }

        
        public async void Close_Clicked(object sender, System.EventArgs e)
        {
            await Navigation.PopModalAsync();
        }

        public void Nominal_Clicked(object sender, System.EventArgs e)
        {
            // The casts need each button's Content to be a Label and the Accent resource to hold a
            // Color.
            PulsaBtn.BackgroundColor = (Color)Prism.PrismApplicationBase.Current.Resources["Accent"];
            (PulsaBtn.Content as Label).TextColor = Color.White;
            PaketDataBtn.BackgroundColor = Color.FromHex("cccccc");
            (PaketDataBtn.Content as Label).TextColor = Color.FromHex("#333333");
        }

        public void Pulsa_Tapped(object sender, System.EventArgs e)
        {
            PulsaBtn.BackgroundColor = (Color)Prism.PrismApplicationBase.Current.Resources["Accent"];
            (PulsaBtn.Content as Label).TextColor = Color.White;
            // PaketDataBtn is greyed only while it is shown.
            if (PaketDataBtn.IsVisible)
            {
                PaketDataBtn.BackgroundColor = Color.FromHex("cccccc");
                (PaketDataBtn.Content as Label).TextColor = Color.FromHex("#333333");
            }
        }

        public void PaketData_Tapped(object sender, System.EventArgs e)
        {
            PulsaBtn.BackgroundColor = Color.FromHex("cccccc");
            (PulsaBtn.Content as Label).TextColor = Color.FromHex("#333333");
            PaketDataBtn.BackgroundColor = (Color)Prism.PrismApplicationBase.Current.Resources["Accent"];
            (PaketDataBtn.Content as Label).TextColor = Color.White; 
        }

        private void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            // The new page gets the current view model's navigation service, so BindingContext
            // must be a PulsaInquiryPageViewModel.
            Navigation.PushAsync(new IndosatComNominalSelect((BindingContext as PulsaInquiryPageViewModel)._navigationService));
        }
    }
}
