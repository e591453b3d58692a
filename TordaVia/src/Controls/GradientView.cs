/*
 * Subclasses StackLayout with an empty constructor, so it lays out its children exactly as
 * StackLayout does.
 */
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Internals;


namespace TordaVia.Controls
{
    public class GradientView : StackLayout
    {
        public GradientView() : base()
        {

        }
    }
}
