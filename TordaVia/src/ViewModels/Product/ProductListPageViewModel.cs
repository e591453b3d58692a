/*
 * Builds the product menu and turns a tap into an add-to-cart. The constructor starts LoadProducts
 * at once. LoadProducts maps each product to a MenuCircle with its id, name, image and the app's
 * Primary color. A tap opens the product's detail web page. Only if that page's View returns true
 * does the code read the cart, add one to the product's current quantity and open the cart page.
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
using TordaVia.Models.Dashboard;
using TordaVia.Services;
using TordaVia.Services.API;
using TordaVia.Views.Product;
using Xamarin.Forms;

namespace TordaVia.ViewModels.Product
{
    /// <summary>
    /// The shop's products as the product menu's entries. An entry opens the product's detail; following its buy
    /// link puts one more of the product in the cart and opens the cart.
    /// </summary>
    public class ProductListPageViewModel : BindableBase
    {
        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private readonly IGrassAPI _api;
        private ObservableCollection<MenuCircle> _menu;

        public ProductListPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);
            // Loading starts in the constructor, not on navigation, so each view model instance
            // fetches the menu once.
            LoadProducts();
        }

        public string Title => "Produk";

        public ObservableCollection<MenuCircle> Menu
        {
            get => _menu;
            set => SetProperty(ref _menu, value);
        }

        async void LoadProducts()
        {
            try
            {
                var res = await _api.GetProducts(new { client_id = Constants.ClientId }, Constants.Authorization, CancellationToken.None);
                if (res.Status.Code != 200)
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", res.Status.Message[0] ?? "", "OK");
                    return;
                }
                // Every entry shares the Primary color from the application resources.
                var color = (Color)Application.Current.Resources["Primary"];
                // Product ids are narrowed to int here, and the cart lookup later compares against
                // that int.
                Menu = new ObservableCollection<MenuCircle>(res.Details.Products.Select(p => new MenuCircle { Id = (int)p.Id, Title = p.Name, Icon = p.Img, Color = color }));
            }
            catch (Exception e)
            {
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Terjadi kesalahan tak terduga. " + e.Message + ". Coba lagi", "OK");
            }
        }

        DelegateCommand<MenuCircle> _menuItemClicked;
        public DelegateCommand<MenuCircle> MenuItemClicked => _menuItemClicked ?? (_menuItemClicked = new DelegateCommand<MenuCircle>(OnMenuItemClicked));

        async void OnMenuItemClicked(MenuCircle menu)
        {
            // The detail page's result decides whether anything is bought. A false result ends
            // here with no request.
            if (!await new ProductDetailWebPage(menu.Id.ToString()).View())
                return;
            try
            {
                // The cart is read first because ProductAddToCart takes an absolute quantity. A
                // missing detail, cart list or matching line counts as 0.
                var carts = await _api.GetProductCarts(new { client_id = Constants.ClientId }, Constants.Authorization, CancellationToken.None);
                var quantity = carts.Details?.Carts?.FirstOrDefault(c => c.ProductId == menu.Id)?.Quantity ?? 0;
                // A product already in the cart twice is sent as 3; a product not yet in the cart
                // is sent as 1.
                var res = await _api.ProductAddToCart(new { product_id = menu.Id, quantity = quantity + 1 }, Constants.Authorization, CancellationToken.None);
                if (res.Status.Code != 200)
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", res.Status.Message[0] ?? "", "OK");
                    return;
                }
                // The cart opens only after the server accepts the new quantity.
                await _navigationService.NavigateAsync("ProductCartPage");
            }
            catch (Exception e)
            {
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Terjadi kesalahan tak terduga. " + e.Message + ". Coba lagi", "OK");
            }
        }
    }
}
