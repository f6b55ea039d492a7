using System.Windows;
using System.Windows.Controls;

using MAMPCore.Utility;
using MAMPCore.Model;
using MAMPCore.Settings;
using System.Management;
using System.Security.Principal;
using Microsoft.Win32;
using System.Windows.Threading;

using Infrastructure.Services;
using Prism.Commands;
using Prism.Events;
using Prism.Modularity;
using Prism.Regions;
using Prism.Mef.Modularity;
using ModuleApache;
using ModuleMySQL;
using ModulePHP;
using ModulePython;
using ModulePerl;
using ModuleRuby;
using ModulePorts;
using MahApps.Metro;
using ModuleHosts;
using System.Security.Cryptography;

using System.ServiceProcess;

using CefSharp;
using System.Windows.Controls.Primitives;
using ZENVOFEN.Properties;
using WinForms = System.Windows.Forms;
using System.Net.NetworkInformation;


namespace ZENVOFEN.Windows
{
    /// <summary>
    /// Interaction logic for StartWindow.xaml
    /// </summary>
    public partial class StartWindow : WindowBase
    {
        /// <summary>
        /// This constructor calls InitializeComponent, so the XAML content is
        /// loaded when the window is built this way.
        /// </summary>
        public StartWindow()
        {
            InitializeComponent();
        }
    }
}
