using TordaVia.Models.APIModels.Flight;
using TordaVia.ViewModels.Flight;
using Xamarin.Forms;

namespace TordaVia.Views.Flight
{
    /// <summary>
    /// The rows of the detail: FlightItemTemplate for the itineraries, anc (FlightDetailReportPage.3) for the
    /// passengers, BaggageItemTemplate for a leg's extra baggage; and the page opened on a paid transaction.
    /// </summary>
    public partial class FlightDetailReportPage
    {
        /// <summary>
        /// The detail of the transaction a payment was made for (ReportPayment.Name holds its id).
        /// </summary>
        public FlightDetailReportPage(ReportPayment payment) : this()
        {
            (BindingContext as FlightDetailReportPageViewModel)?.GetReportDetail(payment.Name);
        }

        private sealed partial class anc
        {
            internal object[] parentValues;
        }

        private sealed class BaggageItemTemplate
        {
            internal object LoadDataTemplate()
            {
                var label = new Label { FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)) };
                label.SetBinding(Label.TextProperty, new MultiBinding { Bindings = { new Binding("Fullname"), new Binding("Weight") }, StringFormat = "{0}: {1} Kg" });
                return label;
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (BindableLayout.GetItemTemplate(DepList) != null)
                return;
            BindableLayout.SetItemTemplate(DepList, new DataTemplate(new FlightItemTemplate().LoadDataTemplate));
            BindableLayout.SetItemTemplate(RetList, new DataTemplate(new FlightItemTemplate().LoadDataTemplate));
            BindableLayout.SetItemTemplate(PassengerList, new DataTemplate(new anc { parentValues = new object[] { this } }.LoadDataTemplate));
        }
    }
}
