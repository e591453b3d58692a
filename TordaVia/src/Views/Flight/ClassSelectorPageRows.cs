using TordaVia.Controls;
using Xamarin.Forms;

namespace TordaVia.Views.Flight
{
    /// <summary>
    /// The rows InitializeComponent names: the departure row is the DepartureRow template (ClassSelectorPage.cs), the return
    /// row CreateFlightClassTemplate; both show their classes with the fare chip. "Root" is the page, in its name
    /// scope, where DepartureRow's bindings find it.
    /// </summary>
    public partial class ClassSelectorPage
    {
        private ClassSelectorPage Root;

        private sealed partial class DepartureRow
        {
            internal object[] parentValues;
            internal ClassSelectorPage root;

            internal sealed class FareChip
            {
                internal object[] parentValues;
                internal ClassSelectorPage root;
                internal object LoadDataTemplate() => root.CreateFareTemplate();
            }
        }

        private View CreateFlightItemView()
        {
            if (Xamarin.Forms.Internals.NameScope.GetNameScope(this) == null)
            {
                var scope = new Xamarin.Forms.Internals.NameScope();
                Xamarin.Forms.Internals.NameScope.SetNameScope(this, scope);
                ((Xamarin.Forms.Internals.INameScope)scope).RegisterName("Root", this);
            }
            return (View)new DepartureRow { parentValues = new object[] { this }, root = this }.LoadDataTemplate();
        }

        private View CreateReturnFlightItemView() => CreateFlightClassTemplate();

        /// <summary>
        /// One class: its cabin and sub-class, price and seats, framed in the accent colour while picked.
        /// </summary>
        private View CreateFareTemplate()
        {
            var name = new Label { FontAttributes = FontAttributes.Bold, FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)) };
            name.SetBinding(Label.TextProperty, new MultiBinding { Bindings = { new Binding("ClassLabel"), new Binding("SubClass") }, StringFormat = "{0} ({1})" });
            var price = new Label { TextColor = Color.Red };
            price.SetBinding(Label.TextProperty, new Binding("RealPrice", converter: (IValueConverter)GetStaticResource("idr")));
            var seats = new Label { FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)), TextColor = Color.FromHex("#888888") };
            seats.SetBinding(Label.TextProperty, new Binding("SeatAvb", stringFormat: "{0} kursi"));
            var frame = new Frame { HasShadow = false, CornerRadius = 8, Padding = new Thickness(10, 6), Content = new StackLayout { Spacing = 0, Children = { name, price, seats } } };
            frame.SetBinding(Frame.BorderColorProperty, new Binding("IsSelected", converter: (IValueConverter)GetStaticResource("BoolToColor")));
            return frame;
        }
    }
}
