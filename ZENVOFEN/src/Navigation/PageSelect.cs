namespace ZENVOFEN.Navigation
{
    /// <summary>
    /// The pages that NavigationManager shows in the main region.
    /// </summary>
    public enum PageSelect
    {
        Hosts,
        Ports,
        Editor,
        EditorSettings,
        Apache,
        Nginx,
        MySQL,
        PHPLang,
        PythonLang,
        PerlLang,
        RubyLang,
        DynDNS,
        SMTP
    }
}
