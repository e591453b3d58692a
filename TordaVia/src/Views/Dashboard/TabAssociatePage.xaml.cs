/*
 * Tab page that, when selected by an associate whose role is not "sub", opens the associate
 * browser as a modal and then switches the dashboard back to its first tab; in every other case it
 * shows a warning instead of the launch button. A button opens the same modal browser directly.
 * Leaving the page drops its "tabchanged" subscription.
 */
using System;
using System.Linq;
using TordaVia.ViewModels;
using TordaVia.ViewModels.Dashboard;
using TordaVia.Views.Associate;
using TordaVia.Views.Dashboard;
using Prism;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.Dashboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TabAssociatePage : ContentPage
    {
        internal async void TabSelected()
        {
            // The modal-stack check stops a second browser being pushed while a modal titled
            // "Associate" is open, and a null title is treated as empty.
            if (Services.Constants.IsAssociate && Services.Constants.Me.Role != "sub"
                && !PrismApplicationBase.Current.MainPage.Navigation.ModalStack.Any(x => (x.Title ?? "").Equals("Associate")))
            {
                AssociateWarn.IsVisible = false;
                AssociateGotoBtn.IsVisible = true;
                await PrismApplicationBase.Current.MainPage.Navigation.PushModalAsync(new NavigationPage(new AssociateBrowser()));
                // This one-shot timer returns false, so it fires once, 500 ms after the push, and
                // selects the tabbed page's first child.
                Device.StartTimer(TimeSpan.FromMilliseconds(500), () =>
                {
                    DashboardTabbed.GlobalTabbedPage.CurrentPage = DashboardTabbed.GlobalTabbedPage.Children[0];
                    return false;
                });
            }
            else
            {
                AssociateWarn.IsVisible = true;
                AssociateGotoBtn.IsVisible = false;
            }
        }

        public static WebView globalweb;

        bool CanLoadAgain;
        public TabAssociatePage()
        {
            InitializeComponent();
            // The zero-duration fade hides the label at once, then it slides 200 units left over
            // 1000 ms.
            AssociateLabel.FadeTo(0, 0);
            AssociateLabel.TranslateTo(-200, 0, 1000);
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                Console.WriteLine("Browse to SAP");
                return false;

            });
        }

        void OnBeginLoading(object sender, WebNavigatingEventArgs e)
        {
            this.CanLoadAgain = true;
            Console.WriteLine("LOADING OK");
        }

        async void LaunchAssociate_Clicked(object sender, EventArgs e)
        {
            await PrismApplicationBase.Current.MainPage.Navigation.PushModalAsync(new NavigationPage(new AssociateBrowser()));
        }

        void OnFinishLoading(object sender, WebNavigatedEventArgs e)
        {
        }

        protected override void OnAppearing()
        {

        }

        protected override void OnDisappearing()
        {
            // Stops receiving "tabchanged" messages from DashboardTabbed each time the page
            // disappears.
            MessagingCenter.Unsubscribe<DashboardTabbed>(this, "tabchanged");
        }
    }
}
