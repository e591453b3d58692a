/*
 * Lets the user pick a nationality from Constants.Nationlities in a modal list and returns the
 * pick as a task. Typing filters the rows by a case-insensitive substring of Name. Tapping a row
 * completes the task with that entry and pops the modal; popping the modal any other way completes
 * it with null.
 */
using System.Linq;
using System.Threading.Tasks;
using TordaVia.Services;
using Xamarin.Forms;

namespace TordaVia.Views.Help
{
    /// <summary>
    /// Picks a country from the app's nationality list, searchable; Select gives the pick, or null on back.
    /// </summary>
    public class CountrySelector : ContentPage
    {
        private readonly TaskCompletionSource<Constants.Nationality> _result = new TaskCompletionSource<Constants.Nationality>();
        private readonly ListView _list;

        public CountrySelector()
        {
            Title = "Pilih Negara";
            var search = new SearchBar { Placeholder = "Cari negara" };
            _list = new ListView { ItemsSource = Constants.Nationlities, ItemTemplate = new DataTemplate(typeof(TextCell)) };
            _list.ItemTemplate.SetBinding(TextCell.TextProperty, "Name");
            // Each change filters the full set again, so clearing the text (null counts as empty)
            // shows every country.
            search.TextChanged += (s, e) => _list.ItemsSource = Constants.Nationlities
                .Where(n => n.Name.ToLower().Contains((e.NewTextValue ?? "").ToLower())).ToList();
            _list.ItemTapped += async (s, e) =>
            {
                _result.TrySetResult((Constants.Nationality)e.Item);
                await Navigation.PopModalAsync();
            };
            Content = new StackLayout { Children = { search, _list } };
        }

        public async Task<Constants.Nationality> Select()
        {
            var modal = new NavigationPage(this);
            void Popped(object sender, ModalPoppedEventArgs e)
            {
                if (e.Modal != modal)
                    return;
                Application.Current.ModalPopped -= Popped;
                // After a tap the task is already done, so this TrySetResult keeps the tapped
                // country.
                _result.TrySetResult(null);
            }
            Application.Current.ModalPopped += Popped;
            await Application.Current.MainPage.Navigation.PushModalAsync(modal);
            return await _result.Task;
        }
    }
}
