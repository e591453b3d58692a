using Xamarin.Forms;

namespace TordaVia.Views.Flight
{
    /// <summary>
    /// The traveler rows of the summary: TravelerHeaderTemplate (FlightSummaryPage.TravelerHeader), a tap on a row asks the view
    /// model to fill that traveler.
    /// </summary>
    public partial class FlightSummaryPage
    {
        private sealed partial class TravelerHeaderTemplate
        {
            internal object[] parentValues;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Autowired inside InitializeComponent, before its fields are set: the list is found by its name.
            var list = this.FindByName<StackLayout>("TravelerList");
            if (list == null || BindableLayout.GetItemTemplate(list) != null)
                return;
            BindableLayout.SetItemTemplate(list, new DataTemplate(() =>
            {
                var row = (View)new TravelerHeaderTemplate { parentValues = new object[] { this } }.LoadDataTemplate();
                var tap = new TapGestureRecognizer();
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.OnTravelerSelected", source: this));
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                row.GestureRecognizers.Add(tap);
                return row;
            }));
        }
    }
}
