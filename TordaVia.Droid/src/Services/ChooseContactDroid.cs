/*
 * Wraps two Android pickers as tasks. ChooseContact starts the contact picker through IntentHelper
 * and completes with the phone number string it hands back. ChooseDate shows a spinner date dialog
 * on the main activity, and its two listeners share one TaskCompletionSource: the set listener
 * completes it with the picked date and the cancel listener with DateTime.MinValue. Each listener
 * checks IsCompleted first, so whichever fires first decides the result.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using TordaVia.Services;

namespace TordaVia.Droid.Services
{
    public class ChooseContactDroid : IChooseContact
    {
        public Task<string> ChooseContact()
        {
            var task = new TaskCompletionSource<string>();

            try
            {
                // IntentHelper keeps this callback in a static field that it never clears, so the
                // callback can run again for a later activity result. SetResult on an already
                // completed source throws, and the empty catch absorbs that so the first value
                // stays.
                IntentHelper.OpenContactPicker(path =>
                {
                    try
                    {
                        task.SetResult(path);
                    }
                    catch (Exception) { }
                });
            }
            catch (Exception ex)
            {
                // Only failures while launching the picker reach here, and the task then faults
                // instead of staying pending.
                task.SetException(ex);
            }

            return task.Task;
        }

        public Task<DateTime> ChooseDate(DateTime now, DateTime min, DateTime max, string title="Pilih Tanggal")
        {
            var task = new TaskCompletionSource<DateTime>();

            var dialog = new Tsongkha.SpinnerDatePicker.SpinnerDatePickerDialogBuilder()
            .Context(MainActivity.InstanceActivity)
            .Callback(new OnDateSelected(task))
            .CustomTitle(title)
            .ShowTitle(true)
            .OnCancel(new OnDateCancelSelect(task))
            .MinDate(min)
            .MaxDate(max)
            .ShowDaySpinner(true)
            .DefaultDate(now)
            .Build();
            dialog.Show();
            return task.Task;
        }

        public class OnDateSelected : Java.Lang.Object, Tsongkha.SpinnerDatePicker.DatePickerDialog.IOnDateSetListener
        {
            TaskCompletionSource<DateTime> Result;

            public OnDateSelected(TaskCompletionSource<DateTime> res)
            {
                Result = res;
            }

            public void OnDateSet(Tsongkha.SpinnerDatePicker.DatePicker view, int year, int monthOfYear, int dayOfMonth)
            {
                Console.WriteLine($"date selected: {dayOfMonth}/{monthOfYear}/{year}");
                if (!Result.Task.IsCompleted)
                {
                    // The dialog's month is shifted by one: year y, monthOfYear 0 and dayOfMonth
                    // 15 give DateTime(y, 1, 15), which is in January.
                    Result.SetResult(new DateTime(year, monthOfYear + 1, dayOfMonth));
                }
            }
        }

        public class OnDateCancelSelect : Java.Lang.Object, Tsongkha.SpinnerDatePicker.DatePickerDialog.IOnDateCancelListener
        {
            TaskCompletionSource<DateTime> Result;

            public OnDateCancelSelect(TaskCompletionSource<DateTime> res)
            {
                Result = res;
            }
            public void OnCancelled(Tsongkha.SpinnerDatePicker.DatePicker view)
            {
                if (!Result.Task.IsCompleted)
                {
                    // Callers must treat DateTime.MinValue as meaning no date was chosen.
                    Result.SetResult(DateTime.MinValue);
                }
            }
        }

    }

}
