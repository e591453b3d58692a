using Rg.Plugins.Popup.Pages;
using TordaVia.ViewModels;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views
{
    /// <summary>
    /// The feedback popup; its view model disables SendBtn while a comment is being sent.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeedbackFormPop : PopupPage
    {
        public FeedbackFormPop()
        {
            InitializeComponent();
            ((FeedbackFormPopViewModel)BindingContext).SendBtn = SendBtn;
        }
    }
}
