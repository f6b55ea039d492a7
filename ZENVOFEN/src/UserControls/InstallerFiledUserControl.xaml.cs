/*
 * A labelled folder field for an installer that exposes a description label, a package label, a
 * main text box and a selected-path label as string properties. A button opens a folder browser
 * that starts in the directory derived from the selected path, or at the default path when nothing
 * is selected. A chosen folder is written into the main text box only when it lies under that
 * starting path.
 */
using Prism.Events;
using Prism.Modularity;
using Prism.Regions;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using MAMPCore.Utility;
using ZENVOFEN.Properties;
using UserControl = System.Windows.Controls.UserControl;


namespace ZENVOFEN.UserControls
{
    /// <summary>
    /// Interaktionslogik für InstallerFiledUserControl.xaml
    /// </summary>
    public partial class InstallerFiledUserControl : UserControl
    {
        /// <summary>
        /// Each registration is named after the CLR wrapper below it, and those wrappers read and
        /// write the child controls directly.
        /// </summary>
        public static DependencyProperty DescriptionProperty = DependencyProperty.Register("UserControllblDescription", typeof(string), typeof(InstallerFiledUserControl));
        /// <summary>
        /// The main text defaults to an empty string and binds two-way by default, so a binding on
        /// it can carry the chosen folder back.
        /// </summary>
        public static DependencyProperty ValueProperty = DependencyProperty.Register("UserControltxtMainText", typeof(string), typeof(InstallerFiledUserControl), new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static DependencyProperty DescriptionPackageProperty = DependencyProperty.Register("UserControllblDescriptionPackage", typeof(string), typeof(InstallerFiledUserControl));
        public static DependencyProperty SelectedPathProperty = DependencyProperty.Register("UserControlSelectedPath", typeof(string), typeof(InstallerFiledUserControl));
        public static DependencyProperty DefaultPathProperty = DependencyProperty.Register("UserControlDefaultPath", typeof(string), typeof(InstallerFiledUserControl));

        private string defaultPath { get; set; }

        public InstallerFiledUserControl()
        {
            InitializeComponent();
        }

        public string UserControllblDescription
        {
            get { return lblDescription.Text; }
            set { lblDescription.Text = value; }
        }

        public string UserControltxtMainText
        {
            get { return txtMainText.Text; }
            set { txtMainText.Text = value; }
        }

        public string UserControllblDescriptionPackage
        {
            get { return lblDescriptionPackage.Text; }
            set { lblDescriptionPackage.Text = value; }
        }

        /// <summary>
        /// Returns null rather than an empty string when the label has no content, which makes the
        /// click handler fall back to the default path.
        /// </summary>
        public string UserControlSelectedPath
        {
            get
            {
                if (lblselectedPath.Content != null)
                    return lblselectedPath.Content.ToString();
                return null;
            }
            set { lblselectedPath.Content = value; }
        }

        public string UserControlDefaultPath
        {
            get { return defaultPath; }
            set { defaultPath = value; }
        }

        private void btnChooseFolder_Click(object sender, RoutedEventArgs e)
        {
            string path = string.Empty;
            if (string.IsNullOrEmpty(UserControlSelectedPath))
            {
                path = UserControlDefaultPath;
            }
            else
            {
                path = FileManager.GetDirectoryPath(UserControlSelectedPath, null);
            }

            OpenFileDialogAndCheckPath(path);
        }

        /// <summary>
        /// Returns true only when the folder picked in this call lies under basepath; a folder
        /// outside it shows a warning and reopens the dialog, and this call then returns false
        /// whatever the reopened dialog gives.
        /// </summary>
        private bool OpenFileDialogAndCheckPath(string basepath)
        {
            FolderBrowserDialog dlg = new FolderBrowserDialog();
            dlg.Description = ZENVOFEN.Properties.Resources.ExtrasInstall_LocationDescription;
            dlg.SelectedPath = basepath;

            DialogResult result = dlg.ShowDialog();

            if (result == DialogResult.OK)
            {
                // The check is a plain, case-sensitive prefix test: with basepath C:\MAMP,
                // C:\MAMP\htdocs passes and D:\www is refused.
                if (!dlg.SelectedPath.StartsWith(basepath))
                {
                    System.Windows.MessageBox.Show(ZENVOFEN.Properties.Resources.ExtrasInstall_LocationError,
                        ZENVOFEN.Properties.Resources.ExtrasInstall_LocationErrorCaption, MessageBoxButton.OK, MessageBoxImage.Warning);
                    OpenFileDialogAndCheckPath(basepath);
                    return false;
                }
                else
                {
                    UserControltxtMainText = dlg.SelectedPath;
                    return true;
                }
            }
            return false;
        }
    }
}
