namespace MAMPCore.Model
{
    /// <summary>
    /// A security option of the mail relay: its id and the name shown for it.
    /// </summary>
    public class SMTPAuthType
    {
        public int id { get; set; }

        public string name { get; set; }
    }
}
