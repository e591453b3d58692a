using System.Threading.Tasks;
using Xamarin.Forms;

namespace TordaVia.Views.SubAgent
{
    /// <summary>
    /// Picks another referral member when the one typed has reached its limit of free members (the sign-up
    /// retries with it). The user types the member's username or client id; leaving the page chooses none.
    /// </summary>
    public class HeatmapMemberPage : ContentPage
    {
        public class Member
        {
            public string Referral { get; set; }
        }

        readonly TaskCompletionSource<Member> _chosen = new TaskCompletionSource<Member>();

        public HeatmapMemberPage()
        {
            Title = "Pilih Referral";
            var referral = new Entry { Placeholder = "Referral" };
            var choose = new Button { Text = "PILIH" };
            choose.Clicked += async (s, e) =>
            {
                if (string.IsNullOrWhiteSpace(referral.Text))
                    return;
                _chosen.TrySetResult(new Member { Referral = referral.Text.Trim() });
                await Navigation.PopAsync();
            };
            Content = new StackLayout
            {
                Padding = 20,
                Children = { new Label { Text = "Referral sudah mencapai limit. Masukkan username referral lain." }, referral, choose },
            };
        }

        /// <summary>
        /// Opens the page; the member chosen, or null when the page is left without one.
        /// </summary>
        public Task<Member> Choose()
        {
            Application.Current.MainPage.Navigation.PushAsync(this);
            return _chosen.Task;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            _chosen.TrySetResult(null);
        }
    }
}
