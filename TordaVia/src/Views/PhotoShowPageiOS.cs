using FFImageLoading.Forms;
using TordaVia.Models.Products;
using Xamarin.Forms;

namespace TordaVia.Views
{
    /// <summary>
    /// The iOS photo viewer: one photo (LargePhoto) under the title given. Only iOS branches open it.
    /// </summary>
    public class PhotoShowPageiOS : ContentPage
    {
        public PhotoShowPageiOS(ProductTestimoni photo, string title)
        {
            Title = title;
            BackgroundColor = Color.Black;
            Content = new CachedImage { Source = photo.LargePhoto, Aspect = Aspect.AspectFit };
        }
    }
}
