/*
 * Settings page whose content is defined entirely in its XAML; the code only loads that markup
 * when it is constructed.
 */
using System.Windows.Controls;
using ZENVOFEN.UserControls;
using UserControl = System.Windows.Controls.UserControl;


namespace ZENVOFEN.Pages
{
    /// <summary>
    /// Interaktionslogik für EditorSettingsPage.xaml
    /// </summary>
    public partial class EditorSettingsPage : UserControl
    {
        public EditorSettingsPage()
        {
            InitializeComponent();
        }
    }
}
