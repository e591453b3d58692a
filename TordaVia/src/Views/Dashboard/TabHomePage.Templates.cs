/*
 * Builds, in code, the item views for the home page's sponsor, banner and news lists. Each nested
 * template class returns a newly built view from LoadDataTemplate. Those views bind to properties
 * of each list item, and taps pass the item to commands found on a page-level binding context.
 * Sponsor items reuse LoadSponsorItemTemplate, and news items reuse the static
 * LoadContentCardTemplate. For sponsors, root must be set before LoadDataTemplate runs.
 */
using TordaVia.ViewModels.Dashboard;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.Dashboard
{
    public partial class TabHomePage : SlideOverKit.MenuContainerPage
    {
        private View LoadSponsorItemTemplate()
        {
            var tapGesture = new TapGestureRecognizer();
            // Binding to "." makes the tapped item itself the command parameter.
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            // The command path is resolved against TabHomePages, so it comes from that element's
            // binding context, not from the item.
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty,
                new Binding("BindingContext.OnSponsorClicked", source: TabHomePages));

            var grid = new Grid
            {
                HeightRequest = 260d
            };
            // Each sponsor's width comes from its own Width value, while the height stays fixed at
            // 260.
            grid.SetBinding(VisualElement.WidthRequestProperty, "Width");
            grid.GestureRecognizers.Add(tapGesture);

            // AspectFill crops the image to cover the whole grid without distortion.
            var image = new CachedImage
            {
                Aspect = Aspect.AspectFill
            };
            image.SetBinding(CachedImage.SourceProperty, "Image");
            grid.Children.Add(image);

            var videoIcon = new Image
            {
                WidthRequest = 20d,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = 20d,
                Source = new FontImageSource
                {
                    FontFamily = "Mi",
                    Glyph = "\uF40A",
                    Color = Color.White
                }
            };

            var videoLabel = new Label
            {
                Text = "Lihat Video",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                TextColor = Color.White
            };

            var badgeContent = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };
            badgeContent.Children.Add(videoIcon);
            badgeContent.Children.Add(videoLabel);

            // VerticalOptions End places the badge at the bottom of the grid. TranslationY then
            // lifts it 50 units without affecting layout, so in the 260-high grid its bottom edge
            // sits at 210.
            var videoBadge = new Frame
            {
                VerticalOptions = LayoutOptions.End,
                Opacity = 0.8,
                TranslationY = -50d,
                HorizontalOptions = LayoutOptions.Start,
                HasShadow = false,
                Padding = new Thickness(5d, 3d, 5d, 3d),
                BackgroundColor = Color.Red,
                Content = badgeContent
            };
            // The video badge appears only for items whose IsYtAvb is true.
            videoBadge.SetBinding(VisualElement.IsVisibleProperty, "IsYtAvb");
            grid.Children.Add(videoBadge);

            return grid;
        }

        class BannerItemTemplate
        {
            /// <summary>
            /// This is the binding source, so BannerClicked is read from the page's binding
            /// context.
            /// </summary>
            internal TabHomePage root;

            // A banner image; a tap passes its SpecialOffer to the page's BannerClicked.
            internal object LoadDataTemplate()
            {
                var tapGesture = new TapGestureRecognizer();
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.BannerClicked", source: root));
                var image = new CachedImage { Aspect = Aspect.AspectFill };
                image.SetBinding(CachedImage.SourceProperty, "ImageUri");
                image.GestureRecognizers.Add(tapGesture);
                return image;
            }
        }

        class SponsorshipItemTemplate
        {
            internal TabHomePage root;

            /// <summary>
            /// This calls an instance method on root, so a null root throws NullReferenceException
            /// here.
            /// </summary>
            internal object LoadDataTemplate() => root.LoadSponsorItemTemplate();
        }

        class NewsItemTemplate
        {
            internal TabHomePage root;

            /// <summary>
            /// The card needs nothing from the page because it has no tap handling.
            /// </summary>
            internal object LoadDataTemplate() => LoadContentCardTemplate();
        }

        /// <summary>
        /// Produces a rounded card that layers text over a darkened thumbnail inside a single-cell
        /// grid.
        /// </summary>
        private static View LoadContentCardTemplate()
        {
            var thumbnail = new CachedImage
            {
                Aspect = Aspect.AspectFill
            };
            thumbnail.SetBinding(CachedImage.SourceProperty, "Thumb");

            // The 60% opaque black layer dims the thumbnail so the light text stays readable.
            var overlay = new BoxView
            {
                Color = new Color(0d, 0d, 0d, 0.6)
            };

            var titleLabel = new Label
            {
                FontSize = 21d,
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.FromHex("#F2F2F2")
            };
            titleLabel.SetBinding(Label.TextProperty, "Title");

            // Descriptions longer than four lines end in an ellipsis on the fourth line.
            var descriptionLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 4,
                Opacity = 0.9,
                TextColor = Color.White
            };
            descriptionLabel.SetBinding(Label.TextProperty, "Desc");

            var textStack = new StackLayout
            {
                Margin = new Thickness(15d),
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            textStack.Children.Add(titleLabel);
            textStack.Children.Add(descriptionLabel);

            var grid = new Grid
            {
                HeightRequest = 120d,
                WidthRequest = 300d
            };
            // The order of adding sets the stacking, with later children drawn on top: thumbnail,
            // then overlay, then text.
            grid.Children.Add(thumbnail);
            grid.Children.Add(overlay);
            grid.Children.Add(textStack);

            // Clipping to bounds with zero padding makes the grid's corners follow the 12-unit
            // radius.
            return new Frame
            {
                Padding = new Thickness(0d),
                CornerRadius = 12f,
                HasShadow = false,
                IsClippedToBounds = true,
                Content = grid
            };
        }
    }
}
