namespace MAMPCore.Model
{
    /// <summary>
    /// A section of the control panel's settings list (Hosts, Ports, Editor) with its icon file.
    /// </summary>
    public class SettingsSectionMAMPPRO
    {
        public string SettingsName { get; set; }

        public string SettingsIcon { get; set; }
    }
}
