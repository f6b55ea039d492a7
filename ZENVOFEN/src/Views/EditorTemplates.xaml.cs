/*
 * Edits a template file in a window through a FileViewModel that is loaded from the path, is the
 * DataContext and gets SaveDocument and CloseDocument as its save and close callbacks. Unsaved
 * edits are caught in two places: CloseDocument, when the close request comes through the view
 * model, and the Closing handler, whenever the window closes. Each offers Yes to save, No to
 * discard and Cancel to stay. Every save writes the editor text over the file, clears the dirty
 * flag and sets templateSaved, which stays readable through its public property after the window
 * closes.
 */
using MahApps.Metro.Controls;
using MAMPCore.Utility;

using ZENVOFEN.ViewModels;
using ZENVOFEN.ViewModels.Base;
using Infrastructure.Services;
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;

namespace ZENVOFEN.Views
{

    public partial class EditorTemplates : MetroWindow
    {
        private IModel data { get; set; }
        private FileViewModel vmData { get; set; }
        private string filepath { get; set; }
        private NetworkHelper.HandleRequestInBoolOutVoid handleClosing { get; set; }
        /// <summary>
        /// Set only by the save made from the Closing prompt, whereas templateSaved is set by every
        /// save path.
        /// </summary>
        public bool IsTextSaved { get; set; }
        public bool templateSaved { get; set; }

        public EditorTemplates(IModel data, string filepath, NetworkHelper.HandleRequestInBoolOutVoid closingHandle)
        {
            InitializeComponent();
            this.data = data;
 

            this.filepath = filepath;
            this.templateSaved = false;
           

            this.vmData = new FileViewModel(SaveDocument, CloseDocument, null, null, null);
            this.vmData.SetFilePathOut(this.filepath, false);
            this.DataContext = this.vmData;

            this.Closing += EditorTemplates_Closing;
            this.handleClosing = closingHandle;

        }

        private void EditorTemplates_Closing(object sender, CancelEventArgs e)
        {
            var fileText = FileManager.LoadTextFromFile(this.filepath);

            if (this.vmData.IsDirty)
            {
              
                    MessageBoxResult result = System.Windows.MessageBox.Show(ZENVOFEN.Properties.Resources.Template_SaveWarning, ZENVOFEN.Properties.Resources.Template_TemplateEdit, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);

                    // Cancel sets e.Cancel to keep the window open; Yes writes the text before the
                    // close goes ahead; No lets the window close and the edits are lost.
                    if (result == MessageBoxResult.Cancel)
                    {
                        e.Cancel = true;
                    }
                    else if (result == MessageBoxResult.Yes)
                    {
                        this.savetextdata();
                    }
               
            }

        }

        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);

        }



        private void savetextdata()
        {
            string text = vmData.Document.Text;
            System.IO.File.WriteAllText(filepath, text);
            this.vmData.IsDirty = false;
            this.IsTextSaved = true;
            templateSaved = true;
        }

        private void CloseDocument(FileBaseViewModel fileToCloseArg)
        {
            FileViewModel fileToClose = fileToCloseArg as FileViewModel;
            if (fileToClose != null)
            {
                if (fileToClose.IsDirty)
                {
                    MessageBoxResult result = System.Windows.MessageBox.Show(String.Format("Save changes for file '{0}'?", fileToClose.FileName), "Save file", MessageBoxButton.YesNoCancel);
                    // Cancel returns before Close, so the window stays open; after Yes,
                    // SaveDocument has cleared vmData.IsDirty, so the Closing handler fired by
                    // Close below does not prompt again.
                    if (result == MessageBoxResult.Cancel) return;
                    if (result == MessageBoxResult.Yes) { SaveDocument(fileToClose, false); this.templateSaved = true; }
                }
            }

            this.Close();

        }

        private void SaveDocument(FileViewModel fileToSave, bool saveAsFlag = false)
        {
            // File.WriteAllText replaces the whole file with the document text, creating the file
            // if it does not exist.
            File.WriteAllText(fileToSave.FilePath, fileToSave.Document.Text);
            this.templateSaved = true;
            this.vmData.IsDirty = false;
        }
    }
}
