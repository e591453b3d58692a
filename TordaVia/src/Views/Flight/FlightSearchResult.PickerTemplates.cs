/*
 * Builds the item templates for two pickers in code rather than XAML. Each template is a factory
 * that runs once per displayed item and binds to that item's Name and IsSelected properties. The
 * class picker's selected-item rows show the name with a tick beside it. The location picker's
 * items are rounded chips whose border and text colours follow selection. Both methods only assign
 * templates, so they must run after the named pickers exist, which is normally after
 * InitializeComponent, and before items render.
 */
using FFImageLoading;
using Prism.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TordaVia.Models;
using TordaVia.ViewModels;
using TordaVia.Resources;
using AppImages = TordaVia.Resources.Images;
using TordaVia.Utilitities;
using TordaVia.Views.Flight;

namespace TordaVia.Views.Flight
{
    /// <summary>
    /// Represents the Flight Search Result.
    /// </summary>
    public partial class FlightSearchResult : ContentPage
    {
        /// <summary>
        /// Load Data Template for ClassPicker.
        /// </summary>
        private void LoadDataTemplate()
        {
            // The lambda runs again for every row, so each item gets its own grid, label and tick
            // rather than sharing views.
            this.ClassPicker.ItemSelectedTemplate = new DataTemplate(() =>
            {
                var grid = new Grid { Margin = new Thickness(20, 0, 10, 0) };
                // The "*" column takes all width left over after the fixed 20-unit tick column, so
                // long names never push the tick out of the row.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("20") });
                grid.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") });

                var viewCell = new ViewCell();

                var label = new Label
                {
                    TextColor = new Color(0.2666666805744171, 0.2666666805744171, 0.2666666805744171, 1.0),
                    VerticalOptions = LayoutOptions.Center
                };
                label.SetBinding(Label.TextProperty, new Binding("Name"));
                grid.Children.Add(label, 0, 0);

                var tick = new Controls.TintedImage
                {
                    Source = "icon_check_fill.png",
                    TintColor = (Color)Application.Current.Resources["Accent"]
                };

                // The tick is always created but only shown while the bound item's IsSelected is
                // true.
                tick.SetBinding(Controls.TintedImage.IsVisibleProperty, new Binding("IsSelected"));
                grid.Children.Add(tick, 1, 0);

                viewCell.View = grid;

                return viewCell;
            });
        }

        /// <summary>
        /// Load Data Template for Locations Picker.
        /// </summary>
        private void LoadLocationDataTemplate()
        {
            this.FromPicker.ItemTemplate = new DataTemplate(() =>
            {
                var frame = new Frame
                {
                    HasShadow = false,
                    Padding = new Thickness(10, 6, 10, 6),
                    CornerRadius = 15f,
                    VerticalOptions = LayoutOptions.Start
                };

                // The border and the label text share the "selectionColor" converter over
                // IsSelected, so both switch colour together; that key must exist in the
                // application resources.
                frame.SetBinding(Frame.BorderColorProperty, new Binding("IsSelected", converter: (IValueConverter)Application.Current.Resources["selectionColor"]));

                var label = new Label();
                label.SetBinding(Label.TextProperty, new Binding("Name"));
                label.SetBinding(Label.TextColorProperty, new Binding("IsSelected", converter: (IValueConverter)Application.Current.Resources["selectionColor"]));
                // The size is resolved against this label, so it matches the platform's small
                // named size for labels.
                label.FontSize = Device.GetNamedSize(NamedSize.Small, label);

                frame.Content = label;

                return frame;
            });
        }
    }
}
