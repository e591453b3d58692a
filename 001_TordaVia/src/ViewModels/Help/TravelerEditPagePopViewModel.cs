using Prism.Mvvm;

namespace TordaVia.ViewModels.Help
{
    /// <summary>
    /// The saved-traveler editor; TravelerManagerPage opens it with the tapped MyTraveler under
    /// TRAVELER_ID.
    /// </summary>
    public class TravelerEditPagePopViewModel : BindableBase
    {
        public static string TRAVELER_ID = "traveler.id";
    }
}
