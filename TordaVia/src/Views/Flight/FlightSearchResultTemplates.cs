using TordaVia.Controls;
using Xamarin.Forms;

namespace TordaVia.Views.Flight
{
    /// <summary>
    /// The row templates InitializeComponent names, each made by the template code of the page's other pieces: the
    /// quick date chip (CreateDateTemplate), the ticket row (TicketRow), the filter chips (CreateSelectableItemTemplate)
    /// and the sort option row.
    /// </summary>
    public partial class FlightSearchResult
    {
        private sealed partial class TicketRow
        {
            internal object[] parentValues;
        }

        private sealed class QuickDateTemplate
        {
            internal FlightSearchResult root;
            internal object LoadDataTemplate() => root.CreateDateTemplate().CreateContent();
        }

        private sealed class TicketTemplate
        {
            internal FlightSearchResult root;
            internal object LoadDataTemplate() => new TicketRow { parentValues = new object[] { root } }.LoadDataTemplate();
        }

        private sealed class AirlineFilterTemplate
        {
            internal FlightSearchResult root;
            internal object LoadDataTemplate() => root.CreateSelectableItemTemplate().CreateContent();
        }

        private sealed class TransitFilterTemplate
        {
            internal FlightSearchResult root;
            internal object LoadDataTemplate() => root.CreateSelectableItemTemplate().CreateContent();
        }

        /// <summary>
        /// A sort option: its name and a tick while it is chosen.
        /// </summary>
        private sealed class SortByTemplate
        {
            internal FlightSearchResult root;

            internal object LoadDataTemplate()
            {
                var grid = new Grid { Margin = new Thickness(20, 0, 10, 0) };
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });
                var label = new Label { TextColor = Color.FromHex("#444444"), VerticalOptions = LayoutOptions.Center };
                label.SetBinding(Label.TextProperty, "Name");
                grid.Children.Add(label, 0, 0);
                var tick = new TintedImage { Source = "icon_check_fill.png", TintColor = (Color)Application.Current.Resources["Accent"] };
                tick.SetBinding(VisualElement.IsVisibleProperty, "IsSelected");
                grid.Children.Add(tick, 1, 0);
                return new ViewCell { View = grid };
            }
        }
    }
}
