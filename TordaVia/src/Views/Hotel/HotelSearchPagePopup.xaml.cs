using System;
using TordaVia.ViewModels.Hotel;
using Xamarin.Forms;

namespace TordaVia.Views.Hotel
{
    /// <summary>
    /// The hotel search form laid over the result page to change the search; vm is the form it is bound to. It waits
    /// above the page (TranslationY -1000, hidden) until the result page slides it in.
    /// </summary>
    public partial class HotelSearchPagePopup : ContentView
    {
        internal HotelSearchPageViewModel vm => BindingContext as HotelSearchPageViewModel;

        public HotelSearchPagePopup()
        {
            InitializeComponent();
            vm.SetPicker(NightPicker);
        }

        /// <summary>
        /// True while the form is out of sight above the page.
        /// </summary>
        public bool IsNegative()
        {
            return TranslationY < 0;
        }

        /// <summary>
        /// Slides the form in over the results.
        /// </summary>
        public void Show()
        {
            IsVisible = true;
            this.TranslateTo(0, 0, 250);
        }

        private async void Close_Clicked(object sender, EventArgs e)
        {
            await this.TranslateTo(0, -1000, 100);
            IsVisible = false;
        }
    }
}
