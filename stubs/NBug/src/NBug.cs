// Stand-in for NBug: settings, their enums, and the unhandled-exception handlers, which only log the exception.
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows.Threading;

namespace NBug.Enums
{
    public enum StoragePath
    {
        IsolatedStorage
    }

    public enum UIMode
    {
        Full
    }
}

namespace NBug
{
    public static class Settings
    {
        // Where reports are kept: IsolatedStorage is the user's isolated store of this assembly.
        public static Enums.StoragePath StoragePath { get; set; } = Enums.StoragePath.IsolatedStorage;

        // Kept as set; the stand-in shows no report window.
        public static Enums.UIMode UIMode { get; set; } = Enums.UIMode.Full;
    }

    // Event handlers for AppDomain.UnhandledException and Application.DispatcherUnhandledException.
    // They append the exception to NBug.log in the storage and leave its handling to the others.
    public static class Handler
    {
        public static void UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Log(e.ExceptionObject);
        }

        public static void DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            Log(e.Exception);
        }

        static void Log(object exception)
        {
            try
            {
                using (var store = IsolatedStorageFile.GetUserStoreForAssembly())
                using (var stream = new IsolatedStorageFileStream("NBug.log", FileMode.Append, FileAccess.Write, store))
                using (var writer = new StreamWriter(stream))
                {
                    writer.WriteLine(DateTime.Now.ToString("o") + " " + exception);
                }
            }
            catch
            {
                // A crash log that cannot be written must not raise a second exception.
            }
        }
    }
}
