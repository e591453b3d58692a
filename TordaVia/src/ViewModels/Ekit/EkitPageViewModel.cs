/*
 * Empty Prism bindable view model with no state, commands or behavior.
 */
using Prism.Mvvm;

namespace TordaVia.ViewModels.Ekit
{
    public class EkitPageViewModel : BindableBase
    {
        public EkitPageViewModel()
        {
        }
    }
}
