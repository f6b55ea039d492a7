namespace ZENVOFEN.Model
{
    /// <summary>
    /// The kinds of new file the editor creates from its templates.
    /// </summary>
    public enum FileAppType
    {
        PHP,
        HTML,
        CSS,
        JAVASCRIPT,
        PERL,
        PYTHON,
        RUBY,
        TXT
    }
}
