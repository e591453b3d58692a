/*
 * Code-behind for the PPOB main page that records an analytics event when built and opens the
 * nominal selection page on tap.
 */
using TordaVia.ViewModels.PPOB;
using Microsoft.AppCenter.Analytics;
using System;
using Xamarin.Forms;

namespace TordaVia.Views.PPOB
{
    public partial class PPOBMainPage : ContentPage
    {
        public PPOBMainPage()
        {
            InitializeComponent();
            // Fires once per page instance rather than on each appearance.
            Analytics.TrackEvent("PPOB MAIN");
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Requires BindingContext to be a PPOBMainPageViewModel so its navigation service can
            // be passed on; the push isn't awaited.
            Navigation.PushAsync(
                new IndosatComNominalSelect((BindingContext as PPOBMainPageViewModel)._navigationService)
                );
        }
    }
}
