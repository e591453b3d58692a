/*
 * Reports the on-screen keyboard height by watching global layout on the activity's content view.
 * On every layout pass it raises KeyboardShowing with the difference between the root view height
 * and the content height. StartListening must run first, because it sets root, which StopListening
 * then uses.
 */
using System;
using Android.Views;
using TordaVia.Droid;
using TordaVia.Droid.Services;
using TordaVia.Utils;


[assembly: Xamarin.Forms.Dependency(typeof(KeyboardUtils))]
namespace TordaVia.Droid.Services
{
    public class KeyboardUtils : IKeyboardUtils
    {
        View root;

        public event EventHandler<KeyboardHeightEventArgs> KeyboardShowing;

        public void StartListening()
        {
            // This requires MainActivity.InstanceActivity to be set before the call.
            root = MainActivity.InstanceActivity.FindViewById(Android.Resource.Id.Content);
            root.ViewTreeObserver.GlobalLayout += ViewTreeObserver_GlobalLayout;
        }

        void ViewTreeObserver_GlobalLayout(object sender, EventArgs e)
        {
            // For example, a root view 2000 high with content 1200 high gives 800.
            int heightDiff = root.RootView.Height -  root.Height;
            // The event is raised with a null sender.
            KeyboardShowing?.Invoke(null,  new KeyboardHeightEventArgs(heightDiff));
        }

        public void StopListening()
        {
            // Calling this before StartListening throws, because root is still null.
            root.ViewTreeObserver.GlobalLayout -= ViewTreeObserver_GlobalLayout;
        }
    }
}
