using System;
using TordaVia.Models.APIModels.Flight;
using TordaVia.ViewModels.Flight;
using TordaVia.Views.Help;
using Xamarin.Forms;

namespace TordaVia.Views.Flight
{
    /// <summary>
    /// The rows of the detail: FlightItemTemplate for the itineraries, PassengerRow (FlightDetailReportPage.PassengerRow) for the
    /// passengers, BaggageItemTemplate for a leg's extra baggage; the page opened on a paid transaction, and the way to
    /// the payment methods.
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

        /// <summary>
        /// The ways to pay the transaction (PaymentMethodSelector), with the detail drawn as its summary.
        /// </summary>
        private async void PaymentMethod_Clicked(object sender, EventArgs e)
        {
            var tx = ((FlightDetailReportPageViewModel)BindingContext).CurrentTransaction;
            var selector = new PaymentMethodSelector(DetailBody, tx.Id.ToString(), tx.TotalFare, 0, false, tx.Passengers);
            selector.SetExpired(tx.Expired);
            await Navigation.PushAsync(selector);
        }

        private sealed partial class PassengerRow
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
            // Autowired inside InitializeComponent, before its fields are set: the lists are found by their names.
            var dep = this.FindByName<StackLayout>("DepList");
            if (dep == null || BindableLayout.GetItemTemplate(dep) != null)
                return;
            BindableLayout.SetItemTemplate(dep, new DataTemplate(new FlightItemTemplate().LoadDataTemplate));
            BindableLayout.SetItemTemplate(this.FindByName<StackLayout>("RetList"), new DataTemplate(new FlightItemTemplate().LoadDataTemplate));
            BindableLayout.SetItemTemplate(this.FindByName<StackLayout>("PassengerList"), new DataTemplate(new PassengerRow { parentValues = new object[] { this } }.LoadDataTemplate));
        }
    }
}
