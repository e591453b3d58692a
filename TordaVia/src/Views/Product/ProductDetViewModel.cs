/*
 * Bindable view model that sends image taps back to the ProductDetailWebPage it was built with.
 */
using System.ComponentModel;
using System.Windows.Input;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Prism.AppModel;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Forms;

namespace TordaVia.Views.Product
{
    public class ProductDetViewModel : INotifyPropertyChanged
    {
        private ProductDetailWebPage page;
        public ProductDetViewModel(ProductDetailWebPage p)
        {
            page = p;
        }
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Each read of this property builds a new Command; a null tap parameter becomes an empty
        /// string, so OnImageClicked always receives a string.
        /// </summary>
        public ICommand OnImageClickCommand => new Command((object c) => { page.OnImageClicked(c?.ToString() ?? ""); });
    }
}
