/*
 * A window with no behaviour of its own beyond loading its XAML and setting a title built from the
 * formatted app version.
 */
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json;
using MAMPCore.Model;
using MAMPCore.Utility;
using MAMPCore.Settings;
using MahApps.Metro.Controls;

namespace ZENVOFEN.Windows
{
    public partial class PHPVersionAdd : MetroWindow
    {
        

        public PHPVersionAdd()
            : base()
        {
            InitializeComponent();

            Title = "Additional PHP Versions for MAMP PRO " + Settings.GetAppVersionFormated();
        }

    }
}
