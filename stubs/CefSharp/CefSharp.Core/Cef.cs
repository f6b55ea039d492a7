// Stand-in for CefSharp.Cef (CefSharp.Core.dll): initialisation, shutdown and the CEF UI thread, here one plain worker thread.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CefSharp
{
    /// <summary>The settings Cef.Initialize takes; the stand-in has no engine to give them to.</summary>
    public class CefSettings
    {
        public string CachePath { get; set; }

        public int RemoteDebuggingPort { get; set; }

        public bool MultiThreadedMessageLoop { get; set; }

        public bool WindowlessRenderingEnabled { get; set; }
    }

    /// <summary>
    /// The CEF UI thread starts with Initialize or with the first use of UIThreadTaskFactory (the
    /// browsers raise their events on it) and ends with Shutdown.
    /// </summary>
    public static class Cef
    {
        private static readonly object Gate = new object();
        private static UiThreadScheduler uiThread;
        private static IBrowserProcessHandler processHandler;

        public static bool IsInitialized { get; private set; }

        public static TaskFactory UIThreadTaskFactory
        {
            get
            {
                lock (Gate)
                {
                    if (uiThread == null) uiThread = new UiThreadScheduler();
                    return new TaskFactory(CancellationToken.None, TaskCreationOptions.None, TaskContinuationOptions.None, uiThread);
                }
            }
        }

        public static bool Initialize(CefSettings settings)
        {
            return Initialize(settings, true, null);
        }

        /// <summary>Tells browserProcessHandler, on the UI thread, that the context is ready. False when already initialised.</summary>
        public static bool Initialize(CefSettings settings, bool performDependencyCheck, IBrowserProcessHandler browserProcessHandler)
        {
            lock (Gate)
            {
                if (IsInitialized) return false;
                IsInitialized = true;
                processHandler = browserProcessHandler;
            }
            if (browserProcessHandler != null) UIThreadTaskFactory.StartNew(browserProcessHandler.OnContextInitialized).Wait();
            return true;
        }

        public static bool CurrentlyOnThread(CefThreadIds threadId)
        {
            UiThreadScheduler current = uiThread;
            return threadId == CefThreadIds.TID_UI && current != null && current.IsCurrentThread;
        }

        /// <summary>Ends the UI thread once the work queued on it is done, and disposes the process handler.</summary>
        public static void Shutdown()
        {
            UiThreadScheduler ending;
            IBrowserProcessHandler handler;
            lock (Gate)
            {
                ending = uiThread;
                handler = processHandler;
                uiThread = null;
                processHandler = null;
                IsInitialized = false;
            }
            if (ending != null) ending.Complete();
            if (handler != null) handler.Dispose();
        }

        /// <summary>Runs queued tasks one after another on its own background thread.</summary>
        private sealed class UiThreadScheduler : TaskScheduler
        {
            private readonly BlockingCollection<Task> queue = new BlockingCollection<Task>();
            private readonly Thread thread;

            public UiThreadScheduler()
            {
                thread = new Thread(() =>
                {
                    foreach (Task task in queue.GetConsumingEnumerable()) TryExecuteTask(task);
                }) { IsBackground = true, Name = "CEF UI (stand-in)" };
                thread.Start();
            }

            public bool IsCurrentThread
            {
                get { return Thread.CurrentThread == thread; }
            }

            public override int MaximumConcurrencyLevel
            {
                get { return 1; }
            }

            public void Complete()
            {
                queue.CompleteAdding();
            }

            protected override void QueueTask(Task task)
            {
                queue.Add(task);
            }

            protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
            {
                return IsCurrentThread && TryExecuteTask(task);
            }

            protected override IEnumerable<Task> GetScheduledTasks()
            {
                return queue.ToArray();
            }
        }
    }
}
