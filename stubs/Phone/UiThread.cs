// The phone (stand-in for the Android device)'s UI thread: one thread, one work queue, counting the async void operations that run on it.
using System;
using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace SoldaVel.Phone
{
    public sealed class UiThread : SynchronizationContext, IDisposable
    {
        readonly BlockingCollection<(SendOrPostCallback callback, object state)> queue = new BlockingCollection<(SendOrPostCallback, object)>();
        readonly Thread thread;
        int queued, pending;
        long work;

        public UiThread(Action<Exception> onError, System.Globalization.CultureInfo culture = null)
        {
            OnError = onError;
            thread = new Thread(Loop) { IsBackground = true, Name = "UI thread" };
            if (culture != null)
            {
                thread.CurrentCulture = culture;
                thread.CurrentUICulture = culture;
            }
            thread.Start();
        }

        public Action<Exception> OnError { get; }
        public bool IsUiThread => Thread.CurrentThread == thread;
        public int Queued => Volatile.Read(ref queued);
        public int PendingOperations => Volatile.Read(ref pending);
        public long Work => Interlocked.Read(ref work);

        void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var item in queue.GetConsumingEnumerable())
            {
                try
                {
                    item.callback(item.state);
                }
                catch (Exception e)
                {
                    OnError?.Invoke(e);
                }
                finally
                {
                    Interlocked.Increment(ref work);
                    Interlocked.Decrement(ref queued);
                }
            }
        }

        /// <summary>
        /// After Dispose, a post is dropped silently, while the base SynchronizationContext would
        /// still queue it to the thread pool.
        /// </summary>
        public override void Post(SendOrPostCallback d, object state)
        {
            if (queue.IsAddingCompleted)
                return;
            Interlocked.Increment(ref queued);
            Interlocked.Increment(ref work);
            try
            {
                queue.Add((d, state));
            }
            catch (InvalidOperationException)
            {
                Interlocked.Decrement(ref queued);
            }
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsUiThread)
            {
                d(state);
                return;
            }
            if (queue.IsAddingCompleted)
                throw new ObjectDisposedException(nameof(UiThread));
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(s =>
                {
                    try { d(s); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                }, state);
                done.Wait();
            }
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        /// <summary>
        /// Returns this same context, where the base class returns a new one.
        /// </summary>
        public override SynchronizationContext CreateCopy() => this;
        /// <summary>
        /// The base class ignores these calls; here they are counted so PhoneDevice can tell that
        /// async void work is still running.
        /// </summary>
        public override void OperationStarted() => Interlocked.Increment(ref pending);
        public override void OperationCompleted() => Interlocked.Decrement(ref pending);

        public void Dispose()
        {
            queue.CompleteAdding();
        }
    }
}
