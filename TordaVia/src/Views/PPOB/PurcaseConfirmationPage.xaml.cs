/*
 * Sets up a confirmation page whose TransOK element starts enlarged and animates to 0.7 scale
 * whenever it becomes visible.
 */
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.PPOB
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PurcaseConfirmationPage : ContentPage
    {
        public PurcaseConfirmationPage()
        {
            InitializeComponent();

            TransOK.PropertyChanged += On_Changed;
            // A zero duration applies scale 3 at once, so the first reveal shrinks from large.
            TransOK.ScaleTo(3, 0, null);
        }

        private void On_Changed(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Hiding the element starts no animation.
            if (e.PropertyName.Equals("IsVisible"))
                if(TransOK.IsVisible)
                    TransOK.ScaleTo(0.7, 700, Easing.BounceIn);
        }
    }
}
