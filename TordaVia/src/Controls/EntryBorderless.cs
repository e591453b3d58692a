using System;
using Xamarin.Forms;

namespace TordaVia.Controls
{
    /// <summary>
    /// An Entry that reports focus changes through InputFocus, and whose keyboard offers "next"
    /// when IsNextAvailable is set, so the user can move on to the following field.
    /// </summary>
    public class EntryBorderless : Entry
    {
        public static readonly BindableProperty IsNextAvailableProperty =
            BindableProperty.Create(nameof(IsNextAvailable), typeof(bool), typeof(EntryBorderless), false,
                propertyChanged: (b, o, n) => ((Entry)b).ReturnType = (bool)n ? ReturnType.Next : ReturnType.Default);

        public event EventHandler<InputFocusEventArgs> InputFocus;

        public EntryBorderless()
        {
            Focused += (s, e) => InputFocus?.Invoke(this, new InputFocusEventArgs(true));
            Unfocused += (s, e) => InputFocus?.Invoke(this, new InputFocusEventArgs(false));
        }

        public bool IsNextAvailable
        {
            get { return (bool)GetValue(IsNextAvailableProperty); }
            set { SetValue(IsNextAvailableProperty, value); }
        }
    }

    public class InputFocusEventArgs : EventArgs
    {
        public InputFocusEventArgs(bool isFocus)
        {
            IsFocus = isFocus;
        }

        public bool IsFocus { get; }
    }
}
