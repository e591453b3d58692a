/*
 * Subclasses the Xamarin.Forms Entry with an empty constructor, so it behaves as a plain Entry.
 */
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Internals;

namespace TordaVia.Controls
{
    public class RoundEntry : Xamarin.Forms.Entry
    {
        public RoundEntry() : base()
        {

        }
    }
}
