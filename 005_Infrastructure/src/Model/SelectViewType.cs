namespace Infrastructure.Model
{
    /// <summary>
    /// The page or job a select command of the model asks the control panel to show
    /// (SelectViewAggregator).
    /// </summary>
    public enum SelectViewType
    {
        Apache,
        Nginx,
        MySQL,
        ChangeMySQLPassword,
        DynDNS,
        SMTP,
        Hosts,
        Ports,
        EditorSettings,
        PHPetc,
        AddPHPVersions,
        EditPHPIniTemplate,
        Perl,
        Python,
        Ruby,
        Memcached,
        Cloud,
        Extras,
        /// <summary>The window that creates a host's self-signed certificate.</summary>
        SSLCertificate
    }
}
