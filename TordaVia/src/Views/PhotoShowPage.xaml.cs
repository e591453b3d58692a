using System;
using System.Collections.Generic;
using TordaVia.Models.Products;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views
{
    /// <summary>
    /// Shows a list of photos (LargePhoto, with Title as caption) one at a time, from the start index, with the
    /// page title given; the buttons step to the previous and next photo.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhotoShowPage : ContentPage
    {
        readonly List<ProductTestimoni> _photos;
        int _index;

        public PhotoShowPage(List<ProductTestimoni> photos, int startIndex, string title)
        {
            InitializeComponent();
            _photos = photos;
            Title = title;
            Show(Math.Max(0, Math.Min(startIndex, photos.Count - 1)));
        }

        void Show(int index)
        {
            _index = index;
            Photo.Source = _photos[index].LargePhoto;
            Caption.Text = _photos[index].Title;
            Counter.Text = (index + 1) + " / " + _photos.Count;
            PrevBtn.IsEnabled = index > 0;
            NextBtn.IsEnabled = index < _photos.Count - 1;
        }

        void Prev_Clicked(object sender, EventArgs e) => Show(_index - 1);

        void Next_Clicked(object sender, EventArgs e) => Show(_index + 1);
    }
}
