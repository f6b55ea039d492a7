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
        // The jobs and windows that the model's other select commands name.
        StartOrStopServers,
        WebStart,
        Editor,
        OpenHostInBrowser,
        SSLCertificate,
        SSLKey,
        SSLChainCertificate,
        SSLCreateCertificate,
        MAMPPorts,
        StandardPorts,
        ExchangePorts,
        FindFreePorts,
        DBDirectory,
        PHPMyAdmin,
        Overview
    }
}
