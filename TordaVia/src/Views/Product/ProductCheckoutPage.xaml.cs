/*
 * Code-behind for a checkout page that sets the cart list's item template, toggles a terms
 * checkbox image and copies that state into the view model, and opens the terms page in the
 * browser.
 */
using System;
using TordaVia.Controls;
using TordaVia.ViewModels.Product;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.Product
{
    public partial class ProductCheckoutPage : ContentPage
    {
        /// <summary>
        /// Starts false and flips on each tap of the terms checkbox.
        /// </summary>
        bool isChecked;
        public ProductCheckoutPage()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates CartList.
            BindableLayout.SetItemTemplate(CartList, CreateCartItemTemplate());
        }
        void AcceptTerms_Tapped(object sender, EventArgs e)
        {
            var productVm = BindingContext as ProductCheckoutPageViewModel;
            var img = sender as TintedImage;
            isChecked = !isChecked;
            img.Source = ImageSource.FromFile(isChecked ? "icon_check_fill.png" : "icon_check_null.png");

            // The view model learns the new value only from this tap.
            productVm.IsCheckTerm = isChecked;
        }
        void TermsRead_Tapped(object sender, EventArgs e)
        {
            Device.OpenUri(new System.Uri("https://shop.example/term_products"));
        }
    }
}
