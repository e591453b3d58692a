/*
 * Builds the hotel detail page's code-side setup: after the XAML loads, the constructor reads the
 * HotelViewModel from BindingContext to choose whether the price bar or the timer view is shown,
 * then installs item templates for the photo carousel and the amenities list. Amenity icons get
 * their converter by resource key, looked up first in the page resources and then in the
 * application resources.
 */
using System;
using TordaVia.ViewModels.Hotel;
using TordaVia.ViewModels.Search;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.Hotel
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HotelDetailPage : ContentPage
    {
        public HotelDetailPage()
        {
            InitializeComponent();

            // Both views start hidden so that exactly one is made visible below.
            timerv.IsVisible = false;
            PriceBar.IsVisible = false;
            // The XAML must have set a HotelViewModel as BindingContext, because the cast result
            // is dereferenced at once.
            var viewmodel = this.BindingContext as HotelViewModel;
            if (viewmodel.IsPrice)
            {
                PriceBar.IsVisible = true;
            }
            else
            {
                timerv.IsVisible = true;
            }
            // Templates are assigned after InitializeComponent, because galleryCarousel and
            // amenities only exist once the XAML has loaded.
            setDataTemplate();
        }

       
        private void setDataTemplate()
        {

            galleryCarousel.ItemTemplate = new DataTemplate(() =>
            {

                var image = new FFImageLoading.Forms.CachedImage()
                {
                    Aspect = Aspect.AspectFill,
                    DownsampleToViewSize = true
                };
                // Each carousel item must expose Small for the image source and Lazy for the
                // loading placeholder.
                image.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, new Binding("Small"));
                image.SetBinding(FFImageLoading.Forms.CachedImage.LoadingPlaceholderProperty, new Binding("Lazy"));
                var gallleryCarouselTapGestureRecognizer = new TapGestureRecognizer();
                // Items get the photo as their BindingContext, so the command is read from Root's
                // BindingContext, the page-level view model.
                gallleryCarouselTapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.BannerClicked", source: Root));
                var StackLayout = new StackLayout
                {
                    BackgroundColor = Color.Transparent

                };

                // The transparent layout is added to the Grid after the image, so it sits on top
                // in the same cell and receives the taps.
                StackLayout.GestureRecognizers.Add(gallleryCarouselTapGestureRecognizer);

                var Grid = new Grid();
                Grid.Children.Add(image);
                Grid.Children.Add(StackLayout);

                return Grid;
            });

            amenities.ItemTemplate = new DataTemplate(() => {

                var amenitiesLayout = new Grid { ColumnSpacing = 2 };
                // The layout has one star row, a fixed 20-unit icon column and a star text column
                // for the amenity name.
                amenitiesLayout.RowDefinitions.Add(
                    new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") }
                );
                amenitiesLayout.ColumnDefinitions.Add(
                    new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("20") }
                );
                amenitiesLayout.ColumnDefinitions.Add(
                    new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") }
                );


                var itemImage = new TordaVia.Controls.TintedImage()
                {
                    TintColor = Color.FromRgb(187, 187, 187)
                };
                // The converter is fetched each time the template builds an item; a null result
                // leaves the binding without a converter.
                itemImage.SetBinding(Image.SourceProperty, new Binding(".", converter: StaticResource("AmenitiesToImage")));


                var item = new Label()
                {
                    FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                    HorizontalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    TextColor = Color.FromRgb(34, 34, 34),
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                };
                item.SetBinding(Label.TextProperty, new Binding("."));
                amenitiesLayout.Children.Add(itemImage, 0  , 0 );
                amenitiesLayout.Children.Add(item       , 1, 0);
                return amenitiesLayout;
            });
        }

        /// <summary>
        /// Page resources take precedence over application resources; if the key is missing or the
        /// value is not an IValueConverter, the method returns null.
        /// </summary>
        private IValueConverter StaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value as IValueConverter;
            }
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value as IValueConverter;
            }
            return null;
        }
    }
}
