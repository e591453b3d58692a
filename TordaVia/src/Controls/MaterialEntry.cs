using Xamarin.Forms;

namespace TordaVia.Controls
{
    /// <summary>
    /// Adds no members; the material look comes from the platform renderer for this type.
    /// </summary>
    public class MaterialEntry : Entry
    {
    }
}
