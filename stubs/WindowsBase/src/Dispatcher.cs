// Stand-in for System.Windows.Threading.Dispatcher: runs delegates on the thread that owns it through that thread's SynchronizationContext (the WinForms one).
using System.Runtime.ExceptionServices;
using System.Threading;

namespace System.Windows.Threading
{
    /// <summary>
    /// One per thread, made when CurrentDispatcher is first read there. It keeps the thread and
    /// the SynchronizationContext current on it at that moment; under WinForms that is the
    /// WindowsFormsSynchronizationContext, whose Send runs a delegate on the UI thread through
    /// the message loop. Invoke from another thread waits until the delegate has run there and
    /// rethrows its exception; on the owning thread, or when the thread had no context, the
    /// delegate runs directly.
    /// </summary>
    public sealed class Dispatcher
    {
        [ThreadStatic]
        private static Dispatcher current;

        private readonly Thread thread;
        private readonly SynchronizationContext context;

        private Dispatcher()
        {
            thread = Thread.CurrentThread;
            context = SynchronizationContext.Current;
        }

        public static Dispatcher CurrentDispatcher
        {
            get
            {
                if (current == null)
                    current = new Dispatcher();
                return current;
            }
        }

        public void Invoke(Action callback)
        {
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));

            if (Thread.CurrentThread == thread || context == null)
            {
                callback();
                return;
            }

            Exception error = null;
            context.Send(_ =>
            {
                try
                {
                    callback();
                }
                catch (Exception e)
                {
                    error = e;
                }
            }, null);
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }
    }
}
