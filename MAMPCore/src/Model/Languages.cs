namespace MAMPCore.Model
{
    /// <summary>
    /// A language of the control panel's languages list (PHP, Python, Perl, Ruby) with its icon
    /// file.
    /// </summary>
    public class Languages
    {
        public string LanguageName { get; set; }

        public string LanguageIcon { get; set; }
    }
}
