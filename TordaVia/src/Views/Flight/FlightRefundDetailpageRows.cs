using Xamarin.Forms;

namespace TordaVia.Views.Flight
{
    /// <summary>
    /// The rows of a refund or rebook detail: DepartureLegRow (FlightRefundDetailpage.DepartureRow) for the departure legs, ReturnLegRow
    /// (FlightRefundDetailpage.ReturnRow) for the return legs, CreatePassengerTemplate (FlightRefundDetailpage.PassengerRow) for the
    /// passengers.
    /// </summary>
    public partial class FlightRefundDetailpage
    {
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (BindableLayout.GetItemTemplate(DepList) != null)
                return;
            BindableLayout.SetItemTemplate(DepList, new DataTemplate(new DepartureLegRow().LoadDataTemplate));
            BindableLayout.SetItemTemplate(RetList, new DataTemplate(new ReturnLegRow().LoadDataTemplate));
            BindableLayout.SetItemTemplate(PassengerList, CreatePassengerTemplate());
        }
    }
}
