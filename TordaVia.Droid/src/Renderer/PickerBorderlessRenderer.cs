/*
 * Clears the native picker field's background and padding each time an element is attached, so its
 * text sits flush without the default underline.
 */
using Android.Graphics.Drawables;
using Android.Widget;
using TordaVia.Controls;
using TordaVia.Droid.Renderer;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace TordaVia.Droid.Renderer
{
    public class PickerBorderlessRenderer : PickerRenderer
    {
        public PickerBorderlessRenderer(Android.Content.Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            base.OnElementChanged(e);
            if (Control != null)
            {
                Control.Background = null;
                Control.SetPadding(0, 0, 0, 0);
            }

        }
    }
}
