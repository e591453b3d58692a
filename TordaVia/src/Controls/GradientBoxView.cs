/*
 * Adds two bindable colours to BoxView and does nothing with them itself; both default to
 * Color.Default.
 */
using Xamarin.Forms;

namespace TordaVia.Controls
{
    /// <summary>
    /// A BoxView whose platform renderer paints a vertical gradient from TopColor to BottomColor.
    /// </summary>
    public class GradientBoxView : BoxView
    {
        /// <summary>
        /// There is no change handler here, so any repaint after a colour change has to come from
        /// the renderer listening for property changes.
        /// </summary>
        public static readonly BindableProperty TopColorProperty =
            BindableProperty.Create(nameof(TopColor), typeof(Color), typeof(GradientBoxView), Color.Default);

        public static readonly BindableProperty BottomColorProperty =
            BindableProperty.Create(nameof(BottomColor), typeof(Color), typeof(GradientBoxView), Color.Default);

        public Color TopColor
        {
            get { return (Color)GetValue(TopColorProperty); }
            set { SetValue(TopColorProperty, value); }
        }

        public Color BottomColor
        {
            get { return (Color)GetValue(BottomColorProperty); }
            set { SetValue(BottomColorProperty, value); }
        }
    }
}
