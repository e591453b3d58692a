/*
 * Hosts a customer-service chat widget in a web view and mirrors its state in the page title. When
 * the page finishes loading, a one-shot delay prefills the widget's pre-chat fields, shows the web
 * view and starts a one-second poll that asks the widget whether a chat is ongoing. The poll
 * starts the stopwatch on the first positive answer, sets IsConnected, and shows the elapsed time
 * in the title. Closing is ignored until loading completes, and only asks whether to end or hide
 * the chat once IsConnected is set.
 */
using System;
using System.Diagnostics;
using TordaVia.Services;
using TordaVia.Utils;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Device = Xamarin.Forms.Device;

namespace TordaVia.Views.Help
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatWithCSPage : ContentPage
    {
        private readonly Stopwatch stopwatch;
        private readonly StoppableTimer timer;
        private bool IsWebLoaded;
        private bool IsConnected;

        public ChatWithCSPage()
        {
            InitializeComponent();
            stopwatch = new Stopwatch();
            webs.Source = "https://tawk.to/chat/YOUR_PROPERTY_ID/default";
            webs.Navigated += OnFinished;

            // Captured once so every tick can rebuild or restore the original title.
            var _ctitle = Title;
            timer = new StoppableTimer(TimeSpan.FromSeconds(1), async () =>
            {
                var number = await webs.EvaluateJavaScriptAsync("$_Tawk.isChatOngoing()");
                if ((number ?? "").Equals("true"))
                {
                    if (!stopwatch.IsRunning)
                        stopwatch.Start();

                    // TimeSpan.Minutes is the 0–59 component, so hours are dropped; for example,
                    // 75 s elapsed gives "01:15 - title". The connected branch is taken only
                    // within the first second after the stopwatch starts.
                    if (stopwatch.Elapsed.Minutes == 0)
                    {
                        if (stopwatch.Elapsed.Seconds == 0)
                        {
                            Title = "Terhubung - " + _ctitle;
                            IsConnected = true;
                            return;
                        }
                    }
                    Title = string.Format("{0:D2}:{1:D2} - {2}", stopwatch.Elapsed.Minutes, stopwatch.Elapsed.Seconds, _ctitle);
                }
                else
                {
                    Title = _ctitle;
                }
            });
        }

        private void OnFinished(object sender, WebNavigatedEventArgs e)
        {
            // Returning false makes this run once, three seconds after each Navigated event.
            Device.StartTimer(TimeSpan.FromSeconds(3), () =>
            {
                // SerializeObject turns each value into a quoted, escaped JavaScript string
                // literal, and null becomes an empty string. The name field is locked while the
                // email stays editable.
                webs.EvaluateJavaScriptAsync("document.getElementById(\"prechat0Field\").value=" + JsonConvert.SerializeObject(Constants.Me.Username ?? "") + ";document.getElementById(\"prechat0Field\").disabled=true;document.getElementById(\"prechat1Field\").value=" + JsonConvert.SerializeObject(Constants.Me.Email ?? "") + ";document.getElementById(\"prechat1Field\").disabled=false;");
                // Reaches into the first iframe's document and moves the chat panel and form
                // container to the top.
                webs.EvaluateJavaScriptAsync("var doc=document.getElementsByTagName(\"iframe\")[0].contentWindow.document;doc.getElementById(\"chatPanel\").style.top=\"0px\",doc.getElementById(\"formContainer\").style.top=\"0px\";");
                webs.IsVisible = true;
                loadingBlock.IsVisible = false;
                timer.Start(true);
                IsWebLoaded = true;
                return false;
            });
        }

        public string getUniqueId()
        {
            var str = new[]{
                DeviceInfo.Manufacturer,
                DeviceInfo.Model,
                DeviceDisplay.MainDisplayInfo.Height.ToString(),
                DeviceInfo.VersionString
            };
            // Removing the minus sign leaves only digits, so a negative hash and its positive
            // counterpart yield the same id.
            return (string.Join("", str).GetHashCode().ToString() ?? "").Replace("-", "");
        }

        protected override void OnDisappearing()
        {
            timer.Stop();
            stopwatch.Stop();
        }

        private async void Close_Clicked(object sender, EventArgs e)
        {
            // Taps are ignored until OnFinished has shown the widget.
            if (!IsWebLoaded) return;

            if (!IsConnected)
            {
                await Navigation.PopModalAsync();
                return;
            }

            var opts = new[] { "Batal", "Akhiri Percakapan", "Sembunyikan" };
            var dialog = await DisplayActionSheet("Keluar Dari Percakapan", opts[0], opts[1], new[] { opts[2] });
            // Null means the sheet was dismissed. Choosing "Batal" matches neither branch below,
            // so it also does nothing.
            if (dialog == null) return;
            if (dialog.Equals(opts[1]))
            {
                // The accept button is "Tidak", so the negated result is true only when "Ya" is
                // pressed.
                if (!await DisplayAlert("Akhiri Percakapan", "Yakin ingin mengakhiri percakapan ini? Jika Ya maka semua percakapan akan terhapus dan menutup halaman ini", "Tidak", "Ya"))
                {
                    await webs.EvaluateJavaScriptAsync("$_Tawk.endChat();");
                    await Navigation.PopModalAsync();
                }
            }
            else if (dialog.Equals(opts[2]))
            {
                // The accept button is "Batal", so the page closes only when "Sembunyikan" is
                // pressed. No endChat call is made, so the chat is left running.
                if (!await DisplayAlert("Sembunyikan", "Percakapan akan ditutup dan anda dapat melanjutkan setelahnya. Sesi percakapan akan berakhir otomatis jika dalam waktu 2 menit anda tidak kembali.", "Batal", "Sembunyikan"))
                {
                    await Navigation.PopModalAsync();
                }
            }
        }
    }
}
