using System;
using Xamarin.Forms;

namespace TordaVia.Controls
{
    /// <summary>
    /// A panel placed just below its parent's bottom edge. Setting IsExpanded shows it and lifts
    /// it by the height its content needs (at most the parent's height); clearing it hides it.
    /// </summary>
    public class BottomDrawer : ContentView
    {
        public static readonly BindableProperty IsExpandedProperty =
            BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(BottomDrawer), false,
                propertyChanged: (b, o, n) => ((BottomDrawer)b).Slide((bool)n));

        public BottomDrawer()
        {
            IsVisible = false;
        }

        public bool IsExpanded
        {
            get { return (bool)GetValue(IsExpandedProperty); }
            set { SetValue(IsExpandedProperty, value); }
        }

        void Slide(bool open)
        {
            var host = Parent as VisualElement;
            double width = host?.Width ?? Width;
            double height = host?.Height ?? Height;
            IsVisible = open;
            TranslationY = open && Content != null
                ? -Math.Min(height, Content.Measure(width, height).Request.Height + Padding.VerticalThickness)
                : 0;
        }
    }
}
