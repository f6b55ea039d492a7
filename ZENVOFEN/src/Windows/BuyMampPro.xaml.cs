/*
 * Code-behind for a WPF window whose constructor loads the layout defined in its XAML.
 */
using MahApps.Metro.Controls;
using System.Net.Mail;
using System.Windows;
using System.Windows.Controls;

namespace ZENVOFEN.Windows
{
    /// <summary>
    /// Interaction logic for BuyMampPro.xaml
    /// </summary>
    public partial class BuyMampPro : Window
    {
        public BuyMampPro()
        {
            // Named XAML elements stay null until this call builds them.
            InitializeComponent();
        }
    }
}
