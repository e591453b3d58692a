/*
 * Each change of Star rebuilds the row from scratch: every child is removed, then one orange star
 * label is added per unit of Star.
 */
using Xamarin.Forms;

namespace TordaVia.Controls
{
    /// <summary>
    /// Shows Star stars in a row, one label each, set apart by Spacing.
    /// </summary>
    public class RatingView : StackLayout
    {
        public static readonly BindableProperty StarProperty =
            BindableProperty.Create(nameof(Star), typeof(int), typeof(RatingView), 0,
                propertyChanged: (b, o, n) => ((RatingView)b).ShowStars());

        public RatingView()
        {
            Orientation = StackOrientation.Horizontal;
        }

        public int Star
        {
            get { return (int)GetValue(StarProperty); }
            set { SetValue(StarProperty, value); }
        }

        /// <summary>
        /// A Star of 0 or less leaves the row empty; 3 gives three labels. The handler runs only on
        /// a change, and the default is 0, so a new view starts with no children.
        /// </summary>
        void ShowStars()
        {
            Children.Clear();
            for (int i = 0; i < Star; i++)
                Children.Add(new Label { Text = "★", FontSize = 10, TextColor = Color.Orange });
        }
    }
}
