/*
 * Hosts a CalendarPickerView as the native control for a CalenderView element. On each element
 * change it builds a single-selection picker that runs from two months before now to eighteen
 * months after, with month headers formatted "MMMM yyyy". It preselects the element's SelectedDate
 * and passes each tapped date to cv.Invoke as a DateTime.
 */
using System;

using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Java.Text;
using Xamarin.Forms.Platform.Android;
using TordaVia.Controls;
using TordaVia.Droid.Renderer;
using Xamarin.Forms;
using Android.Util;
using Xamarin.Forms.Platform.Android.FastRenderers;
using Savvi.RangeDatePicker;

namespace TordaVia.Droid.Renderer
{
    public class CalendarViewRenderer : ViewRenderer
    {

        CalenderView cv;
        public Context ctx { get; set; }
        public CalendarViewRenderer(Context context) : base(context)
        {
            ctx = context;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.View> e)
        {
            base.OnElementChanged(e);

            if (this.Element == null)
            {
                return;
            }

            cv = e.NewElement as CalenderView;
            if (this.Element == null)
            {
                return;
            }


            CalendarPickerView calendarPickerView = new CalendarPickerView(ctx, null);

            Java.Util.GregorianCalendar min = new Java.Util.GregorianCalendar();
            min.Set(2021, 1, 1);

            Java.Util.GregorianCalendar max = new Java.Util.GregorianCalendar();
            max.Set(2022, 1, 1);





            calendarPickerView.Init(toDate(DateTime.Now.AddMonths(-2)), toDate(DateTime.Now.AddMonths(18))
        , new SimpleDateFormat("MMMM yyyy", Java.Util.Locale.Default))
                .InMode(CalendarPickerView.SelectionMode.Single);

            calendarPickerView.DateSelected += (s, args) =>
            {

                var selectedDate = Java.Util.Calendar.Instance;
                // The Java Date's epoch milliseconds are loaded into a Calendar so year,
                // zero-based month (hence the +1) and day of month can be read in the device's
                // default time zone.
                selectedDate.TimeInMillis = args.Date.Time;
                cv.Invoke(
                    new DateTime(selectedDate.Get(Java.Util.CalendarField.Year), selectedDate.Get(Java.Util.CalendarField.Month) + 1, selectedDate.Get(Java.Util.CalendarField.Date))
                    );

            };
            // Passing edan as true shifts cv.SelectedDate's month to Java's zero-based numbering.
            calendarPickerView.SelectDate(toDate(cv.SelectedDate, true));
            SetNativeControl(calendarPickerView);


        }

        /// <summary>
        /// With edan true, the .NET month (1 to 12) becomes Java's zero-based month, so 2021-03-15
        /// calls Set(2021, 2, 15), which is March 15. With edan false the month is passed
        /// unshifted. The time of day stays at whatever the new GregorianCalendar held, which is
        /// the current time.
        /// </summary>
        Java.Util.Date toDate(DateTime dt, bool edan = false)
        {
            Java.Util.GregorianCalendar min = new Java.Util.GregorianCalendar();
            min.Set(dt.Year, dt.Month - (edan ? 1 : 0), dt.Day);
            return min.Time;
        }
        /// <summary>
        /// Builds a Java Calendar at the same wall-clock time with the month made zero-based. For
        /// example, 2021-12-31 23:59:10 calls Set(2021, 11, 31, 23, 59, 10). Milliseconds keep
        /// whatever value Calendar.Instance held.
        /// </summary>
        public Java.Util.Calendar ConvertToCalendar(DateTime date)
        {
            var calendar = Java.Util.Calendar.Instance;
            calendar.Set(date.Year, date.Month - 1, date.Day, date.Hour, date.Minute, date.Second);
            return calendar;
        }
    }
}
