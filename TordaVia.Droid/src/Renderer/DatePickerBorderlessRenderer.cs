/*
 * Strips the native date field's background and padding. When the DatePickerBorderless element has
 * a placeholder, the field shows that text at 30% opacity until its text changes.
 */
using System;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using TordaVia.Controls;
using TordaVia.Droid.Renderer;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Color = Android.Graphics.Color;

namespace TordaVia.Droid.Renderer
{
    public class DatePickerBorderlessRenderer : DatePickerRenderer
    {
        public DatePickerBorderlessRenderer(Android.Content.Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<DatePicker> e)
        {
            base.OnElementChanged(e);
            if (Control != null)
            {
                Control.Background = null;
                Control.SetPadding(0, 0, 0, 0);

                var element = this.Element as DatePickerBorderless;
                if (!string.IsNullOrWhiteSpace(element.Placeholder))
                {
                    Control.Text = element.Placeholder;
                    Control.Alpha = 0.3f;
                }

                // The handler is attached after the placeholder is assigned, so that first
                // assignment does not trigger it. Any later change restores full opacity. If the
                // new text equals the placeholder, today's date in dd/MM/yyyy (such as
                // "01/02/2021") replaces it, and that replacement fires this handler again.
                Control.TextChanged += (object sender, Android.Text.TextChangedEventArgs arg) =>
                {
                    string t = arg.Text.ToString();
                    if (t == element.Placeholder)
                    {
                        Control.Text = DateTime.Now.ToString("dd/MM/yyyy");
                    }
                    Control.Alpha = 1f;
                };
            }

        }
    }
}
