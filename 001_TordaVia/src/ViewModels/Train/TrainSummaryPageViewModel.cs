namespace TordaVia.ViewModels.Train
{
    /// <summary>
    /// The train booking summary; the passenger counts of the search form travel under TICKET_PASSENGER_PARAM.
    /// </summary>
    public class TrainSummaryPageViewModel
    {
        public static string TICKET_PASSENGER_PARAM = "train.ticket.passenger";
    }
}
