/*
 * Watches a directory and, while the model reports the MySQL server as Running and monitoring is
 * enabled, turns each created, renamed, deleted or changed event into a timestamp in a shared
 * concurrent queue. The first event queued while IsWorking is false sets IsWorking under a write
 * lock and starts one background task. That task runs the supplied update delegate and passes it
 * this watcher, so the delegate can read the queue through GetCount or ShouldICheck. Events that
 * arrive while IsWorking is true are only queued.
 */
using System;
using System.Linq;
using System.Collections.Concurrent;
using System.IO;
using System.Timers;
using System.Threading;
using Logger;
using Infrastructure.Services;
using System.Threading.Tasks;
using MAMPCore.Model;

namespace ZENVOFEN.Utility
{
    public class MySQLDatabaseQueueWatcher
    {
        private FileSystemWatcher fileSystemWatcher { get; set; }
        private AppHelper.HandleRequestMySQLDatabaseQueueWatcher updateDatabase { get; set; }
        /// <summary>
        /// Holds one timestamp per accepted file event; the code reads only its count and never
        /// reads the values.
        /// </summary>
        private ConcurrentQueue<DateTime> FileEvents = new System.Collections.Concurrent.ConcurrentQueue<DateTime>();
        /// <summary>
        /// Makes the check and set of IsWorking in setWorking atomic, so file callbacks racing on
        /// different threads start only one task for each change from idle to working.
        /// </summary>
        private ReaderWriterLockSlim cacheLock = new ReaderWriterLockSlim();
        private LoggerToFile log { get; set; }
        public bool IsWorking { get; set; }
        private bool enabledMonitoring { get; set; }
        private string path { get; set; }
        private IModel data { get; set; }

        public MySQLDatabaseQueueWatcher(IModel data, string path, LoggerToFile log, AppHelper.HandleRequestMySQLDatabaseQueueWatcher updateDatabase)
        {
            this.path = path;
            this.data = data;
            this.log = log;
            this.updateDatabase = updateDatabase;
            this.enabledMonitoring = true;

            // A missing model is only logged. Construction carries on and the file event handlers
            // then drop every event.
            if (this.data == null)
            {
                log.Add2Log("E", "Critical error - no app data is available.");
            }

            MonitorDirectory(path);
        }

        /// <summary>
        /// Returns true only when it started a task. For example, with IsWorking false,
        /// setWorking(true) sets it, starts DatabaseUpdate and returns true, and a second call
        /// returns false. setWorking(false) while working empties the queue before clearing the
        /// flag.
        /// </summary>
        private bool setWorking(bool working)
        {
            cacheLock.EnterWriteLock();
            try
            {
                if (working && !this.IsWorking)
                {

                    this.IsWorking = working;
                    // The task is only scheduled here, so it may run after the lock is released
                    // and after more events have been queued.
                    Task.Factory.StartNew(() => { DatabaseUpdate(this); });
                    return true;
                }
                else if (!working && this.IsWorking)
                {
                    System.Diagnostics.Debug.WriteLine("---------------Clear event! {0}", FileEvents.Count);
                    FileEvents.Clear();
                    this.IsWorking = working;
                }
                return false;

            }
            finally
            {
                cacheLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Writes start and finish log lines around the delegate; if the delegate is null, only the
        /// log lines are written.
        /// </summary>
        private void DatabaseUpdate(MySQLDatabaseQueueWatcher obj)
        {
            this.log.Add2Log("I", "MySQL watch: Database collection update started.");
            System.Diagnostics.Debug.WriteLine("---------------Working start! {0}", FileEvents.Count);
            if (updateDatabase != null)
                updateDatabase(obj);
            System.Diagnostics.Debug.WriteLine("---------------Working End! {0}", FileEvents.Count);
            this.log.Add2Log("I", "MySQL watch: Database collection update finished.");
        }

        /// <summary>
        /// Queues before calling setWorking, so a task started by this call sees at least this
        /// event in the count.
        /// </summary>
        public void AddToWatcher(DateTime dt)
        {
            FileEvents.Enqueue(dt);
            setWorking(true);
        }

        public int GetCount()
        {
            return FileEvents.Count;
        }

        private void MonitorDirectory(string path)
        {
            log.Add2Log("I", "Starting mysql data files watcher.");
            this.fileSystemWatcher = new FileSystemWatcher();
            this.fileSystemWatcher.Path = path;
            // A broad filter means one file write can raise several Changed events, and each one
            // queues its own timestamp.
            this.fileSystemWatcher.NotifyFilter = NotifyFilters.DirectoryName | NotifyFilters.FileName | NotifyFilters.LastWrite | NotifyFilters.LastAccess| NotifyFilters.Size | NotifyFilters.Attributes | NotifyFilters.CreationTime | NotifyFilters.Security;
            this.fileSystemWatcher.Created += new FileSystemEventHandler(FileSystemWatcher_Created);
            this.fileSystemWatcher.Renamed += new RenamedEventHandler(FileSystemWatcher_Renamed);
            this.fileSystemWatcher.Deleted += new FileSystemEventHandler(FileSystemWatcher_Deleted);
            this.fileSystemWatcher.Changed += new FileSystemEventHandler(fileSystemWatcher_Changed);
            // FileSystemWatcher raises its events on thread-pool threads, which is why the queue
            // is concurrent and the flag change is locked.
            this.fileSystemWatcher.EnableRaisingEvents = true;
        }

        private void fileSystemWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            // The null check comes first so the server lookup is never made on a missing model.
            // The same guard is repeated in all four handlers.
            if (data != null && data.ActiveServers[(int)ServerNames.MySQL].serverstate == ServerState.Running && enabledMonitoring)
            {
                System.Diagnostics.Debug.WriteLine("Changed");
                AddToWatcher(System.DateTime.Now);
            }
        }

        private void FileSystemWatcher_Deleted(object sender, FileSystemEventArgs e)
        {
            if (data != null && data.ActiveServers[(int)ServerNames.MySQL].serverstate == ServerState.Running && enabledMonitoring)
            {
                System.Diagnostics.Debug.WriteLine("Deleted");
                AddToWatcher(System.DateTime.Now);
            }
        }

        private void FileSystemWatcher_Renamed(object sender, RenamedEventArgs e)
        {
            if (data != null && data.ActiveServers[(int)ServerNames.MySQL].serverstate == ServerState.Running && enabledMonitoring)
            {
                System.Diagnostics.Debug.WriteLine("Renamed");
                AddToWatcher(System.DateTime.Now);
            }
        }

        private void FileSystemWatcher_Created(object sender, FileSystemEventArgs e)
        {

            if (data != null && data.ActiveServers[(int)ServerNames.MySQL].serverstate == ServerState.Running && enabledMonitoring)
            {
                System.Diagnostics.Debug.WriteLine("Created");
                AddToWatcher(System.DateTime.Now);
            }
        }

        /// <summary>
        /// Affects only the handlers' guard; the FileSystemWatcher keeps raising events either way.
        /// </summary>
        public void EnableMonitoring()
        {
            log.Add2Log("I", "Enabled monitoring of mysql database folder.");
            this.enabledMonitoring = true;
        }
        public void DisableMonitoring()
        {
            log.Add2Log("I", "Disabled monitoring of mysql database folder.");
            this.enabledMonitoring = false;
        }

        /// <summary>
        /// True when at least one event is still queued.
        /// </summary>
        public bool ShouldICheck()
        {
            if (this.GetCount() > 0)
                return true;
            return false;
        }
    }

    static class ConcurrentQueueExtensions
    {
        /// <summary>
        /// Drains the queue with TryDequeue until it is empty, so items enqueued by other threads
        /// during the loop may also be removed.
        /// </summary>
        public static void Clear<T>(this ConcurrentQueue<T> queue)
        {
            T item;
            while (queue.TryDequeue(out item)) ;
        }
    }
}
