using Xamarin.Forms;

namespace TordaVia.Controls
{
    /// <summary>
    /// Adds no members; the borderless look comes from the platform renderer for this type.
    /// </summary>
    public class PickerBorderless : Picker
    {
    }
}
