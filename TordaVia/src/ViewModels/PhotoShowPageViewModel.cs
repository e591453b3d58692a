/*
 * Builds a photo-show page's list from the static DummyData.TestimoniZennora entries and exposes a
 * ChangeTab command that only logs the tapped tab's title.
 */
using TordaVia.Models.Products;
using TordaVia.Services;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace TordaVia.ViewModels
{
    public class PhotoShowPageViewModel : ViewModelBase
    {
        public PhotoShowPageViewModel(INavigationService navigationService)
            : base(navigationService)
        {
            // Entries with a null or empty LargePhoto are dropped. The list is built once in the
            // constructor and never refreshed.
            PhotoCollection = DummyData.TestimoniZennora.Where(x => !string.IsNullOrEmpty(x.LargePhoto)).ToList();
            Title = "Photo Show ";
        }

        private List<ProductTestimoni> _photoCollection;

        public List<TordaVia.Models.Products.ProductTestimoni> PhotoCollection { get => _photoCollection; set => SetProperty(ref _photoCollection, value); }

        /// <summary>
        /// The getter creates a new Command on every read, so each binding that reads it gets its
        /// own instance.
        /// </summary>
        public ICommand ChangeTab => new Command<TordaVia.Models.Dashboard.TabSelectable>((TordaVia.Models.Dashboard.TabSelectable c) =>
        {
            System.Console.WriteLine("HEllo " + c.Title);
        });
    }
}
