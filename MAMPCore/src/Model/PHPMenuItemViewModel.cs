namespace MAMPCore.Model
{
    /// <summary>
    /// One item of the PHP menu at the top of the control panel.
    /// </summary>
    public class PHPMenuItemViewModel
    {
    }
}
