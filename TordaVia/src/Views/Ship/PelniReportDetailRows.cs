namespace TordaVia.Views.Ship
{
    public partial class PelniReportDetail
    {
        /// <summary>
        /// The loader of the ticket's passenger rows (PelniReportDetail.Layout): each row is made from PassengerTemplate
        /// (PelniReportDetail.PassengersTicket).
        /// </summary>
        private sealed class PassengerItemTemplate
        {
            internal object[] parentValues;
            internal PelniReportDetail root;

            internal object LoadDataTemplate() => root.PassengerTemplate.CreateContent();
        }
    }
}
