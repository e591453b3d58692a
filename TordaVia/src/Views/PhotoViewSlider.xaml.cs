using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views
{
    /// <summary>
    /// The banner viewer of PhotoViewSliderViewModel (opened by name with the banners, the tapped index and a title).
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhotoViewSlider : ContentPage
    {
        public PhotoViewSlider()
        {
            InitializeComponent();
        }
    }
}
