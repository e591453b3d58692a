using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.Associate
{
    /// <summary>
    /// Shows the document at the url under the given title.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssociateEtikPage : ContentPage
    {
        public AssociateEtikPage(string url, string title)
        {
            InitializeComponent();
            Title = title;
            web.Source = url;
        }
    }
}
