/*
 * Draws GradientBoxView as a vertical linear gradient from TopColor at the top to BottomColor at
 * the bottom. The gradient is painted across the whole canvas before any child content is drawn.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using TordaVia.Controls;
using TordaVia.Droid.Renderer;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(GradientBoxView), typeof(GradientBoxViewRenderer))]
namespace TordaVia.Droid.Renderer
{
    public class GradientBoxViewRenderer : VisualElementRenderer<GradientBoxView>
    {
        public GradientBoxViewRenderer(Context context)
            : base(context)
        { 
        }

        protected override void DispatchDraw(Canvas canvas)
        {
            // x stays at 0 and y runs from 0 to Height, giving a top-to-bottom gradient. With
            // Mirror tiling, any area beyond that range repeats the gradient reflected.
            var gradient = new LinearGradient(0, 0, 0, Height, this.Element.TopColor.ToAndroid(),
                                              this.Element.BottomColor.ToAndroid(),
                                              Shader.TileMode.Mirror);
            var paint = new Paint { Dither = true };

            paint.SetShader(gradient);


            // DrawPaint fills the entire clip area of the canvas with the gradient.
            canvas.DrawPaint(paint);

            // Children are drawn after the fill, so they appear on top of the gradient.
            base.DispatchDraw(canvas);
        }
    }
}
