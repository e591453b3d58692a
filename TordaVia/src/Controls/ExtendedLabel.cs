/*
 * Two bool bindable properties share one change handler, which rebuilds Label.TextDecorations from
 * both flags, so setting one never clears the other. FontName is a plain CLR property, not a
 * bindable one, so it cannot be the target of a binding and raises no change notice for the
 * renderer.
 */
using Xamarin.Forms;

namespace TordaVia.Controls
{
    /// <summary>
    /// A Label with strike-through and underline switches (kept in TextDecorations) and a font
    /// file name that the platform renderer loads.
    /// </summary>
    public class ExtendedLabel : Label
    {
        public static readonly BindableProperty IsStrikeThroughProperty =
            BindableProperty.Create(nameof(IsStrikeThrough), typeof(bool), typeof(ExtendedLabel), false, propertyChanged: UpdateDecorations);

        public static readonly BindableProperty IsUnderlineProperty =
            BindableProperty.Create(nameof(IsUnderline), typeof(bool), typeof(ExtendedLabel), false, propertyChanged: UpdateDecorations);

        public bool IsStrikeThrough
        {
            get { return (bool)GetValue(IsStrikeThroughProperty); }
            set { SetValue(IsStrikeThroughProperty, value); }
        }

        public bool IsUnderline
        {
            get { return (bool)GetValue(IsUnderlineProperty); }
            set { SetValue(IsUnderlineProperty, value); }
        }

        public string FontName { get; set; }

        /// <summary>
        /// Both flags are read from the label rather than from newValue, so the result is the same
        /// whichever property changed. For example, IsStrikeThrough and IsUnderline both true gives
        /// Strikethrough | Underline. A TextDecorations value set directly is replaced on the next
        /// flag change.
        /// </summary>
        static void UpdateDecorations(BindableObject bindable, object oldValue, object newValue)
        {
            var label = (ExtendedLabel)bindable;
            label.TextDecorations = (label.IsStrikeThrough ? TextDecorations.Strikethrough : TextDecorations.None)
                | (label.IsUnderline ? TextDecorations.Underline : TextDecorations.None);
        }
    }
}
