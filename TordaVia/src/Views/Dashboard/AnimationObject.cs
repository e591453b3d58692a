using System.Threading.Tasks;
using Xamarin.Forms;

namespace TordaVia.Views.Dashboard
{
    /// <summary>
    /// The home tab's balance refresh spin: one degree every 5 ms while TabHomePage.IsRotateAnimationRunning,
    /// then a last turn back to 0.
    /// </summary>
    public class AnimationObject
    {
        public View rot_image;
        public int rot;

        public async void Action()
        {
            while (TabHomePage.IsRotateAnimationRunning)
            {
                rot_image.Rotation = rot;
                rot = (rot + 1) % 360;
                await Task.Delay(5);
            }
            await rot_image.RotateTo(360, 800);
            await rot_image.RotateTo(0, 0);
        }
    }
}
