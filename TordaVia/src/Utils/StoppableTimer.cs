using System;
using System.Threading;
using Xamarin.Forms;

namespace TordaVia.Utils
{
    /// <summary>
    /// A Device timer that can be stopped. Start again restarts the wait, so Stop then Start
    /// works as a debounce.
    /// </summary>
    public class StoppableTimer
    {
        private readonly TimeSpan _interval;
        private readonly Action _callback;
        private CancellationTokenSource _cts;

        public StoppableTimer(TimeSpan interval, Action callback)
        {
            _interval = interval;
            _callback = callback;
        }

        /// <summary>
        /// Runs the callback once after the interval, or on every interval when repeat is true.
        /// </summary>
        public void Start(bool repeat = false)
        {
            var cts = new CancellationTokenSource();
            Interlocked.Exchange(ref _cts, cts)?.Cancel();
            Device.StartTimer(_interval, () =>
            {
                if (cts.IsCancellationRequested)
                    return false;
                _callback?.Invoke();
                return repeat && !cts.IsCancellationRequested;
            });
        }

        public void Stop()
        {
            Interlocked.Exchange(ref _cts, null)?.Cancel();
        }
    }
}
