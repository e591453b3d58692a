/*
 * Builds in code the view for one passenger row of the flight detail report. The row has a header
 * with title and name labels plus departure and return icons, a ticket section and a separator
 * line. Each label and icon binds by path to the row's binding context, so one tree serves any
 * passenger item. The ticket labels get their visibility converter from FindConverter, which
 * searches parentValues before application resources. The ticket section binds to the first
 * FlightDetailReportPage among those same values.
 */
using System.Collections.Generic;

using Xamarin.Forms;

namespace TordaVia.Views.Flight
{
    public partial class FlightDetailReportPage : ContentPage
    {
        private sealed partial class PassengerRow
        {
            /// <summary>
            /// Returns a new StackLayout on each call, so every row owns its own controls. It calls
            /// FindConverter twice, so a missing EmptyBool resource makes this call throw.
            /// </summary>
            internal object LoadDataTemplate()
            {
                StackLayout container = new StackLayout
                {
                    Padding = new Thickness(0, 5, 0, 5),
                    Spacing = 5d
                };

                StackLayout headerLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal
                };

                Label titleLabel = new Label
                {
                    FontAttributes = FontAttributes.Italic,
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
                };
                titleLabel.SetBinding(Label.TextProperty, new Binding("TitleInd"));
                headerLayout.Children.Add(titleLabel);

                Label nameLabel = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                    TextColor = Color.FromHex("#333333")
                };
                nameLabel.SetBinding(Label.TextProperty, new Binding("FullName"));
                headerLayout.Children.Add(nameLabel);

                // EndAndExpand pushes the icon pair to the right edge of the header, after the
                // title and name labels.
                StackLayout modeLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    Orientation = StackOrientation.Horizontal
                };

                Image departureImage = new Image
                {
                    HeightRequest = 15d,
                    Source = ImageSource.FromFile("ic_berangkat.png"),
                    WidthRequest = 15d
                };
                // Opacity comes from the item's Pivot rather than being fixed, so each passenger's
                // icon can be dimmed separately.
                departureImage.SetBinding(VisualElement.OpacityProperty, new Binding("Pivot.DepartureModeOpacity"));
                modeLayout.Children.Add(departureImage);

                // RotationY of 180 mirrors the return icon horizontally.
                Image returnImage = new Image
                {
                    HeightRequest = 15d,
                    RotationY = 180d,
                    Source = ImageSource.FromFile("ic_balik.png"),
                    WidthRequest = 15d
                };
                // The return icon is hidden for one-way bookings. Its opacity binding only matters
                // when Pivot.IsReturn is true.
                returnImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("Pivot.IsReturn"));
                returnImage.SetBinding(VisualElement.OpacityProperty, new Binding("Pivot.ReturnModeOpacity"));
                modeLayout.Children.Add(returnImage);

                headerLayout.Children.Add(modeLayout);
                container.Children.Add(headerLayout);

                StackLayout ticketLayout = new StackLayout();
                // The source here is the first FlightDetailReportPage in parentValues, not the row
                // item. The whole ticket section therefore shows or hides with that page's
                // CurrentTransaction.IsIssued, and it does so for every row alike.
                ticketLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.CurrentTransaction.IsIssued", source: System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.OfType<FlightDetailReportPage>(parentValues))));

                Label departureTicketLabel = new Label
                {
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
                };
                Grid.SetRow(departureTicketLabel, 1);
                // Visibility reads the plural DepartureTickets through the EmptyBool converter,
                // while the text reads the singular DepartureTicket inserted after the fixed
                // prefix.
                departureTicketLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("Pivot.DepartureTickets", converter: FindConverter("EmptyBool")));
                departureTicketLabel.SetBinding(Label.TextProperty, new Binding("Pivot.DepartureTicket", stringFormat: "Tiket Brngkt: {0}"));
                ticketLayout.Children.Add(departureTicketLabel);

                Label returnTicketLabel = new Label
                {
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
                };
                // Same pairing as the departure label: the plural ReturnTickets goes through
                // EmptyBool for visibility, and the singular ReturnTicket supplies the text.
                returnTicketLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("Pivot.ReturnTickets", converter: FindConverter("EmptyBool")));
                returnTicketLabel.SetBinding(Label.TextProperty, new Binding("Pivot.ReturnTicket", stringFormat: "Tiket Pulang: {0}"));
                ticketLayout.Children.Add(returnTicketLabel);

                container.Children.Add(ticketLayout);

                // A one-unit-high light grey BoxView closes the row, and its top margin keeps it
                // clear of the ticket labels.
                BoxView separator = new BoxView
                {
                    Margin = new Thickness(0, 5, 0, 0),
                    HeightRequest = 1d,
                    Color = Color.FromHex("#EEEEEE")
                };
                container.Children.Add(separator);

                return container;
            }

            /// <summary>
            /// Checks each VisualElement's Resources in the order parentValues yields them, so the
            /// first match wins and earlier entries shadow later ones. Entries that are not
            /// VisualElements are skipped. Application resources are tried next, and
            /// KeyNotFoundException is thrown only if both miss. The value is cast directly, so a
            /// resource of another type under this key throws InvalidCastException.
            /// </summary>
            private IValueConverter FindConverter(string key)
            {
                // A null parentValues goes straight to the application-level lookup.
                if (parentValues != null)
                {
                    foreach (object parent in parentValues)
                    {
                        if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out object value))
                        {
                            return (IValueConverter)value;
                        }
                    }
                }

                if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out object appValue))
                {
                    return (IValueConverter)appValue;
                }

                throw new KeyNotFoundException("StaticResource not found for key " + key);
            }
        }
    }
}
