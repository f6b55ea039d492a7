using System;
using System.Windows;
using MAMPCore.Model;
using Prism.Events;

namespace ZENVOFEN.Services
{
    /// <summary>
    /// Keeps the editor windows that the control panel opens, one per host.
    /// </summary>
    public interface IWindowManager
    {
        /// <summary>
        /// Opens (or brings forward) a window of the given type for the host, served on the port.
        /// </summary>
        void CreateWindow(Type windowType, VirtualHosts host, int port, IEventAggregator eventAggregator);

        /// <summary>
        /// True when any open editor window holds a document with unsaved changes.
        /// </summary>
        bool CheckIfAnyFileIsDirty();

        /// <summary>
        /// The first editor window holding an unsaved document, or null.
        /// </summary>
        Window GetFirstWindowUnsaved();

        void SaveAllDocuments();

        void UnloadAllWindows();
    }
}
