/*
 * Builds in code the row template that shows each cart item on the checkout page. Each row is a
 * Grid with two columns and three rows: the product name on the left with the quantity on the
 * right in the top row, the price below, and a dashed divider spanning both columns in the fixed
 * 11-unit last row. All bindings resolve against the item each row displays. The price converter
 * is looked up in the page's resources first, then in the application's.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Prism.Mvvm;
using TordaVia.Models;
using Rg.Plugins.Popup.Pages;
using Prism.Services;
using TordaVia.Converters;
using TordaVia.Helpers;
using static TordaVia.Helpers.Settings;
using TordaVia.ViewModels.Product;
using DeepCopy;
using Prism.Navigation;
using Xamarin.Essentials;
using System.Text.Json;
using Prism;
using FFImageLoading.Transformations;
using Naxam.TopTabbedPage.Forms;
using FFImageLoading.Forms;
using CarouselView.FormsPlugin.Abstractions;
using Acr.UserDialogs;
using AiForms.Layouts;
using TordaVia.Controls;

namespace TordaVia.Views.Product
{
    public partial class ProductCheckoutPage : ContentPage
    {
        private DataTemplate CreateCartItemTemplate()
        {
            // Because the template is given a factory lambda, the lambda runs once for each row
            // the list creates, so every row gets its own controls and bindings.
            return new DataTemplate(() =>
            {
                Grid cell = new Grid()
                {
                    Padding = new Thickness(10,10,10,0),
                    RowSpacing = 0,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    ColumnDefinitions =
            {
                new ColumnDefinition() { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") },
                new ColumnDefinition() { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") },
            },
                    RowDefinitions =
            {
                new RowDefinition() { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") },
                new RowDefinition() { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") },
                new RowDefinition() { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("11") },
            }

                };
                // This places the cell itself in column 0, which only has an effect if the cell
                // sits inside a parent Grid.
                Grid.SetColumn(cell, 0);

                Label nameLabel = new Label { FontAttributes = (FontAttributes)new FontAttributesConverter().ConvertFromInvariantString("Bold"), LineBreakMode = LineBreakMode.TailTruncation, FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), TextColor = new Color(0.2f, 0.2f, 0.2f, 1), HorizontalOptions = LayoutOptions.StartAndExpand };
                nameLabel.SetBinding(Label.TextProperty, "ProductDetail.Name");
                Grid.SetRow(nameLabel, 0);
                cell.Children.Add(nameLabel);

                Label quantityLabel = new Label { TextColor = new Color(0.46666666865348816, 0.46666666865348816, 0.46666666865348816, 1), FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), HorizontalOptions = LayoutOptions.End };
                // The quantity label has no row set, so it stays in row 0 beside the name; a
                // Quantity of 3 displays as "x3".
                quantityLabel.SetBinding(Label.TextProperty, new Binding("Quantity", stringFormat: "x{0}"));
                Grid.SetColumn(quantityLabel, 1);
                cell.Children.Add(quantityLabel);

                Label priceLabel = new Label { LineBreakMode = LineBreakMode.TailTruncation, FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), TextColor = Color.Maroon };
                Grid.SetRow(priceLabel, 1);
                object priceConverter;
                // The application resources are searched only when the page lacks the key. If
                // neither has it, the binding gets a null converter and formats the raw item.
                if (!Resources.TryGetValue("CartStepperPrice", out priceConverter) && Application.Current != null)
                    Application.Current.Resources.TryGetValue("CartStepperPrice", out priceConverter);
                // The path "." binds the whole item, so the converter receives the item object
                // rather than a single property, and its result fills the "IDR {0}" format.
                priceLabel.SetBinding(Label.TextProperty, new Binding(".", converter: priceConverter as IValueConverter, stringFormat: "IDR {0}"));
                cell.Children.Add(priceLabel);

                // The image's 10-unit top margin sits inside the last row, which is fixed at 11
                // units.
                Image dashedLine = new Image { Source = "dashed_line_1.png", Margin = new Thickness(0, 10, 0, 0) };
                Grid.SetRow(dashedLine, 2);
                Grid.SetColumn(dashedLine, 0);
                Grid.SetColumnSpan(dashedLine, 2);
                cell.Children.Add(dashedLine);

                return cell;
            });
        }
    }
}
