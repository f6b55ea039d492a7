using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Xml.Serialization;
using ZENVOFEN.Controls;
using Xceed.Wpf.Toolkit;
using Infrastructure.Model;
using Infrastructure.Services;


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

        /// <summary>
        /// The page's buttons hand their jobs to the model's commands, as the PHP view's do: the
        /// PHP log, the selected host's phpinfo page and the PHP versions of the repository.
        /// </summary>
        private void PHPLogOpen_Click(object sender, RoutedEventArgs e)
        {
            Infrastructure.Services.Model data = DataContext as Infrastructure.Services.Model;
            if (data != null) data.OpenPHPLogCommand.Execute(null);
        }

        private void phpWebInfo_Click(object sender, RoutedEventArgs e)
        {
            IModel data = DataContext as IModel;
            if (data != null) data.OpenPHPInfoPageCommand.Execute(data.SelectedVirtualHost);
        }

        private void phpAddVersion_Click(object sender, RoutedEventArgs e)
        {          
            IModel data = DataContext as IModel;
            if (data != null) data.AddPHPVersionsCommand.Execute(SelectViewType.AddPHPVersions);
        }
    }
}
