/*
 * Declares one call that shows a ContentView as a sheet and reports back through SheetCallback.
 */
using Xamarin.Forms;

namespace TordaVia.Services
{
    public interface IActionSheet
    {
        void display(ContentView page,SheetCallback callback);
    }
}
