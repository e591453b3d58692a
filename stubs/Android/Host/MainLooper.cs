// Stands in for Android's main thread: the main Looper with its Handler message queue (posted and delayed
// work run one at a time, in order) and the SynchronizationContext Xamarin.Android installs on it, so that
// `await` continuations come back to the main thread.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Android.Runtime
{
    internal sealed class MainLooper : SynchronizationContext
    {
        sealed class Message
        {
            public DateTime Due;
            public long Seq;
            public Action Work;
            public bool Delayed;
        }

        static readonly Lazy<MainLooper> _main = new Lazy<MainLooper>(() => new MainLooper());

        readonly object _lock = new object();
        readonly List<Message> _queue = new List<Message>();
        readonly Thread _thread;
        long _seq;
        int _pendingOperations;
        bool _running;
        Message _current;
        DateTime _lastWork = DateTime.UtcNow;

        /// <summary>The one main looper of the process (its thread starts on first use).</summary>
        public static MainLooper Main => _main.Value;

        /// <summary>Runs after every message, on the main thread (the platform's pass over what changed).</summary>
        public event Action AfterMessage;

        /// <summary>An exception that escaped a message (on a phone: the app's crash).</summary>
        public event Action<Exception> Crashed;

        MainLooper()
        {
            _thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            _thread.Start();
        }

        public bool IsMainThread => Thread.CurrentThread == _thread;

        /// <summary>async void methods started on the main thread and not yet finished.</summary>
        public int PendingOperations => Volatile.Read(ref _pendingOperations);

        public void Post(Action work) => PostDelayed(work, TimeSpan.Zero);

        public void PostDelayed(Action work, TimeSpan delay)
        {
            lock (_lock)
            {
                var msg = new Message
                {
                    Due = DateTime.UtcNow + (delay < TimeSpan.Zero ? TimeSpan.Zero : delay),
                    Seq = _seq++,
                    Work = work,
                    Delayed = delay > TimeSpan.Zero || (IsMainThread && _current != null && _current.Delayed),
                };
                int i = _queue.Count;
                while (i > 0 && (_queue[i - 1].Due > msg.Due))
                    i--;
                _queue.Insert(i, msg);
                Monitor.PulseAll(_lock);
            }
        }

        /// <summary>Runs work on the main thread and waits for it (at once when already there).</summary>
        public T Invoke<T>(Func<T> work)
        {
            if (IsMainThread)
                return work();
            T result = default(T);
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    try { result = work(); }
                    catch (Exception ex) { error = ex; }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (error != null)
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
            return result;
        }

        public void Invoke(Action work) => Invoke<object>(() => { work(); return null; });

        public override void Post(SendOrPostCallback d, object state) => Post(() => d(state));

        public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));

        public override SynchronizationContext CreateCopy() => this;

        public override void OperationStarted() => Interlocked.Increment(ref _pendingOperations);

        public override void OperationCompleted() => Interlocked.Decrement(ref _pendingOperations);

        /// <summary>
        /// True when no message is due or running and the last one finished at least <paramref name="quiet"/> ago. A timer's
        /// tick (delayed work), and what it posts, don't count as the app being busy.
        /// </summary>
        public bool IsQuietFor(TimeSpan quiet)
        {
            lock (_lock)
            {
                var now = DateTime.UtcNow;
                if (_running || (_queue.Count > 0 && _queue[0].Due <= now))
                    return false;
                return now - _lastWork >= quiet;
            }
        }

        void Loop()
        {
            SetSynchronizationContext(this);
            while (true)
            {
                Message msg;
                lock (_lock)
                {
                    while (true)
                    {
                        var now = DateTime.UtcNow;
                        if (_queue.Count > 0 && _queue[0].Due <= now)
                        {
                            msg = _queue[0];
                            _queue.RemoveAt(0);
                            _running = true;
                            break;
                        }
                        if (_queue.Count > 0)
                            Monitor.Wait(_lock, _queue[0].Due - now);
                        else
                            Monitor.Wait(_lock);
                    }
                }
                _current = msg;
                try
                {
                    msg.Work();
                    AfterMessage?.Invoke();
                }
                catch (Exception ex)
                {
                    Crashed?.Invoke(ex);
                }
                finally
                {
                    lock (_lock)
                    {
                        _running = false;
                        if (!msg.Delayed)
                            _lastWork = DateTime.UtcNow;
                    }
                }
            }
        }
    }
}
