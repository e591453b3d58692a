/*
 * Code-behind for a dashboard home tab. It crops the avatar into a circle, attaches a slide menu,
 * lets the user reach their mentor by chat link or phone call, spins the tapped balance control on
 * refresh, and pulses a "new" label while the page is visible. App.lefttime is shared state: it is
 * stamped on disappearing and after each refresh, and OnAppearing reads it to refresh the balance
 * at most once per 15 seconds. PassDashboardVm needs BindingContext to already be a
 * TabHomePageViewModel.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using TordaVia.Services;
using System.Net.Http;
using System.Text.Json;
using TordaVia.Resources;
using LiteDB;
using TordaVia.Views.Associate;
using Prism.Services;
using SlideOverKit;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using CarouselView.FormsPlugin.Abstractions;
using TordaVia.ViewModels.Dashboard;
using Xamarin.Essentials;
using System.Linq;
using System.Text.RegularExpressions;
using FFImageLoading.Transformations;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.Dashboard
{
    public partial class TabHomePage : MenuContainerPage
    {
        bool IsSlideActive = false;
        int _slideCount = 0;
        bool IsNewLabelRepeating;
        public static bool IsRotateAnimationRunning { get; set; }
        DashboardTabbedViewModel RootTabViewModel;
        public static TabHomePage Thiz;
        private bool _IsSlideRunning = true;
        public TabHomePage()
        {
            InitializeComponent();
            // Circle crop so the avatar image renders round.
            UserAvatar.Transformations = new System.Collections.Generic.List<FFImageLoading.Work.ITransformation>
            {
                new FFImageLoading.Transformations.CircleTransformation()
            };

            // The menu shown by ShowMenu and checked by OnBackButtonPressed.
            SlideMenu = new HomeSlideMenu();

            // The callback returns false, so it runs only once and clears App.IsFirstLogin five
            // seconds after the page is built.
            Device.StartTimer(TimeSpan.FromSeconds(5), () =>
            {
                App.IsFirstLogin = false;
                 return false; // runs again, or false to stop
             });
        }

        private void GotoProfile_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new MyProfilePage());
        }

        internal void PassDashboardVm(DashboardTabbedViewModel dashboardTabbedViewModel)
        {
            TabHomePageViewModel viewModel = BindingContext as TabHomePageViewModel;
            // Gives the dashboard view model the news loader so it can trigger a reload;
            // BindingContext must be a TabHomePageViewModel here, since the cast result is used
            // without a check.
            dashboardTabbedViewModel.SetGetNewsFunction(viewModel.GetLatestNews);
        }

        private async void Callmentor_Tapped(object sender, EventArgs e)
        {
            // The result is the chosen button text; cancel or dismissal matches neither case and
            // falls to default, doing nothing.
            string mentorcall = await DisplayActionSheet("Kontak Mentor", "Batal", null, new string[]
            {
                "WA","Panggil"
            });

            string phone_num = Services.Constants.Me.Upline.Phone;
            switch (mentorcall)
            {
                case "WA":
                    if (string.IsNullOrEmpty(phone_num))
                    {
                        await DisplayAlert("Kontak Mentor", "Mentor tidak menyimpan data kontak", "OK");
                        return;
                    }
                    else
                    {
                        // The chat link gets the number normalized by GetNumbers, while the dialer
                        // below gets the stored string unchanged.
                        Device.OpenUri(new System.Uri("https://api.whatsapp.com/send?phone=" + GetNumbers(phone_num)));
                    }
                    break;

                case "Panggil":
                    if (string.IsNullOrEmpty(phone_num))
                    {
                        await DisplayAlert("Kontak Mentor", "Mentor tidak menyimpan data kontak", "OK");
                        return;
                    }
                    else
                    {
                        Xamarin.Essentials.PhoneDialer.Open(phone_num);
                    }
                    break;
                default:
                    break;
            }

            
        }

        /// <summary>
        /// Keeps only digits, then rewrites a leading "628" or "08" to "8" before prefixing "62", so a
        /// number arrives once with the 62 code. Example: "+62 812-3456" gives digits "628123456",
        /// then "8123456", then "628123456".
        /// </summary>
        private string GetNumbers(string input)
        {
            var numbers = new string(input.Where(c => char.IsDigit(c)).ToArray());
            var regex =new Regex("^(62|0)8");

            return "62" + regex.Replace(numbers.Replace("+",""),"8");
        }

        void Refresh_Saldo_Tapped(Object sender, EventArgs e)
        {
            var animationObj = new AnimationObject();
            // A tap while the flag is set is ignored; the flag is static, so it is shared by every
            // instance of this page.
            if (IsRotateAnimationRunning)
                return;
            IsRotateAnimationRunning = true;
            // The content of the tapped frame is rotated, starting from angle zero.
            animationObj.rot_image = ((Frame)sender).Content;
            animationObj.rot = 0;
            Device.BeginInvokeOnMainThread(animationObj.Action);
        }

        void _startAutoSlide(CarouselViewControl carouselView)
        {
        }

        protected override void OnAppearing()
        {
            // The static reference always points at the most recently shown instance.
            Thiz = this;
            _IsSlideRunning = true;

            try
            {
                // The mentor area is shown only for role "sub"; if reading the user data throws,
                // both controls keep their previous state.
                mentorArea.IsVisible = Services.Constants.Me.Role.Equals("sub");
                mentorName.Text = Services.Constants.Me.Upline.Nama;
            
            } catch (Exception) { }

            Device.StartTimer(TimeSpan.FromSeconds(3), () =>
            {
                return false; // runs again, or false to stop
            });

            IsNewLabelRepeating = true;

            // Every two seconds the label fades to 0.2 and back, taking about one second. The
            // repeat continues while IsNewLabelRepeating is true, and OnDisappearing sets it to
            // false to stop the loop.
            Device.StartTimer(TimeSpan.FromSeconds(2), () =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await baruLabel.FadeTo(0.2, 500);
                    await baruLabel.FadeTo(1, 500);
                });
                return IsNewLabelRepeating;
            });

            // Example: the page was left at 10:00:00 and shown again at 10:00:20, so 20 > 15, the
            // balance refreshes and lefttime resets; shown again at 10:00:10, it is skipped.
            if((DateTime.Now - App.lefttime).TotalSeconds > 15 && App.AllowConnectInternet)
            {
                System.Console.WriteLine("refreshing saldo...");
                (BindingContext as TabHomePageViewModel).RefreshDepositeAction.Execute();
                App.lefttime = DateTime.Now;
            }
            else
            {
                System.Console.WriteLine("refresh saldo not enought time");
            }
        }

        protected override void OnDisappearing()
        {
            IsSlideActive = false;
            IsNewLabelRepeating = false;
            _IsSlideRunning = false;
            // The disappearing time is the stamp that OnAppearing compares against for the
            // 15-second throttle.
            App.lefttime = DateTime.Now;
        }

        public void Handle_Clicked_Menu(object sender, EventArgs e)
        {
            ShowMenu();
            // The event is recorded after the menu is shown.
            Analytics.TrackEvent("USER OPENED SLIDING MENU");
        }

        protected override bool OnBackButtonPressed()
        {
            // Back closes an open slide menu instantly and consumes the press; otherwise it falls
            // through to default navigation.
            if (SlideMenu.IsShown)
            {
                SlideMenu.HideWithoutAnimations();
                return true;
            }

            return base.OnBackButtonPressed();
        }
    }
}
