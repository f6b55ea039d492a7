using System;

namespace MAMPCore.Model
{
    /// <summary>
    /// One line of a started program's output, as ProcessStartHelper hands it on while the
    /// program runs.
    /// </summary>
    public class ProcessEventArgs : EventArgs
    {
        public string message { get; set; }

        public ProcessEventArgs(string msg)
        {
            message = msg;
        }
    }
}
