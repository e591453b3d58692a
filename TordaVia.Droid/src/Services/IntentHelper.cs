/*
 * Launches the system phone-contact picker and turns its activity result into a phone number
 * string, which it passes to one stored callback. OpenContactPicker saves the callback and starts
 * the picker with request code 101. ActivityResult must then be given that result, and
 * IsMobileIntent lets the caller check whether a request code belongs here.
 */
using System;
using Android.Content;
using Android.Database;
using Android.Provider;

namespace TordaVia.Droid.Services
{
	public class IntentHelper
	{
        static Action<string> _callback;
        private struct RequestCodes
        {
            public const int ContactPicker = 101;
        }
        public static bool IsMobileIntent(int code) => code == RequestCodes.ContactPicker;

        public static void ActivityResult(int requestCode,  Intent data)
        {
            // Without an earlier OpenContactPicker call there is nobody to notify.
            if (_callback == null) return;

            if(data == null)
            {
                // A null intent reports an empty string, which callers can tell apart from a
                // failed lookup that gives null.
                _callback("");
                return;
            }

            if (requestCode == RequestCodes.ContactPicker)
            {
                _callback(GetContactFromUri(data.Data));
                return;
            }
        }

        private static string GetContactFromUri(Android.Net.Uri contactUri)
        {
            try
            {
                string[] hasNumberProjection = { ContactsContract.CommonDataKinds.Phone.Number };

                // Reads only the number column of the picked phone row. No row, or any exception
                // such as one from a null cursor, yields null.
                ICursor cursor = MainActivity.InstanceActivity.ContentResolver.Query(contactUri, hasNumberProjection, null, null, null);

                if (cursor.MoveToFirst())
                {
                    return cursor.GetString(cursor.GetColumnIndex(hasNumberProjection[0]));
                }

                return null;
            }
            catch
            {
                return null;
            }
        }

		public static void OpenContactPicker(Action<string> callback)
		{
			_callback = callback;
            Intent contactPickerIntent = new Intent(Intent.ActionPick);
            contactPickerIntent.SetType(ContactsContract.CommonDataKinds.Phone.ContentType);
            MainActivity.InstanceActivity.StartActivityForResult(contactPickerIntent, RequestCodes.ContactPicker);
		}
	}
}
