using Xamarin.Forms;

namespace TordaVia.Controls
{
    /// <summary>
    /// An Image that carries a tint colour. The core has no tinting of its own, so TintColor is
    /// kept for a platform renderer to apply; without one the image keeps its own colours.
    /// </summary>
    public class TintedImage : Image
    {
        public static readonly BindableProperty TintColorProperty =
            BindableProperty.Create(nameof(TintColor), typeof(Color), typeof(TintedImage), Color.Default);

        public Color TintColor
        {
            get { return (Color)GetValue(TintColorProperty); }
            set { SetValue(TintColorProperty, value); }
        }
    }
}
