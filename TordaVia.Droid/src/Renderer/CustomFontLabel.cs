/*
 * A Label renderer that keeps its construction context and, once the native control exists, loads
 * the app font resource through ResourcesCompat.
 */
using Android.Content;
using Android.Graphics;
using AndroidX.Core.Content.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace TordaVia.Droid.Renderer
{
    /// <summary>
    /// Implementation of Label
    /// </summary>
    public class CustomFontLabel : LabelRenderer
    {
        /// <summary>
        /// Kept so OnElementChanged can look up the font resource.
        /// </summary>
        private Context ctx;

        public CustomFontLabel(Context context) : base(context)
        {
            ctx = context;

        }
        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);

            // Control may be null here, and the font lookup runs only when it is not.
            if (Control != null)
            {

                var label = Control;

                Typeface tf = ResourcesCompat.GetFont(ctx, Resource.Font.app_font);


            }

        }

    }
}
