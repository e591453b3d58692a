/*
 * Renders a Xamarin.Forms TabbedPage through the AppCompat TabbedPageRenderer. It turns off
 * tab-switch animations by setting the base class's private _useAnimations field through
 * reflection. On the first layout pass it collects every descendant of the renderer's ViewGroup
 * and then sets _isShiftModeSet, so later layouts skip the walk. Any exception in that step is
 * written to the console instead of being thrown out of OnLayout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Views;
using TordaVia.Droid.Renderer;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Platform.Android.AppCompat;

namespace TordaVia.Droid.Renderer
{
    public class BottomNavTabPageRenderer : TabbedPageRenderer
    {
        /// <summary>
        /// Becomes true after the first walk in OnLayout and stays true for the life of the
        /// renderer.
        /// </summary>
        bool _isShiftModeSet;

        public BottomNavTabPageRenderer(Context context) : base(context)
        {

        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);



            try
            {
          if(!_isShiftModeSet) {
      
                    var viewGroup = ViewGroup;
                    var allViewsWithinViewGroup = GetAllChildViews(viewGroup);

                _isShiftModeSet = true;

                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine($"Error setting ShiftMode: {ex}");
            }
        }

        protected override void OnElementChanged(ElementChangedEventArgs<TabbedPage> e)
        {
            // This runs before base.OnElementChanged so the base renderer already sees the field
            // as false while it handles the new element. If the field name is not found, GetField
            // returns null and the default animations stay on.
            TypeInfo typeInfo = typeof(TabbedPageRenderer).GetTypeInfo();
            FieldInfo field = typeInfo.GetField("_useAnimations", BindingFlags.Instance | BindingFlags.NonPublic);
            if (field != null)
            {
                field.SetValue(this, false);
            }
            //  .. just set the <see cref="T:Xamarin.Forms.Platform.Android.AppCompat.TabbedPageRenderer"/>._useAnimations field to false
            base.OnElementChanged(e);

        }

        /// <summary>
        /// Walks the tree depth first, adding each child and then its descendants. A view that is
        /// not a group returns a list holding only itself, so every leaf is added twice until
        /// Distinct drops the repeat: a group holding leaf A gives [A, A], which becomes [A]. The
        /// root passed in is not included unless it is a leaf.
        /// </summary>
        List<Android.Views.View> GetAllChildViews(Android.Views.View view)
        {
            // Get ViewGroup or null
            var viewGroup = view as Android.Views.ViewGroup;

            // Is ViewGroup?
            if (viewGroup == null)
            {
                var viewList = new List<Android.Views.View>();

                viewList.Add(view);
                return viewList;
            }
            else
            {
                var viewList = new List<Android.Views.View>();

                for (var index = 0; index < viewGroup.ChildCount; index++)
                {
                    var childView = viewGroup.GetChildAt(index);

                    var viewLists = new List<Android.Views.View>();
                    viewLists.Add(childView);

                    viewLists.AddRange(GetAllChildViews(childView));
                    viewList.AddRange(viewLists);
                }

                return viewList.Distinct().ToList();
            }
        }
    }
}
