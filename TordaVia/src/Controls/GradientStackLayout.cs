/*
 * Declares a StackLayout subclass with only a parameterless constructor, adding no behavior of its
 * own.
 */
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Internals;

namespace TordaVia.Controls
{
    public class GradientStackLayout : StackLayout
    {
        public GradientStackLayout() : base()
        {
           
        }
    }
}
