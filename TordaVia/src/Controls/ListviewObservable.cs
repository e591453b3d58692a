using Xamarin.Forms;

namespace TordaVia.Controls
{
    /// <summary>
    /// A ListView whose platform renderer reports the vertical scroll offset (ScrollY) and the way
    /// it last moved (Direction: Right when scrolling down, Left when scrolling up).
    /// </summary>
    public class ListviewObservable : ListView
    {
        public enum ScrollDirection
        {
            Left,
            Right
        }

        public static readonly BindableProperty DirectionProperty =
            BindableProperty.Create(nameof(Direction), typeof(ScrollDirection), typeof(ListviewObservable), ScrollDirection.Left);

        public static readonly BindableProperty ScrollYProperty =
            BindableProperty.Create(nameof(ScrollY), typeof(double), typeof(ListviewObservable), 0d);

        public ScrollDirection Direction
        {
            get { return (ScrollDirection)GetValue(DirectionProperty); }
            set { SetValue(DirectionProperty, value); }
        }

        public double ScrollY
        {
            get { return (double)GetValue(ScrollYProperty); }
            set { SetValue(ScrollYProperty, value); }
        }
    }
}
