/*
 * TabbedPage subclass whose empty constructor adds nothing beyond TabbedPage's own behavior.
 */
using Xamarin.Forms;


namespace TordaVia.Controls
{
    public class BottomNavTabPage : TabbedPage
    {

        public BottomNavTabPage()
        {
        }

    }
}
