using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Controls;

using ICSharpCode.AvalonEdit.Highlighting.Xshd;
using ICSharpCode.AvalonEdit.Highlighting;
using Infrastructure.Services;
using MAMPCore.Model;
using ZENVOFEN.ViewModels;
using ZENVOFEN.ViewModels.Base;

namespace ZENVOFEN.Views
{
    /// <summary>
    /// Interaction logic for Editor.xaml: the control panel's editor page (shown in its content
    /// region, with the control panel's model as data context). Each file added gets a tab; the
    /// model's EditorItems lists the tabs' files and EditorPanelSelectedIndex the selected tab.
    /// </summary>
    public partial class Editor : UserControl
    {
        private readonly ObservableCollection<FileViewModel> files = new ObservableCollection<FileViewModel>();

        public Editor()
        {
            // Builds the window from its XAML; call first in the constructor.
            this.InitializeComponent();
            tabEditor.ItemsSource = files;
        }

        /// <summary>
        /// Opens the file in a tab of its own (or selects its tab when it is open already).
        /// </summary>
        public void AddTabItem(string filePath)
        {
            FileViewModel file = files.FirstOrDefault(f => f.FilePath == filePath);
            if (file == null)
            {
                file = new FileViewModel(filePath, SaveDocument, CloseDocument, null, null, null);
                files.Add(file);
                IModel data = DataContext as IModel;
                if (data != null) data.EditorItems.Add(new EditorMetaData { FilePath = filePath });
            }
            tabEditor.SelectedItem = file;
        }

        private void SaveDocument(FileViewModel fileToSave, bool saveAsFlag = false)
        {
            File.WriteAllText(fileToSave.FilePath, fileToSave.Document.Text);
            fileToSave.IsDirty = false;
        }

        private void CloseDocument(FileBaseViewModel fileToClose)
        {
            FileViewModel file = fileToClose as FileViewModel;
            if (file == null) return;
            if (file.IsDirty)
            {
                System.Windows.MessageBoxResult result = System.Windows.MessageBox.Show(
                    string.Format("Save changes for file '{0}'?", file.FileName), "Save file", System.Windows.MessageBoxButton.YesNoCancel);
                if (result == System.Windows.MessageBoxResult.Cancel) return;
                if (result == System.Windows.MessageBoxResult.Yes) SaveDocument(file);
            }
            int index = files.IndexOf(file);
            files.Remove(file);
            IModel data = DataContext as IModel;
            if (data != null && index >= 0 && index < data.EditorItems.Count) data.EditorItems.RemoveAt(index);
        }
    }
}
