using Xamarin.Forms;

namespace TordaVia.Effects
{
    /// <summary>
    /// Puts a show/hide icon on a password Entry; the platform part is the effect exported as
    /// "ShowHidePass.ShowHidePassEffect".
    /// </summary>
    public class ShowHidePassEffect : RoutingEffect
    {
        public ShowHidePassEffect() : base("ShowHidePass.ShowHidePassEffect")
        {
        }
    }
}
