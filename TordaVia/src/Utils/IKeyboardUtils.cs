using System;

namespace TordaVia.Utils
{
    /// <summary>
    /// Platform keyboard watcher: raises KeyboardShowing with the height the keyboard covers.
    /// </summary>
    public interface IKeyboardUtils
    {
        event EventHandler<KeyboardHeightEventArgs> KeyboardShowing;
        void StartListening();
        void StopListening();
    }

    public class KeyboardHeightEventArgs : EventArgs
    {
        public KeyboardHeightEventArgs(int height)
        {
            Height = height;
        }

        public int Height { get; }
    }
}
