/*
 * Declares map actions that take latitude and longitude as strings, plus a keyword search and an
 * installed check.
 */
namespace TordaVia.Services
{
    public interface IMapsTool
    {
        void NavigateTo(string lat, string lon);
        void ViewMap(string lat, string lon);
        void SearchMap(string keyword, bool navigation = false, string label = null);
        void StreetView(string lat, string lon);
        bool IsMapsInstalled();
    }
}
