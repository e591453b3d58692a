/*
 * Builds a passenger row template and handles the e-ticket link tap for the ship report detail
 * page. The template stacks three labels bound to each passenger item. The tap handler reads the
 * view model's current transaction and only opens a PDF receipt viewer when the first booking is
 * issued.
 */
using TordaVia.Services;
using TordaVia.ViewModels.Ship;
using TordaVia.Views.Help;
using Newtonsoft.Json;
using Plugin.Multilingual;
using Prism.Navigation;
using System;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.Ship
{   
    public partial class PelniReportDetail : ContentPage
    {
        /// <summary>
        /// A new DataTemplate is built on every read, and each row binds to the item's Ages, Index,
        /// Name and UserNumberLabel.
        /// </summary>
        private DataTemplate PassengerTemplate => new DataTemplate(() =>
        {
            // The page's own Uppercase converter wins; otherwise the application-wide one is used,
            // which throws if that key is missing too.
            IValueConverter UpperCase = (IValueConverter)(this.Resources.TryGetValue("Uppercase", out var resource)
                ? resource
                : Application.Current.Resources["Uppercase"]);

            Span AgesSpan = new Span();
            AgesSpan.SetBinding(Span.TextProperty, new Binding("Ages", stringFormat: "Penumpang {0}"));

            Span IndexSpan = new Span();
            IndexSpan.SetBinding(Span.TextProperty, new Binding("Index"));

            // Ages goes through the format and a literal space is placed before Index, so Ages "X"
            // and Index 2 show "Penumpang X 2".
            Label TitlePassenger = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                TextColor = Color.FromHex("444444"),
                FormattedText = new FormattedString
                {
                    Spans = {
                        AgesSpan,
                        new Span {
                            Text = " ",
                        },
                        IndexSpan,
                    }
                },
            };

            Label TitleLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
            };
            TitleLabel.SetBinding(Label.TextProperty, new Binding("Name", converter: UpperCase));

            Label NoSeat = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                TextColor = Color.FromHex("777777")
            };
            NoSeat.SetBinding(Label.TextProperty, new Binding("UserNumberLabel", converter: UpperCase));

            StackLayout DetailContent = new StackLayout()
            {
                Spacing = 1,
                Children = { TitlePassenger , TitleLabel, NoSeat}
            };

            return DetailContent;
        });

        async void OnLinkTapped(object sender, EventArgs e)
        {
            // Only the first booking's Status decides, and the comparison is exact and
            // case-sensitive.
            if (this.vm.CurTransaction.Bookings[0].Status != "issued")
            {
                await this.DisplayAlert("Peringatan", "Unduh e-tiket hanya untuk status issued", "OK");
            }
            else
            {
                // The viewer gets the transaction id and receipt type before it is pushed onto the
                // main page's navigation stack.
                var pdfViewerPage = new PDFViewerPage();
                pdfViewerPage.LoadById(this.vm.CurTransaction.Id.ToString(), TordaVia.Views.Help.PDFViewerPage.ReceiptType.PELNI, "e-Receipt", "");
                
                await Application.Current.MainPage.Navigation.PushAsync(pdfViewerPage);
            }
        }
    }
}
