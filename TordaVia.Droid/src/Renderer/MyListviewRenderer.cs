/*
 * Estimates the vertical scroll offset of a native ListView and reports it to a ListviewObservable
 * element. On each Scroll event it rebuilds the offset from the first visible child's top plus the
 * cached heights of the rows above it. When the offset has moved by 0.1 or more, it sets the
 * element's Direction (Right when moving down, Left when moving up) and ScrollY, then stores the
 * offset. The Scroll subscription made in OnElementChanged is removed in Dispose.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Widget;
using TordaVia.Droid.Renderer;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace TordaVia.Droid.Renderer
{
    public class MyListviewRenderer : ListViewRenderer
    {
        private double _prevYOffset;
        /// <summary>
        /// Maps adapter position to row height in pixels. A height is recorded the first time that
        /// row is the first visible one, and an existing entry is kept as it is.
        /// </summary>
        Dictionary<int, int> listViewItemHeights = new Dictionary<int, int>();

        public MyListviewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.ListView> e)
        {
            base.OnElementChanged(e);

            if (Control == null)
            {
                return;
            }

            Control.Scroll += Control_ScrollStateChanged;


        }

        private void Control_ScrollStateChanged(object sender, global::Android.Widget.AbsListView.ScrollEventArgs e)
        {
            var defy = GetYPosition();
            var view = Element as TordaVia.Controls.ListviewObservable;
            // CloseTo treats changes under 0.1 as no movement, so repeated events at the same
            // offset update nothing.
            if (!CloseTo(defy, _prevYOffset))
            {
                if (Element != null)
                {

                    var direction = defy > _prevYOffset ? "Going down!" : "Going up!";
                    var atTop = CloseTo(defy, 0);

                    if (view != null)
                    {
                        view.Direction = defy > _prevYOffset ? TordaVia.Controls.ListviewObservable.ScrollDirection.Right : TordaVia.Controls.ListviewObservable.ScrollDirection.Left;
                        view.ScrollY = defy;
                    }
                    _prevYOffset = defy;
                }
            }
        }

        private static bool CloseTo(double x, double y)
        {
            return Math.Abs(x - y) < 0.1;
        }

        private int GetYPosition()
        {
            if (Control != null)
            {
                Android.Views.View c = Control.GetChildAt(0);
                if (c == null)
                {
                    return 0;
                }
                // The first visible child's Top is zero or negative once the row is partly
                // scrolled off, so negating it gives the pixels hidden above.
                var scrollY = -c.Top;

                if (!listViewItemHeights.ContainsKey(Control.FirstVisiblePosition))
                {
                    listViewItemHeights.Add(Control.FirstVisiblePosition, c.Height);
                }

                // For example, with rows 0 and 1 cached at 100 and 120 and row 2 first visible at
                // Top -30, the result is 30 + 100 + 120 = 250. Rows with no cached height, or a
                // height of 0, add nothing.
                for (int i = 0; i < Control.FirstVisiblePosition; ++i)
                {
                    if (listViewItemHeights.ContainsKey(i) && listViewItemHeights[i] != 0) // (Expecially the last one, sometimes, if you scroll very fast, the height can be 0)
                    {
                        scrollY += listViewItemHeights[i];
                    }
                }
                return scrollY;
            }

            return 0;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            // Unsubscribes only on an explicit dispose and only while Control still exists.
            if (Control != null && disposing == true) // Dispose of our resources, *breath*
            {

                Control.Scroll -= Control_ScrollStateChanged;
            }
        }
    }
}
