/*
 * A two-row Grid: an added input goes in row 0 by default, and the 1-unit-high line goes in row 1.
 * The arrow also sits in row 0, over the end of the input. Every visual child added, other than
 * the line and the arrow, has its Focused and Unfocused events hooked so the line colour follows
 * focus; removing a child unhooks them.
 */
using Xamarin.Forms;

namespace TordaVia.Controls
{
    /// <summary>
    /// Holds one input with a line under it. The line takes PlaceholderFocusColor while an input
    /// has focus (when PlaceholderFocusEnable is set) and LineColor otherwise; IsDropdown shows an
    /// arrow at the end of the input.
    /// </summary>
    public class TextInputLayout : Grid
    {
        /// <summary>
        /// Recolours the line at once, even while an input has focus; the next focus change sets it
        /// again.
        /// </summary>
        public static readonly BindableProperty LineColorProperty =
            BindableProperty.Create(nameof(LineColor), typeof(Color), typeof(TextInputLayout), Color.FromHex("#CCCCCC"),
                propertyChanged: (b, o, n) => ((TextInputLayout)b).line.Color = (Color)n);

        /// <summary>
        /// This property and PlaceholderFocusEnable have no handlers; they are read only when focus
        /// changes.
        /// </summary>
        public static readonly BindableProperty PlaceholderFocusColorProperty =
            BindableProperty.Create(nameof(PlaceholderFocusColor), typeof(Color), typeof(TextInputLayout), Color.Default);

        public static readonly BindableProperty PlaceholderFocusEnableProperty =
            BindableProperty.Create(nameof(PlaceholderFocusEnable), typeof(bool), typeof(TextInputLayout), false);

        public static readonly BindableProperty IsDropdownProperty =
            BindableProperty.Create(nameof(IsDropdown), typeof(bool), typeof(TextInputLayout), false,
                propertyChanged: (b, o, n) => ((TextInputLayout)b).arrow.IsVisible = (bool)n);

        readonly BoxView line;
        readonly Label arrow;

        public TextInputLayout()
        {
            RowSpacing = 0;
            RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // line and arrow are assigned before the Children.Add calls because OnChildAdded
            // compares each child against them. LineColor is still its #CCCCCC default here, since
            // no value has been set yet.
            line = new BoxView { HeightRequest = 1, Color = LineColor };
            // InputTransparent lets taps on the arrow pass through to the input underneath.
            arrow = new Label { Text = "▼", IsVisible = false, InputTransparent = true, TextColor = Color.Gray, HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Center };
            Children.Add(line, 0, 1);
            Children.Add(arrow);
        }

        public Color LineColor
        {
            get { return (Color)GetValue(LineColorProperty); }
            set { SetValue(LineColorProperty, value); }
        }

        public Color PlaceholderFocusColor
        {
            get { return (Color)GetValue(PlaceholderFocusColorProperty); }
            set { SetValue(PlaceholderFocusColorProperty, value); }
        }

        public bool PlaceholderFocusEnable
        {
            get { return (bool)GetValue(PlaceholderFocusEnableProperty); }
            set { SetValue(PlaceholderFocusEnableProperty, value); }
        }

        public bool IsDropdown
        {
            get { return (bool)GetValue(IsDropdownProperty); }
            set { SetValue(IsDropdownProperty, value); }
        }

        protected override void OnChildAdded(Element child)
        {
            base.OnChildAdded(child);
            // Leaving out line and arrow keeps the layout's own parts out of focus tracking;
            // inputs added in XAML are hooked here too.
            if (child is VisualElement input && child != line && child != arrow)
            {
                input.Focused += OnInputFocusChanged;
                input.Unfocused += OnInputFocusChanged;
            }
        }

        protected override void OnChildRemoved(Element child, int oldLogicalIndex)
        {
            base.OnChildRemoved(child, oldLogicalIndex);
            // No exclusion is needed here, because removing a handler that was never added does
            // nothing.
            if (child is VisualElement input)
            {
                input.Focused -= OnInputFocusChanged;
                input.Unfocused -= OnInputFocusChanged;
            }
        }

        void OnInputFocusChanged(object sender, FocusEventArgs e)
        {
            // Both Focused and Unfocused land here. With PlaceholderFocusEnable true, gaining
            // focus gives PlaceholderFocusColor and losing it restores LineColor; with it false,
            // the line keeps LineColor either way.
            line.Color = e.IsFocused && PlaceholderFocusEnable ? PlaceholderFocusColor : LineColor;
        }
    }
}
