/*
 * Declares a test window derived from WindowBase whose constructor only runs InitializeComponent.
 * Everything it shows and does therefore comes from its markup and whatever WindowBase supplies,
 * with no logic of its own here.
 */
using ZENVOFEN.Controls;
using ZENVOFEN.Properties;
using System.Dynamic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Resources;
using MAMPCore;
using MAMPCore.Settings;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Windows.Forms;
using ComboBox = System.Windows.Controls.ComboBox;
using TextBox = System.Windows.Controls.TextBox;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using UserControl = System.Windows.Controls.UserControl;

namespace ZENVOFEN.Windows
{
    /// <summary>
    /// Interaction logic for TestWindow.xaml
    /// </summary>
    public partial class TestWindow : WindowBase
    {
        public TestWindow()
        {
            InitializeComponent();
        }
    }
}
