using MAMPCore.Model;

namespace ZENVOFEN.Views
{
    /// <summary>
    /// The control panel's part of the code editor: a host chosen for the editor in the hosts list
    /// or in the hosts overview opens its editor window.
    /// </summary>
    public partial class ControlPanel : WindowBase
    {
        private void ItemSelectedInDataGrid(VirtualHosts host)
        {
            if (host != null) OpenEditorWithVirtualHost(host);
        }

        private void OverviewOpenHostInEditor(VirtualHosts host)
        {
            if (host != null) OpenEditorWithVirtualHost(host);
        }
    }
}
