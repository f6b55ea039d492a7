/*
 * Sets up a scrap pad window. Once its content is first rendered, the editor gets word wrap, the
 * path of a data file in the current user's scrap pad folder, and a new document. That document
 * holds the file's text, or a fixed greeting when the file does not exist.
 */
using MAMPCore.Settings;
using MAMPCore.Utility;
using ZENVOFEN.Controls;
using System.Windows;
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.Highlighting;
using MAMPCore;

namespace ZENVOFEN.Windows
{
    public partial class ScrapPadWindow : WindowBase
    {
        public ScrapPadWindow()
        {
            InitializeComponent();
        }

        protected override void OnContentRendered(System.EventArgs e)
        {
            base.OnContentRendered(e);

            this.MyTextEditorNew.WordWrap = true;

            string destFolder = Settings.GetCurrentUserScrapPadWindowFolder();
            // The folder and the file name are joined by plain string concatenation, and no
            // separator is added here.
            string fullFileNameLocal = destFolder + Constants.ScrapPadDataFileName;

            this.MyTextEditorNew.ScrapPadFileName = fullFileNameLocal;

            if (FileManager.FileExists(fullFileNameLocal))
            {
                string text = FileManager.LoadTextFromFile(fullFileNameLocal);

                MyTextEditorNew.Document = new ICSharpCode.AvalonEdit.Document.TextDocument(text);
            }
            else
            {
                string text = "Drag as many text here as you want, and drag them back into your texts if needed.\n\n Forget about the clipboard, think Scrap Pad!";
                MyTextEditorNew.Document = new ICSharpCode.AvalonEdit.Document.TextDocument(text);
            }

        }

    }
}
