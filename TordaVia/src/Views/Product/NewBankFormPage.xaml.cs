/*
 * Shows a modal form that collects bank account details and returns them to the caller through a
 * task. Ask creates a TaskCompletionSource, pushes the page modally and returns the task.
 * Button_Clicked checks that all four fields are filled, completes the task with a UserBank and
 * pops the modal. If the page disappears without a submit, OnDisappearing completes the task with
 * null. On each appearance, data passed to Ask prefills the fields, and the bank list is fetched
 * as JSON into the picker.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using TordaVia.Models.APIModels.Login;
using TordaVia.Services;
using Xamarin.Forms;
using Newtonsoft.Json;
using Acr.UserDialogs;
using Prism;

namespace TordaVia.Views.Product
{
    public partial class NewBankFormPage : ContentPage
    {
        TaskCompletionSource<UserBank> _source;
        /// <summary>
        /// Set only when Ask receives a bank with a non-empty Number.
        /// </summary>
        UserBank CurrentData = null;
        public NewBankFormPage()
        {
            InitializeComponent();
        }

        async void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            await Navigation.PopModalAsync();
        }

        void Button_Clicked(object sender, EventArgs e)
        {
            // The picker index is stored in UserId so LoadBankData can reselect the bank later;
            // for example, bank "X" with number "123" gives Type "X • 123".
            string BankName = pickrbank.SelectedItem as string;
            string OwnerName = form_name.Text;
            string Number = form_norek.Text;
            string BranchOffice = form_branch.Text;

            // A missing picker selection also counts as empty, and the alert leaves the task
            // pending.
            if (string.IsNullOrEmpty(BankName) || string.IsNullOrEmpty(OwnerName) || string.IsNullOrEmpty(Number) || string.IsNullOrEmpty(BranchOffice))
            {
                DisplayAlert("KESALAHAN", "Mohon isi semua data dengan benar", "OK");

                return;
            }
            else
            {
                Console.WriteLine("data ok");
            }
            

            // build the response
            var response = new UserBank
            {
                Type = BankName + " • " + Number,
                BankName = BankName,
                OwnerName = OwnerName,
                Number = Number,
                BranchOffice = BranchOffice,
                UserId = pickrbank.SelectedIndex
            };

            // post the source, as async calls will not allow to dismiss
            if (!_source.Task.IsCompleted)
            {
                // Guarded because SetResult throws if the task is already completed.
                _source.SetResult(response);
            }

            // This pop triggers OnDisappearing, which then finds the task completed and does
            // nothing.
            Prism.PrismApplicationBase.Current.MainPage.Navigation.PopModalAsync();
        }

        public Task<UserBank> Ask(UserBank bank)
        {
            // Each call gets a fresh source, so every Ask returns its own task.
            _source = new TaskCompletionSource<UserBank>();

            // show an awaitable modal, and wait for the taskcompletionsource to be completed
            Prism.PrismApplicationBase.Current.MainPage.Navigation.PushModalAsync(new NavigationPage(this));

            // A null bank, or one without a Number, opens an empty form.
            if (bank != null)
            {
                if (!string.IsNullOrEmpty(bank.Number))
                {
                    CurrentData = bank;
                }
            }

            return _source.Task;
        }

        protected override void OnDisappearing()
        {
            if (!_source.Task.IsCompleted)
            {
                // Dismissing through the toolbar or back navigation gives the caller null.
                _source.SetResult(null);
            }
            base.OnDisappearing();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (CurrentData != null)
            {
                form_name.Text = CurrentData.OwnerName;
                form_norek.Text = CurrentData.Number;
                form_branch.Text = CurrentData.BranchOffice;
            }

            await LoadBankData();
        }

        private async Task LoadBankData()
        {
            try
            {
                UserDialogs.Instance.ShowLoading("Memuat data...");
                var indobanks = await new HttpClient()
                    .GetStringAsync(Constants.ASSETS_ENDPOINT + "/static/indo_banks.json");

                UserDialogs.Instance.HideLoading();

                pickrbank.ItemsSource = JsonConvert.DeserializeObject<System.Collections.Generic.List<string>>(indobanks);
                submitbtn.IsEnabled = true;

                if (CurrentData != null)
                {
                    // Set after ItemsSource so the index refers to the freshly loaded list.
                    pickrbank.SelectedIndex = CurrentData.UserId;
                }
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
                submitbtn.IsEnabled = false;

                // Retrying calls the method again, repeating until a load succeeds or the user
                // cancels, which leaves submit disabled.
                if (await DisplayAlert("KESALAHAN", "Tidak dapat memuat data bank", "COBA LAGI", "BATAL"))
                {
                    await LoadBankData();
                }
            }
        }
    }
}
