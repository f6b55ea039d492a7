namespace ZENVOFEN.Model
{
    /// <summary>
    /// The data of the browser window: the address it shows.
    /// </summary>
    public class BrowserControl
    {
        public string Url { get; set; }
    }
}
