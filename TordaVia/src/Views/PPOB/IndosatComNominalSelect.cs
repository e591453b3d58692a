/*
 * Builds an Indosat offer page in code: a message label above a list of nominals, filled once by
 * Load, which the constructor starts. A tap on any row navigates through the injected navigation
 * service to PulsaInquiryPage with the single parameter "ipd" set to "1". Load runs as async void,
 * so its failures never reach the caller: they are reported and shown as an alert instead.
 */
using System;
using Prism.Navigation;
using Refit;
using TordaVia.Models.APIModels.PPOB;
using TordaVia.Services;
using TordaVia.Services.API;
using TordaVia.Utils;
using Xamarin.Forms;

namespace TordaVia.Views.PPOB
{
    /// <summary>
    /// The Indosat offer that the PPOB and pulsa banners open; it is handed the opener's navigation service.
    /// It lists the offer's nominals (/pulsa/nominal/indosat); a tapped one opens the Indosat Pure Data purchase.
    /// </summary>
    public class IndosatComNominalSelect : ContentPage
    {
        readonly INavigationService _navigationService;
        readonly Label _message = new Label { Margin = 15, TextColor = Color.FromHex("#333333") };
        readonly ListView _list = new ListView { HasUnevenRows = true };

        public IndosatComNominalSelect(INavigationService navigationService)
        {
            _navigationService = navigationService;
            Title = "Indosat Pure Data";
            BackgroundColor = Color.FromHex("#F4F4F4");
            // TextCell.TextProperty can bind on an ImageCell because ImageCell derives from
            // TextCell; each row shows name with url_image beside it.
            _list.ItemTemplate = new DataTemplate(() =>
            {
                var cell = new ImageCell();
                cell.SetBinding(TextCell.TextProperty, nameof(IndosatComNominal.name));
                cell.SetBinding(ImageCell.ImageSourceProperty, nameof(IndosatComNominal.url_image));
                return cell;
            });
            _list.ItemTapped += async (s, e) =>
            {
                // The only parameter is the "ipd" flag; the tapped row's item is not added to it.
                var param = new NavigationParameters();
                param.Add("ipd", "1");
                await _navigationService.NavigateAsync("PulsaInquiryPage", param);
            };
            Content = new StackLayout { Spacing = 0, Children = { _message, _list } };
            // Load is not awaited, so the page appears with an empty list and an empty message
            // until the request ends.
            Load();
        }

        async void Load()
        {
            try
            {
                var res = await RestService.For<IGrassAPI>(Constants.API_ENDPOINT).GetIndosatcomNominal(Constants.Authorization);
                // When Details is null the first status message is shown instead; an empty Message
                // array throws here and lands in the catch.
                _message.Text = res.Details?.message ?? res.Status.Message[0];
                // A null Details leaves ItemsSource null, so the list stays empty.
                _list.ItemsSource = res.Details?.nominal;
            }
            catch (Exception e)
            {
                e.SendErrReport();
                await DisplayAlert("KESALAHAN", "Terjadi kesalahan tak terduga, errcode: " + e.Message, "OK");
            }
        }
    }
}
