using System;
using System.Linq;
using Xamarin.Forms;

namespace TordaVia.Views.Hotel
{
    /// <summary>
    /// The booking made, with its countdown, before paying (HotelSummaryPageVM).
    /// </summary>
    public partial class HotelSummaryPage : ContentPage
    {
        public HotelSummaryPage(HotelSummaryPageVM vm)
        {
            InitializeComponent();
            BindingContext = vm;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Once the page is left for good, its view model's time-up no longer shows.
            if (!Navigation.NavigationStack.Contains(this))
                MessagingCenter.Unsubscribe<Application, TimeSpan>(Prism.PrismApplicationBase.Current, "hoteltimer");
        }
    }
}
