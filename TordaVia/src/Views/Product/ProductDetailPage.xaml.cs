/*
 * Handles a page that shows a product's description, a pricing popup and a mark toggle.
 * Description text arrives by message from ProductDetailPageViewModel, and both popup buttons
 * share one animation helper.
 */
using System;
using TordaVia.ViewModels.Product;
using TordaVia.ViewModels.Profile;
using TordaVia.Models.Products;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Prism.Services;
using Prism.Common;
using Prism.AppModel;
using TordaVia.Utils;

namespace TordaVia.Views.Product
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ProductDetailPage : ContentPage
	{
		bool _ismarked_mode = false;

		public ProductDetailPage()
		{
			InitializeComponent();
			// Registered once per page instance; only the "&gt;" and "&lt;" entities are turned
			// back into angle brackets before display.
			MessagingCenter.Subscribe<ProductDetailPageViewModel, Models.Products.Product>(this, "desc", (s, e) =>
			{
				deschtml.Text = e.Description.Replace("&gt;", ">").Replace("&lt;", "<");
				Console.WriteLine("PROD DESC: " + e.Description);
			});
		}

		public void Pricing_Close_Clicked(object sender, EventArgs e)
        {
			Utils.Utils.AnimatePopup(PricingPop, PricingPopDim, PricingPopTitle, false);
        }

		public void Pricing_Open_Clicked(object sender, EventArgs e)
        {
			// True opens the popup; the close handler passes false.
			Utils.Utils.AnimatePopup(PricingPop, PricingPopDim, PricingPopTitle, true);
        }

		public void Tandai_Clicked(object sender, EventArgs e)
		{
			// Each click flips the flag, and the label then names the opposite action.
			_ismarked_mode = !_ismarked_mode;
			(sender as Button).Text = _ismarked_mode ? "BATAL TANDAI" : "TANDAI";
		}
	}
}
