/*
 * Registers a MaterialEntry renderer that builds on the Material entry renderer. Once the native
 * control exists, it schedules a one-shot 200 ms timer that reassigns the inner EditText's text,
 * so a null text becomes an empty string. The file also declares two helpers: a listener that logs
 * when an edit text attaches to a TextInputLayout, and an ActionMode callback that accepts every
 * action-mode event without acting on it.
 */
using System;
using Android.Widget;
using TordaVia.Controls;
using TordaVia.Droid.Renderer;
using Google.Android.Material.TextField;
using Java.Lang;
using Java.Util;
using Xamarin.Forms;
using Xamarin.Forms.Material.Android;
using Xamarin.Forms.Platform.Android;
using Color = Android.Graphics.Color;

[assembly: ExportRenderer(typeof(MaterialEntry), typeof(EntryMaterialCustom))]
namespace TordaVia.Droid.Renderer
{
    /// <summary>
    /// Exported Renderer
    /// </summary>
    public class EntryMaterialCustom : MaterialEntryRenderer
    {

        /// <summary>
        /// Holds the context passed to the constructor.
        /// </summary>
        private readonly Android.Content.Context context;
        public EntryMaterialCustom(Android.Content.Context context) : base(context)
        {
            this.context = context;
            // Writes a marker line to the console each time a renderer is constructed.
            System.Console.WriteLine("---------> saya disini");
        }

        /// <summary>
        /// Overiden Element Changed Function
        /// </summary>
        /// <param name="e"></param>
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Entry> e)
        {
            base.OnElementChanged(e);
            // Control is null until a native view has been created, so all setup is skipped in
            // that case.
            if (Control != null)
            {
                // This cast throws InvalidCastException if the native control is not a
                // TextInputLayout.
                var text = ((Google.Android.Material.TextField.TextInputLayout)Control).EditText;

                var s = text.Text == null ? "" : text.Text ?? "";

                // Device.StartTimer runs the callback on the UI thread, so touching the EditText
                // inside it is allowed.
                Device.StartTimer(TimeSpan.FromMilliseconds(200), delegate
                {                                

                    // Reassigns the text as it stands 200 ms after the element changed, replacing
                    // null with an empty string and keeping any other value.
                    text.Text = text.Text ?? "";


                    // Returning false stops the timer, so the callback runs only once.
                    return false;
                });

            }
        }

    }

    /// <summary>
    /// Only logs when an EditText is attached to a TextInputLayout; it changes nothing.
    /// </summary>
    public class OnAttact : Java.Lang.Object, Google.Android.Material.TextField.TextInputLayout.IOnEditTextAttachedListener
    {
        public void OnEditTextAttached(Google.Android.Material.TextField.TextInputLayout il)
        {
            System.Console.WriteLine("---------> saya disinix");
        }
    }

    /// <summary>
    /// Returning true from create and prepare lets an action mode using this callback start and
    /// stay open, and item clicks are reported as handled without any action taken.
    /// </summary>
    public class Callback : Java.Lang.Object, Android.Views.ActionMode.ICallback
    {
        public bool OnActionItemClicked(Android.Views.ActionMode mode, Android.Views.IMenuItem item)
        {
            return true;
        }

        public bool OnCreateActionMode(Android.Views.ActionMode mode, Android.Views.IMenu menu)
        {
            return true;
        }

        public void OnDestroyActionMode(Android.Views.ActionMode mode)
        {
        }

        public bool OnPrepareActionMode(Android.Views.ActionMode mode, Android.Views.IMenu menu)
        {
            return true;
        }
    }
}
