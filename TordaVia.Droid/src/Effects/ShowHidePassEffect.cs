/*
 * Adds a tappable eye icon to the end of the Android EditText behind a Xamarin.Forms Entry, and
 * the icon toggles whether the text is masked. When the effect attaches, ConfigureControl puts an
 * orange-tinted ic_eye drawable in the end compound slot and installs OnDrawableTouchListener. On
 * each finger-up that lands within the icon's width of the right edge, the listener switches
 * TransformationMethod between PasswordTransformationMethod and null and swaps the icon between
 * ic_eye and ic_eye_off. The effect is registered under the group "ShowHidePass" with the name
 * "ShowHidePassEffect".
 */
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Widget;
using AndroidX.Core.Content.Resources;
using TordaVia.Droid.Effects;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
[assembly: ResolutionGroupName("ShowHidePass")]
[assembly: ExportEffect(typeof(ShowHidePassEffect), "ShowHidePassEffect")]

namespace TordaVia.Droid.Effects
{
    public class ShowHidePassEffect:  PlatformEffect
    {

        protected override void OnAttached()
        {
            ConfigureControl();
        }

        protected override void OnDetached()
        {
        }




      

        void ConfigureControl()
        {
            //Control is of type EditText for Entry control 
            var nativecontrol = (EditText)Control;
            // Now you can access all Native Android EditText properties
            
            Drawable dr = ResourcesCompat.GetDrawable(nativecontrol.Context.Resources, Resource.Drawable.ic_eye, null);
            // SrcAtop tints only the drawable's opaque pixels orange, so the icon keeps its shape.
            dr.SetColorFilter(Android.Graphics.Color.Orange, Android.Graphics.PorterDuff.Mode.SrcAtop);
            nativecontrol.SetCompoundDrawablesRelativeWithIntrinsicBounds(null, null, dr, null);
            // Setting a listener replaces any touch listener the EditText already had.
            nativecontrol.SetOnTouchListener(new OnDrawableTouchListener());

        }
    }


    public class OnDrawableTouchListener : Java.Lang.Object, Android.Views.View.IOnTouchListener
    {
        public bool OnTouch(Android.Views.View v, Android.Views.MotionEvent e)
        {
            if (v is EditText && e.Action == Android.Views.MotionEventActions.Up)
            {//used to produce no affect if users simply hold down on drawable            
                EditText editText = (EditText)v;
                Drawable dr = ResourcesCompat.GetDrawable(editText.Context.Resources, Resource.Drawable.ic_eye, null);
                dr.SetColorFilter(Android.Graphics.Color.Orange, Android.Graphics.PorterDuff.Mode.SrcAtop);
                Drawable dro = ResourcesCompat.GetDrawable(editText.Context.Resources, Resource.Drawable.ic_eye_off, null);
                dro.SetColorFilter(Android.Graphics.Color.Orange, Android.Graphics.PorterDuff.Mode.SrcAtop);
                // Index 2 of GetCompoundDrawables is the right-hand drawable, so the hit zone is
                // measured from Right. For example, with Right at 1000 and a 60-pixel icon, a
                // release at RawX 940 or more toggles.
                if (e.RawX >= (editText.Right - editText.GetCompoundDrawables()[2].Bounds.Width()))
                {
                    // A null transformation means the text is visible, so this tap masks it and
                    // shows ic_eye; otherwise it unmasks the text and shows ic_eye_off.
                    if (editText.TransformationMethod == null)
                    {

                        editText.TransformationMethod = Android.Text.Method.PasswordTransformationMethod.Instance;
                        editText.SetCompoundDrawablesRelativeWithIntrinsicBounds(null, null, dr, null);
                    }
                    else
                    {
                        editText.TransformationMethod = null;
                        editText.SetCompoundDrawablesRelativeWithIntrinsicBounds(null, null, dro, null);

                    }
                    // Returning true consumes the release on the icon, so the EditText does not
                    // also treat it as a tap. All other touches return false, which leaves normal
                    // editing and focus alone.
                    return true;
                }


            }
            return false;
        }



    }
}
