/*
 * Builds image views whose bound item is both the picture shown and the argument passed to the
 * page's image-click command when tapped.
 */
using Newtonsoft.Json;
using Xamarin.Forms;
using FFImageLoading.Forms;
using TordaVia.ViewModels.Product;

using TordaVia;

namespace TordaVia.Views.Product
{
	public partial class ProductDetailWebPage : ContentPage
	{
		private object LoadDataTemplate() => CreateImageTemplate().CreateContent();

		private DataTemplate CreateImageTemplate()
		{
			return new DataTemplate(() =>
			{
				var image = new CachedImage
				{
					Aspect = Aspect.AspectFill
				};
				image.SetBinding(CachedImage.SourceProperty, ".");

				var tap = new TapGestureRecognizer();
				// The source is the page, since the image's own binding context is the item, which
				// lacks this command.
				tap.SetBinding(TapGestureRecognizer.CommandProperty,
					new Binding("BindingContext.OnImageClickCommand", source: this));
				tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
				image.GestureRecognizers.Add(tap);

				return image;
			});
		}
	}
}
