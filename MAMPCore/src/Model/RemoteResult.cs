namespace MAMPCore.Model
{
    /// <summary>
    /// The outcome of a remote operation: its kind (0 publish, 1 import, 2 check and validate,
    /// 3 detection of the remote document root) and the message, with optional detail, that the
    /// user is shown when it failed.
    /// </summary>
    public class RemoteResult
    {
        public int typeRemote { get; set; }

        public string Message { get; set; }

        public string MessageDetail { get; set; }
    }
}
