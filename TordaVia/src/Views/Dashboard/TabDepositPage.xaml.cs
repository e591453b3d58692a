/*
 * Code-behind for the deposit tab of the dashboard. At construction the three buttons are hidden.
 * A "tabchanged" message then fades them in and refreshes the user info when the reported index
 * matches this tab, and hides them again otherwise. Tapping the balance refresh frame spins its
 * content for as long as the static IsRotateAnimationRunning flag stays true.
 */
using TordaVia.Controls;
using TordaVia.ViewModels.Dashboard;
using DeepCopy.Expression;
using FFImageLoading;
using FFImageLoading.Forms;
using FFImageLoading.Work;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Xamarin.Forms.VisualElement;

namespace TordaVia.Views.Dashboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TabDepositPage : ContentPage
    {
        public TabDepositPage()
        {
            InitializeComponent();

            // Read once here and captured by the message handler, so a later BindingContext change
            // is not seen by it.
            var vm = BindingContext as TabDepositPageViewModel;

            // A zero duration hides the buttons at once, ready to fade in when the tab is shown.
            BtnBukuSaldo.FadeTo(0, 0);
            BtnTopup.FadeTo(0, 0);
            BtnDataTopup.FadeTo(0, 0);

            MessagingCenter.Subscribe(this, "tabchanged", async (DashboardTabbed ss, int ee) =>
            {
                // The tab's index depends on the account type: 3 for associates, 2 otherwise.
                if (ee == (Services.Constants.IsAssociate ? 3 : 2))
                {
                    // WhenAny resumes when the first fade ends. All three last 500 ms, so the user
                    // info updates as the buttons finish appearing.
                    await Task.WhenAny(
                        BtnBukuSaldo.FadeTo(1, 500),
                        BtnTopup.FadeTo(1, 500),
                        BtnDataTopup.FadeTo(1, 500)
                        );
                    vm.updateUserInfo(Services.Constants.Me);
                }
                else
                {
                    await Task.WhenAny(
                        BtnBukuSaldo.FadeTo(0, 0),
                        BtnTopup.FadeTo(0, 0),
                        BtnDataTopup.FadeTo(0, 0)
                        );
                }
            });
        }

        private void GotoProfile_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new Associate.MyProfilePage());
        }

        /// <summary>
        /// Static, so the flag is shared by every instance and only one spin loop runs at a time.
        /// </summary>
        public static bool IsRotateAnimationRunning { get; set; }

        private void Refresh_Saldo_Tapped(object sender, EventArgs e)
        {
            if (IsRotateAnimationRunning) return;

            IsRotateAnimationRunning = true;

            var frame = (Frame)sender;
            View rot_image = frame.Content;
            var rot = 0;
            // Runs on the main thread because it sets Rotation, and the awaited delay keeps the UI
            // responsive between steps.
            Device.BeginInvokeOnMainThread(async () =>
            {
                while (IsRotateAnimationRunning)
                {
                    // Turns one degree about every 5 ms, wrapping from 359 back to 0.
                    rot_image.Rotation = rot;
                    rot++;
                    if (rot >= 360) rot = 0;
                    await Task.Delay(5);
                }

                // always return rotation to 0
                // after anim
                await rot_image.RotateTo(360, 800).ContinueWith(x =>
                    _ = rot_image.RotateTo(0, 0)
                );

                Console.WriteLine("ROT RESETED");
            });
        }
    }
}
