// Stands in for Android.Views, Android.Widget and Android.Text of Mono.Android: plain views that keep their
// properties (no drawing), an EditText that raises TextChanged, and Toast, which shows on the device's screen.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;

namespace Android.Views
{
    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
    }

    [Flags]
    public enum GravityFlags
    {
        CenterVertical = 16,
    }

    public enum LayerType
    {
        None = 0,
        Software = 1,
        Hardware = 2,
    }

    public class MotionEvent : Java.Lang.Object
    {
        internal MotionEvent(MotionEventActions action, float rawX)
        {
            Action = action;
            RawX = rawX;
        }

        public MotionEventActions Action { get; }
        public float RawX { get; }
    }

    public class ViewTreeObserver : Java.Lang.Object
    {
        public event EventHandler GlobalLayout;

        internal void DispatchGlobalLayout() => GlobalLayout?.Invoke(this, EventArgs.Empty);
    }

    public class View : Java.Lang.Object
    {
        public interface IOnTouchListener : IJavaObject
        {
            bool OnTouch(View v, MotionEvent e);
        }

        ViewTreeObserver _observer;

        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }
        public int Width { get; internal set; }
        public int Height { get; internal set; }
        public int Top { get; internal set; }
        public int Left { get; internal set; }
        public int Right => Left + Width;
        public float Alpha { get; set; } = 1f;
        public Drawable Background { get; set; }
        public View Parent { get; internal set; }
        public View RootView => Parent == null ? this : Parent.RootView;
        public ViewTreeObserver ViewTreeObserver => _observer ?? (_observer = new ViewTreeObserver());
        internal IOnTouchListener TouchListener { get; private set; }
        internal LayerType LayerType { get; private set; }
        internal int[] Padding { get; private set; } = new int[4];

        public void SetPadding(int left, int top, int right, int bottom) => Padding = new[] { left, top, right, bottom };

        public void SetOnTouchListener(IOnTouchListener listener) => TouchListener = listener;

        public void SetLayerType(LayerType layerType, Paint paint) => LayerType = layerType;

        /// <summary>
        /// Draws only the children through DispatchDraw; Android's Draw also paints the background
        /// and calls OnDraw, and neither happens here.
        /// </summary>
        public void Draw(Canvas canvas) => DispatchDraw(canvas);

        protected virtual void DispatchDraw(Canvas canvas)
        {
        }

        internal void Layout(int left, int top, int width, int height)
        {
            Left = left;
            Top = top;
            Width = width;
            Height = height;
        }
    }

    public class ViewGroup : View
    {
        readonly List<View> _children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public int ChildCount => _children.Count;

        public View GetChildAt(int index) => index >= 0 && index < _children.Count ? _children[index] : null;

        public void AddView(View child)
        {
            // A child that already has a parent is simply moved here and stays in its old group's
            // list; Android throws IllegalStateException in that case.
            child.Parent = this;
            _children.Add(child);
        }

        protected virtual void OnLayout(bool changed, int l, int t, int r, int b)
        {
        }

        protected override void DispatchDraw(Canvas canvas)
        {
            foreach (var child in _children)
                child.Draw(canvas);
        }
    }

    public interface IMenu : IJavaObject
    {
    }

    public interface IMenuItem : IJavaObject
    {
    }

    public abstract class ActionMode : Java.Lang.Object
    {
        public interface ICallback : IJavaObject
        {
            bool OnActionItemClicked(ActionMode mode, IMenuItem item);
            bool OnCreateActionMode(ActionMode mode, IMenu menu);
            void OnDestroyActionMode(ActionMode mode);
            bool OnPrepareActionMode(ActionMode mode, IMenu menu);
        }
    }
}

namespace Android.Text
{
    public class TextChangedEventArgs : EventArgs
    {
        internal TextChangedEventArgs(string text)
        {
            Text = text;
        }

        public string Text { get; }
    }
}

namespace Android.Text.Method
{
    public interface ITransformationMethod : IJavaObject
    {
    }

    public class PasswordTransformationMethod : Java.Lang.Object, ITransformationMethod
    {
        PasswordTransformationMethod() { }

        public static PasswordTransformationMethod Instance { get; } = new PasswordTransformationMethod();
    }
}

namespace Android.Widget
{
    using Android.Views;

    public enum ToastLength
    {
        Short = 0,
        Long = 1,
    }

    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1,
    }

    public class TextView : View
    {
        string _text = "";

        public TextView(Context context) : base(context)
        {
        }

        public string Text
        {
            get => _text;
            set
            {
                _text = value ?? "";
                OnTextSet(_text);
            }
        }

        public float TextSize { get; set; } = 14;
        public Typeface Typeface { get; set; } = Typeface.Default;
        public PaintFlags PaintFlags { get; set; }

        /// <summary>
        /// The style argument is ignored, unlike Android, which applies it to the typeface (for
        /// instance by picking a bold variant).
        /// </summary>
        public void SetTypeface(Typeface tf, TypefaceStyle style) => Typeface = tf;

        internal virtual void OnTextSet(string text)
        {
        }
    }

    public class EditText : TextView
    {
        Drawable[] _drawables = new Drawable[4];

        public EditText(Context context) : base(context)
        {
        }

        public event EventHandler<Android.Text.TextChangedEventArgs> TextChanged;

        public Android.Text.Method.ITransformationMethod TransformationMethod { get; set; }

        public void SetCompoundDrawablesRelativeWithIntrinsicBounds(Drawable start, Drawable top, Drawable end, Drawable bottom)
            => _drawables = new[] { start, top, end, bottom };

        public Drawable[] GetCompoundDrawables() => (Drawable[])_drawables.Clone();

        internal override void OnTextSet(string text) => TextChanged?.Invoke(this, new Android.Text.TextChangedEventArgs(text));
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }

        public Orientation Orientation { get; set; } = Orientation.Horizontal;
        internal GravityFlags Gravity { get; private set; }

        public void SetGravity(GravityFlags gravity) => Gravity = gravity;
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context)
        {
        }

        public bool Indeterminate { get; set; }
    }

    public class AbsListView : ViewGroup
    {
        public class ScrollEventArgs : EventArgs
        {
        }

        public AbsListView(Context context) : base(context)
        {
        }

        public event EventHandler<ScrollEventArgs> Scroll;

        public int FirstVisiblePosition { get; internal set; }

        internal void RaiseScroll() => Scroll?.Invoke(this, new ScrollEventArgs());
    }

    public class ListView : AbsListView
    {
        public ListView(Context context) : base(context)
        {
        }
    }

    public class Toast : Java.Lang.Object
    {
        readonly string _text;

        Toast(string text)
        {
            _text = text;
        }

        /// <summary>
        /// Context and duration are ignored; Android shows the text over the screen for a short or
        /// long time, while here Show writes one device line.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);

        /// <summary>Shows as the device line "[toast] text".</summary>
        public void Show() => AndroidHost.Show("[toast] " + _text);
    }
}
