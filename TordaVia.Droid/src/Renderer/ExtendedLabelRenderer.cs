/*
 * Renders ExtendedLabel on Android. The stock label renderer builds the TextView, and then the
 * extended properties are applied to it: a font loaded by name, a text size, and underline and
 * strike-through paint flags. Fonts are looked up first in the app assets, then by file path, and
 * the default typeface is used if both fail.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Widget;
using TordaVia.Controls;
using TordaVia.Droid.Renderer;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(ExtendedLabel), typeof(ExtendedLabelRenderer))]
namespace TordaVia.Droid.Renderer
{
    public class ExtendedLabelRenderer : Xamarin.Forms.Platform.Android.LabelRenderer
    {
        private readonly Context context;

        public ExtendedLabelRenderer(Context context) : base(context)
        {
            this.context = context;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);

            // The export attribute ties this renderer to ExtendedLabel, so this cast matches the
            // registered type.
            var view = (ExtendedLabel)Element;
            // The properties are read only here; nothing in this class reacts to later property
            // changes.
            UpdateUi(view, Control);
        }

        void UpdateUi(ExtendedLabel view, TextView control)
        {

            if (!string.IsNullOrEmpty(view.FontName))
            {
                var fontName = view.FontName;
                // ".ttf" is appended unless the last dot sits four characters from the end. For
                // example, "Roboto" has no dot, so -1 differs from 2 and it becomes "Roboto.ttf",
                // while "Roboto.otf" has its dot at 6 = 10 - 4 and is kept as is.
                if (fontName.LastIndexOf(".", StringComparison.Ordinal) != fontName.Length - 4)
                {
                    fontName = string.Format("{0}.ttf", fontName);
                }

                control.Typeface = TrySetFont(fontName);
            }

            // Zero or a negative value leaves the native text size unchanged.
            if (view.FontSize > 0)
            {
                control.TextSize = (float)view.FontSize;

            }

            if (view.IsUnderline)
            {
                // OR-ing the flag keeps any paint flags already set; the same applies to
                // strike-through below.
                control.PaintFlags = control.PaintFlags | Android.Graphics.PaintFlags.UnderlineText;
            }

            if (view.IsStrikeThrough)
            {
                control.PaintFlags = control.PaintFlags | Android.Graphics.PaintFlags.StrikeThruText;
            }



        }

        Typeface TrySetFont(string fontName)
        {
            try
            {
                // Looks for the font under the fonts folder of the app's assets.
                return Typeface.CreateFromAsset(context.Assets, "fonts/" + fontName);
            }
            catch (Exception e)
            {
                System.Console.WriteLine("not found in assets. Exception: {0}", e);
                try
                {
                    // The second attempt treats "fonts/" plus the name as a file path.
                    return Typeface.CreateFromFile("fonts/" + fontName);
                }
                catch (Exception e2)
                {
                    System.Console.WriteLine("not found by file. Exception: {0}", e2);
                    // When both lookups fail, the label falls back to the default typeface.
                    return Typeface.Default;
                }
            }
        }
    }


}
