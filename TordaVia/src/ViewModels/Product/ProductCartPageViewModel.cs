/*
 * Shows the user's cart and lets quantities change before checkout. Each arrival on the page calls
 * LoadCart. LoadCart fetches the cart by client id, keeps the whole response detail for the
 * checkout, and works out Total and IsEmpty again from the lines. The increase and decrease
 * commands send a new absolute quantity for one product through SetQuantity. On success they
 * reload the whole cart instead of changing the line locally. CheckoutCommand hands the last
 * loaded detail and lines to the checkout page.
 */
using System;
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
    /// The cart ("Keranjang"): its lines with their quantities, changed one at a time, and the total; BELI hands the
    /// cart and its details to the checkout.
    /// </summary>
    public class ProductCartPageViewModel : BindableBase, INavigatedAware
    {
        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private readonly IGrassAPI _api;
        private ObservableCollection<ProductCart> _carts;
        /// <summary>
        /// The last cart detail the server returned, kept only to pass to the checkout. It is null
        /// until a load succeeds.
        /// </summary>
        private ProductCartDetails _detail;
        private long _total;
        private bool _isBusy;
        private bool _isEmpty;

        public ProductCartPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);
        }

        public ObservableCollection<ProductCart> Carts
        {
            get => _carts;
            set => SetProperty(ref _carts, value);
        }

        public long Total
        {
            get => _total;
            set => SetProperty(ref _total, value);
        }

        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }

        public bool IsEmpty
        {
            get => _isEmpty;
            set => SetProperty(ref _isEmpty, value);
        }

        /// <summary>
        /// This is async void so navigation and SetQuantity can start it without waiting. A failure
        /// shows an alert and keeps the previous cart on screen.
        /// </summary>
        async void LoadCart()
        {
            try
            {
                IsBusy = true;
                var res = await _api.GetProductCarts(new { client_id = Constants.ClientId }, Constants.Authorization, CancellationToken.None);
                IsBusy = false;
                if (res.Status.Code != 200)
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", res.Status.Message[0] ?? "", "OK");
                    return;
                }
                _detail = res.Details;
                Carts = new ObservableCollection<ProductCart>(res.Details.Carts);
                // Sums quantity times real price over all lines. For example, 2 at 15000 plus 1 at
                // 7000 gives 37000. A price that Convert.ToInt64 cannot convert throws, and the
                // catch below handles it.
                Total = Carts.Sum(x => x.Quantity * Convert.ToInt64(x.ProductDetail.RealPrice));
                IsEmpty = Carts.Count == 0;
            }
            catch (Exception e)
            {
                IsBusy = false;
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Terjadi kesalahan tak terduga. " + e.Message + ". Coba lagi", "OK");
            }
        }

        DelegateCommand<ProductCart> _increaseCommand;
        /// <summary>
        /// Sends the absolute quantity one above the line's current value.
        /// </summary>
        public DelegateCommand<ProductCart> IncreaseCommand => _increaseCommand ?? (_increaseCommand = new DelegateCommand<ProductCart>(c => SetQuantity(c, c.Quantity + 1)));

        DelegateCommand<ProductCart> _decreaseCommand;
        /// <summary>
        /// One below the current value. From 1 this sends 0, which takes the product out of the
        /// cart.
        /// </summary>
        public DelegateCommand<ProductCart> DecreaseCommand => _decreaseCommand ?? (_decreaseCommand = new DelegateCommand<ProductCart>(c => SetQuantity(c, c.Quantity - 1)));

        /// <summary>
        /// The line's new quantity; 0 takes the product out of the cart.
        /// </summary>
        async void SetQuantity(ProductCart cart, long quantity)
        {
            try
            {
                // ProductAddToCart gets the target quantity, not an increment. No busy flag is
                // raised here; LoadCart raises it after success.
                var res = await _api.ProductAddToCart(new { product_id = cart.ProductId, quantity }, Constants.Authorization, CancellationToken.None);
                if (res.Status.Code != 200)
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", res.Status.Message[0] ?? "", "OK");
                    return;
                }
                // A full reload makes Carts, Total and IsEmpty match the server after the change.
                LoadCart();
            }
            catch (Exception e)
            {
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Terjadi kesalahan tak terduga. " + e.Message + ". Coba lagi", "OK");
            }
        }

        DelegateCommand _checkoutCommand;
        /// <summary>
        /// Passes whatever loaded last. If no load has succeeded, both values are null.
        /// </summary>
        public DelegateCommand CheckoutCommand => _checkoutCommand ?? (_checkoutCommand = new DelegateCommand(async () =>
            await _navigationService.NavigateAsync("ProductCheckoutPage", new NavigationParameters
            {
                { ProductCheckoutPageViewModel.CARTDETAIL, _detail },
                { ProductCheckoutPageViewModel.CARTS, Carts },
            })));

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Every arrival reloads the cart, including a return from the checkout.
            LoadCart();
        }
    }
}
