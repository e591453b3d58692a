using Xamarin.Forms;

namespace TordaVia.Controls
{
    /// <summary>
    /// Adds no members, so on its own it behaves as a ListView.
    /// </summary>
    public class ListViewNoAnimation : ListView
    {
    }
}
