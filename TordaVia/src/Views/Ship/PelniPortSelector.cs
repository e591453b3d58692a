/*
 * Opens a harbour list in a modal NavigationPage and returns a task for the port chosen.
 * SelectPorts pushes the page, starts loading and hands back the TaskCompletionSource's task. A
 * tap resolves it with the tapped item and pops the modal; the hardware back button resolves it
 * with null. TrySetResult keeps only the first outcome.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using TordaVia.Services;
using TordaVia.Services.API;
using Xamarin.Forms;
using static TordaVia.Models.APIModels.Ship.ShipModel;

namespace TordaVia.Views.Ship
{
    /// <summary>
    /// The Pelni harbours (GET /harbours) to pick an origin or destination from. SelectPorts opens the list and gives
    /// the tapped port, or null when the list is closed.
    /// </summary>
    public class PelniPortSelector : ContentPage
    {
        /// <summary>
        /// The task completes once per instance: a reused selector returns the already finished
        /// task.
        /// </summary>
        readonly TaskCompletionSource<PortModel> _result = new TaskCompletionSource<PortModel>();
        readonly ListView _list;

        public PelniPortSelector()
        {
            _list = new ListView
            {
                ItemTemplate = new DataTemplate(() =>
                {
                    var cell = new TextCell();
                    cell.SetBinding(TextCell.TextProperty, "Name");
                    return cell;
                })
            };
            _list.ItemTapped += async (s, e) =>
            {
                _result.TrySetResult(e.Item as PortModel);
                await Navigation.PopModalAsync();
            };
            Content = _list;
        }

        /// <summary>
        /// Returns the page itself so that calls can chain, as in new
        /// PelniPortSelector().SetTitle(title).SelectPorts().
        /// </summary>
        public PelniPortSelector SetTitle(string title)
        {
            Title = title;
            return this;
        }

        public Task<PortModel> SelectPorts()
        {
            // The push is not awaited, so loading starts at once and the caller only waits on the
            // selection.
            Application.Current.MainPage.Navigation.PushModalAsync(new NavigationPage(this));
            LoadPorts();
            return _result.Task;
        }

        async void LoadPorts()
        {
            try
            {
                // The request takes CancellationToken.None, so leaving the page does not cancel
                // it.
                _list.ItemsSource = await RestService.For<IGrassAPI>(Constants.API_ENDPOINT).GetShipPorts(CancellationToken.None);
            }
            catch (Exception e)
            {
                Utils.Utils.SendErrReport(e);
                await DisplayAlert("KESALAHAN", "Daftar pelabuhan tidak dapat dimuat", "OK");
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // Null is set before the default back handling closes the modal.
            _result.TrySetResult(null);
            return base.OnBackButtonPressed();
        }
    }
}
