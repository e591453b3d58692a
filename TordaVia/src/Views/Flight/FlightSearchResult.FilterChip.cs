/*
 * Builds a chip template: each item becomes a rounded, unshadowed frame with a label bound to
 * Name, and both border and text colour follow IsSelected through the "selectionColor" converter
 * found by FindStaticResource.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.Flight
{
    public partial class FlightSearchResult : ContentPage
    {
        private DataTemplate CreateSelectableItemTemplate()
        {
            // Called per item, so each chip gets its own frame and label.
            return new DataTemplate(() =>
            {
                var frame = new Frame
                {
                    HasShadow = false
                };
                // Null if the key is missing or not a converter, leaving the binding without one.
                var borderConverter = FindStaticResource("selectionColor") as IValueConverter;
                frame.SetBinding(Frame.BorderColorProperty, new Binding("IsSelected", converter: borderConverter));
                frame.Padding = new Thickness(10, 6, 10, 6);
                frame.CornerRadius = 15f;
                frame.VerticalOptions = LayoutOptions.Start;

                var label = new Label();
                label.SetBinding(Label.TextProperty, "Name");
                var textConverter = FindStaticResource("selectionColor") as IValueConverter;
                label.SetBinding(Label.TextColorProperty, new Binding("IsSelected", converter: textConverter));
                label.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));

                frame.Content = label;
                return frame;
            });
        }

        private object FindStaticResource(string key)
        {
            // Page resources win over application ones with the same key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            // Null when neither dictionary holds the key.
            return null;
        }
    }
}
