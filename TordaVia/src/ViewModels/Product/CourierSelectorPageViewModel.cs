/*
 * Fetches the shipping options for a checkout and sends the chosen one back to the previous page.
 * OnNavigatedTo reads the cart lines, the destination and an upgrade flag from the navigation
 * parameters, and starts LoadCouriers only when cart lines are present. LoadCouriers flattens
 * every courier's services and their fares into one Couriers list, writing the courier and service
 * names into each fare. Tapping a fare runs CourierSelected, which goes back with that fare under
 * COURIER_SEL.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using TordaVia.Models.APIModels.Product;
using TordaVia.Services;
using TordaVia.Services.API;

namespace TordaVia.ViewModels.Product
{
    /// <summary>
    /// The couriers' services with their fares for the cart lines (CARTS) to the destination subdistrict (DEST_ID);
    /// the one tapped goes back to the checkout under COURIER_SEL, its Name and ServiceName filled in.
    /// </summary>
    public class CourierSelectorPageViewModel : BindableBase, INavigatedAware
    {
        /// <summary>
        /// Navigation keys. A load happens only when the caller supplies CARTS, and the checkout
        /// reads the choice back under COURIER_SEL.
        /// </summary>
        public static readonly string CARTS = "courier.carts";
        public static readonly string DEST_ID = "courier.destination";
        public static readonly string COURIER_SEL = "courier.selected";

        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private readonly IGrassAPI _api;
        private ObservableCollection<CourierCostCost> _couriers;
        private bool _isBusy;

        public CourierSelectorPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);
        }

        public ObservableCollection<CourierCostCost> Couriers
        {
            get => _couriers;
            set => SetProperty(ref _couriers, value);
        }

        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }

        /// <summary>
        /// This is async void, so callers cannot await it. Errors are caught here, shown as an
        /// alert, and leave the previous list in place.
        /// </summary>
        async void LoadCouriers(List<ProductCart> carts, string destination, bool upgrade)
        {
            try
            {
                IsBusy = true;
                var res = await _api.GetCourier(new { carts = string.Join(",", carts.Select(x => x.Id)), destination, up = upgrade }, Constants.Authorization, CancellationToken.None);
                IsBusy = false;
                if (res.Status.Code != 200)
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", res.Status.Message[0] ?? "", "OK");
                    return;
                }
                // Flattens three levels: courier c, each of its services s, and each fare x. A
                // courier with two one-fare services gives two entries, both named after c. The
                // fare objects themselves are changed before they are collected.
                Couriers = new ObservableCollection<CourierCostCost>(res.Details.SelectMany(c => c.Costs.SelectMany(s => s.Cost.Select(x =>
                {
                    x.Name = c.Name;
                    x.ServiceName = s.Service;
                    return x;
                }))));
            }
            catch (Exception e)
            {
                IsBusy = false;
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Terjadi kesalahan tak terduga. " + e.Message + ". Coba lagi", "OK");
            }
        }

        DelegateCommand<CourierCostCost> _courierSelected;
        public DelegateCommand<CourierCostCost> CourierSelected => _courierSelected ?? (_courierSelected = new DelegateCommand<CourierCostCost>(async c =>
            await _navigationService.GoBackAsync(new NavigationParameters { { COURIER_SEL, c } })));

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // When there are no cart lines nothing loads, so the list already shown stays.
            var carts = parameters.GetValue<List<ProductCart>>(CARTS);
            if (carts != null)
            {
                // The upgrade flag is read under the literal key "up", not under one of the
                // constants above.
                LoadCouriers(carts, parameters.GetValue<string>(DEST_ID), parameters.GetValue<bool>("up"));
            }
        }
    }
}
