using Xamarin.Forms;

namespace TordaVia.Models
{
    /// <summary>
    /// One row of a PPOB transaction detail; a focused row is shown in bold.
    /// </summary>
    public class PPOBKeyValue
    {
        public string Key { get; set; }
        public string Value { get; set; }
        public bool Focused { get; set; }
        public bool Divider { get; set; }
        public FontAttributes FontAttr => Focused ? FontAttributes.Bold : FontAttributes.None;
    }
}
