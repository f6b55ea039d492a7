using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Xml.Serialization;
using ZENVOFEN.Controls;
using Xceed.Wpf.Toolkit;


namespace ZENVOFEN.Pages
{
    /// <summary>
    /// Interaction logic for PhpPage.xaml
    /// </summary>
    public partial class PHPPage
    {
        /// <summary>
        /// The base class comes from the XAML root, a UserControl; handler names here must match
        /// its Click attributes.
        /// </summary>
        public PHPPage()
        {
            InitializeComponent();
        }

        private void openXdc_Click_1(object sender, RoutedEventArgs e)
        {
        }
 
        private void PHPLogChooseDir_Click(object sender, RoutedEventArgs e)
        {
        }

        private void PHPLogOpen_Click(object sender, RoutedEventArgs e)
        {
        }

        private void phpWebInfo_Click(object sender, RoutedEventArgs e)
        {
        }

        private void phpAddVersion_Click(object sender, RoutedEventArgs e)
        {          
        }
    }
}
