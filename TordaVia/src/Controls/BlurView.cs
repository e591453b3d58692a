/*
 * Grid subclass whose empty constructor adds nothing beyond Grid's own behavior.
 */
using Xamarin.Forms;

namespace TordaVia.Controls
{
    public class BlurView : Grid
    {
        public BlurView()
        {
        }
    }
}
