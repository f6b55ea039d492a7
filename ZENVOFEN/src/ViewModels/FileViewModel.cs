/*
 * Backs one open editor document. It loads a file's text into an AvalonEdit TextDocument, picks
 * syntax highlighting from the file extension, and exposes bindable editor settings, find/replace
 * state and commands. Save, Save As, close, open-location and properties actions are not done
 * here; they are passed to handler delegates that the workspace supplies at construction. Find,
 * replace and print requests reach the view by changing string properties, with a tick or GUID
 * suffix so that each request counts as a change. Dropped files that exist are handed to the
 * workspace to open. The workspace field must be set before FilePath, because loading uses its
 * language menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using ZENVOFEN.Commands;
using System.Windows.Media;

using System.IO;
using ZENVOFEN.ViewModels.Base;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Highlighting;
using Prism.Commands;
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.Utils;
using MAMPCore.Model;
using MAMPCore.Utility;
using ZENVOFEN.Edit.Languages;
using ZENVOFEN.Views;
using GongSolutions.Wpf.DragDrop;
using System.Windows;
using System.Text;

namespace ZENVOFEN.ViewModels
{
    /// <summary>
    /// Implements IDropTarget so that files dropped onto the editor are opened as further documents
    /// through the workspace.
    /// </summary>
    public class FileViewModel : FileBaseViewModel, IDropTarget
    {
        /// <summary>
        /// These are delegates supplied by the workspace. Each command invokes its handler only
        /// when the handler is non-null, so a missing handler makes that command do nothing.
        /// </summary>
        private Workspace.SaveHandler saveHandler;
        private Workspace.CloseHandler closeHandler;
        private Workspace.OpenFilePropertiesHandler openFilePropertiesHandler;
        private Workspace.OpenFileLocationSingleItemHandler openFileLocationOfSingleItem;

        /// <summary>
        /// The owning workspace. It provides the language menu, editor highlighting changes and
        /// opening of dropped files. EditorLanguageSelected and Drop need it to be non-null.
        /// </summary>
        private Workspace workspace;

        private string _filePath = null;
        public override string FilePath
        {
            get { return _filePath; }
            // The protected setter goes through SetFilePathOut without the share override. The
            // file is therefore opened with FileShare.Read, and the open throws IOException if
            // another process has the file open for writing.
            protected set { SetFilePathOut(value,false); }
        }

        /// <summary>
        /// Public entry for replacing the path. It behaves like the protected setter, including not
        /// reloading when the path is unchanged.
        /// </summary>
        public void SetFilePath(string filePath)
        {
            FilePath = filePath;
        }
        /// <summary>
        /// Sets the path and, when the file exists, reloads the text, highlighting and editor flags
        /// from disk. An unchanged path does nothing, so setting the same path again never reloads.
        /// With overrideFileShare true, the file is opened with Read access and ReadWrite
        /// sharing.
        /// </summary>
        public void SetFilePathOut(string value, bool overrideFileShare = false)
        {
            if (_filePath != value)
            {
                // These notifications fire before the existence check. A path to a missing file
                // still updates the name and title, but leaves the previous document and
                // highlighting in place.
                _filePath = value;
                RaisePropertyChanged("FilePath");
                RaisePropertyChanged("FileName");
                RaisePropertyChanged("Title");

                if (File.Exists(_filePath))
                {
                    // Every dot is removed and the rest is upper-cased before the name is mapped
                    // to a highlighting definition. For example, ".txt" becomes "TXT".
                    string fileExt = MAMPCore.Utility.FileManager.GetFileNameExtension(_filePath);
                    fileExt = fileExt.Replace(".", string.Empty);
                    fileExt = fileExt.ToUpper();

                    // The field is assigned directly, so the Document setter's dirty flag is not
                    // raised. If the read below throws, this empty document is what remains.
                    _document = new TextDocument();

                    // Get a list of all the highlighting defs defined by AvalonEdit
                    if (workspace != null && workspace.MenuLanguages != null && workspace.MenuLanguages.Count == 0)
                    {
                        // The language list is built only while the workspace menu is empty. The
                        // first file loaded fills it from AvalonEdit's registered definitions, and
                        // later loads reuse it.
                        ZENVOFEN.Edit.Languages.EditorLangaugesManager.InitializeLanguages(ICSharpCode.AvalonEdit.Highlighting.HighlightingManager.Instance.HighlightingDefinitions.ToList(),
                            workspace.MenuLanguages, this);
                    }

                    fileExt = MAMPCore.Utility.FileManager.FixWellKnowApplicationExtensions(fileExt);
                    // Names that HighlightingManager does not know fall back to the PHP definition
                    // inside ChangeLocalEditorHighlighting.
                    ChangeLocalEditorHighlighting(MAMPCore.Utility.FileManager.ReturnApplicationHiglightForExtension(fileExt));
                    // Written to the field, not the property, so no IsDirty, Title or FileName
                    // notification fires here. A freshly loaded file starts clean.
                    _isDirty = false;
                    // Lets default these
                    IsReadOnly = false;
                    ShowLineNumbers = false;
                    WordWrap = false;

                    // The flags above are reset on every load so the previous file's state does
                    // not carry over. Only the ReadOnly attribute is checked to turn IsReadOnly
                    // back on.
                    FileAttributes attributes = File.GetAttributes(_filePath);

                    if ((attributes & FileAttributes.ReadOnly) != 0)
                    {
                        IsReadOnly = true;
                        IsReadOnlyReason = "This file cannot be edit because another process is currently writting to it.\nChange the file access permissions or save the file in a different location if you want to edit it.";
                    }

                    // Both branches read the whole file as text, passing UTF-8 as the reader's
                    // default encoding. They differ only in sharing: the else branch fails to open
                    // while another process holds write access.
                    if (overrideFileShare)
                    {
                        using (FileStream fs = new FileStream(_filePath, FileMode.Open,
                                                              FileAccess.Read, FileShare.ReadWrite))
                        {
                            using (StreamReader reader = FileReader.OpenStream(fs, Encoding.UTF8))
                            {
                                _document = new TextDocument(reader.ReadToEnd());
                            }
                        }
                    }
                    else
                    {
                        using (FileStream fs = new FileStream(_filePath, FileMode.Open,
                            FileAccess.Read, FileShare.Read))
                        {
                            using (StreamReader reader = FileReader.OpenStream(fs, Encoding.UTF8))
                            {
                                _document = new TextDocument(reader.ReadToEnd());
                            }
                        }
                    }
                    
                    // Raised by hand because the field was assigned directly. This keeps a load
                    // from marking the document dirty, which the Document setter would do.
                    RaisePropertyChanged("Document");

                    // The file path doubles as ContentId, so loading another path changes it too.
                    ContentId = _filePath;
                }
            }
        }

        /// <summary>
        /// Display name. It is "Noname" when no path is set, otherwise the bare file name, with "*"
        /// appended while dirty, e.g. "index.php*".
        /// </summary>
        public string FileName
        {
            get
            {
                if (FilePath == null)
                    return "Noname" + (IsDirty ? "*" : "");
                else
                    return Path.GetFileName(FilePath) + (IsDirty ? "*" : "");
            }
        }

        private TextDocument _document = null;
        /// <summary>
        /// Assigning a different document instance counts as an edit and sets IsDirty. Loading from
        /// disk bypasses this by writing the field.
        /// </summary>
        public TextDocument Document
        {
            get { return _document; }
            set
            {
                if (_document != value)
                {
                    _document = value;
                    RaisePropertyChanged("Document");
                    IsDirty = true;
                }
            }
        }
        
        private IHighlightingDefinition _highlightdef = null;
        public IHighlightingDefinition HighlightDef
        {
            get { return _highlightdef; }
            set
            {
                if (_highlightdef != value)
                {
                    _highlightdef = value;
                    RaisePropertyChanged("HighlightDef");

                }
            }
        }

        private bool _isDirty = false;

        /// <summary>
        /// Derived from FilePath and IsDirty on every read. With no path, Path.GetFileName returns
        /// null, so the result is empty or just "*".
        /// </summary>
        public string Title
        {
            get { return Path.GetFileName(FilePath) + (IsDirty ? "*" : string.Empty); }
            set
            {
                base.Title = value;
            }
        }


        /// <summary>
        /// Title and FileName are raised along with IsDirty because both append "*" based on this
        /// flag.
        /// </summary>
        public override bool IsDirty
        {
            get { return _isDirty; }
            set
            {
                if (_isDirty != value)
                {
                    _isDirty = value;
                    RaisePropertyChanged("IsDirty");
                    RaisePropertyChanged("Title");
                    RaisePropertyChanged("FileName");
                }
            }
        }

        private bool mIsReadOnly = false;
        /// <summary>
        /// Set only during a load, from the file's ReadOnly attribute, together with
        /// IsReadOnlyReason.
        /// </summary>
        public bool IsReadOnly
        {
            get { return mIsReadOnly; }
            protected set
            {
                if (mIsReadOnly != value)
                {
                    mIsReadOnly = value;
                    RaisePropertyChanged("IsReadOnly");
                }
            }
        }

        private string mIsReadOnlyReason = string.Empty;
        public string IsReadOnlyReason
        {
            get { return mIsReadOnlyReason; }
            protected set
            {
                if (mIsReadOnlyReason != value)
                {
                    mIsReadOnlyReason = value;
                    RaisePropertyChanged("IsReadOnlyReason");
                }
            }
        }

        private bool mWordWrap = false;
        public bool WordWrap
        {
            get { return mWordWrap; }
            set
            {
                if (mWordWrap != value)
                {
                    mWordWrap = value;
                    RaisePropertyChanged("WordWrap");
                }
            }
        }

        private bool mShowLineNumbers = false;
        public bool ShowLineNumbers
        {
            get { return mShowLineNumbers; }
            set
            {
                if (mShowLineNumbers != value)
                {
                    mShowLineNumbers = value;
                    RaisePropertyChanged("ShowLineNumbers");
                }
            }
        }

        /// <summary>
        /// Tabs are kept as tabs, and indentation is two columns. Replacing the whole options
        /// object notifies the view; changing a property on the existing object does not raise
        /// TextOptions.
        /// </summary>
        private TextEditorOptions mTextOptions = new TextEditorOptions()
                                                     {
                                                         ConvertTabsToSpaces = false,
                                                         IndentationSize = 2,
                                                     };
        public TextEditorOptions TextOptions
        {
            get { return mTextOptions; }
            set
            {
                if (mTextOptions != value)
                {
                    mTextOptions = value;
                    RaisePropertyChanged("TextOptions");
                }
            }
        }

        private int _offset;
        /// <summary>
        /// Notifies on every set, even when the value is unchanged.
        /// </summary>
        public int Offset
        {
            get { return _offset; }
            set
            {
                _offset = value;
                RaisePropertyChanged("Offset");
            }
        }

        private int _FontSizeText;
        /// <summary>
        /// Clamping happens in the getter, not the setter. An unset 0 reads as 12, a 3 reads as 5
        /// and an 80 reads as 75, and the field is rewritten to the clamped value. Because zoom
        /// steps use ++ and --, an increment at 75 stores 76, which the next read clamps back to
        /// 75.
        /// </summary>
        public int FontSizeText
        {
            get
            {
                if (_FontSizeText == 0)
                    _FontSizeText = 12;

                if (_FontSizeText < 5)
                    _FontSizeText = 5;

                if (_FontSizeText > 75)
                    _FontSizeText = 75;
                return _FontSizeText;
            }
            set
            {
                _FontSizeText = value;
                RaisePropertyChanged("FontSizeText");
            }
        }

        private bool _CodeFolding;
        public bool CodeFolding
        {
            get { return _CodeFolding; }
            set
            {
                _CodeFolding = value;
                RaisePropertyChanged("CodeFolding");
            }
        }
        #region Commands
        private RelayCommand _saveCommand = null;
        /// <summary>
        /// Created on first access and then cached. It is enabled only while the document is dirty.
        /// </summary>
        public override ICommand SaveCommand
        {
            get
            {
                if (_saveCommand == null)
                {
                    _saveCommand = new RelayCommand(
                      p => OnSave(p),
                      p => CanSave(p));
                }
                return _saveCommand;
            }
        }

        private bool CanSave(object parameter)
        {
            return IsDirty;
        }

        private void OnSave(object parameter)
        {
            // The false argument marks a plain save, while Save As passes true to the same
            // handler.
            if (saveHandler != null) 
                saveHandler.Invoke(this, false); 
        }

        private RelayCommand _saveAsCommand = null;
        public ICommand SaveAsCommand
        {
            get
            {
                if (_saveAsCommand == null)
                {
                    _saveAsCommand = new RelayCommand(
                      p => OnSaveAs(p),
                      p => CanSaveAs(p));
                }
                return _saveAsCommand;
            }
        }

        /// <summary>
        /// Also disabled for a clean document, so an unmodified file cannot be saved under a new
        /// name through this command.
        /// </summary>
        private bool CanSaveAs(object parameter)
        {
            return IsDirty;
        }

        private void OnSaveAs(object parameter)
        {
            if (saveHandler != null)
                saveHandler.Invoke(this, true);
        }

        private RelayCommand _closeCommand = null;
        public override ICommand CloseCommand
        {
            get
            {
                if (_closeCommand == null)
                {
                    _closeCommand = new RelayCommand(
                      p => OnClose(),
                      p => CanClose());
                }
                return _closeCommand;
            }
        }

        private bool CanClose()
        {
            return true;
        }

        private void OnClose()
        {
            if (closeHandler != null) closeHandler.Invoke(this);
        }

        private RelayCommand _openFileLocationCommand = null;
        public ICommand OpenFileLocationCommand
        {
            get
            {
                if (_openFileLocationCommand == null)
                {
                    _openFileLocationCommand = new RelayCommand(
                      p => OnOpenFileLocation(p),
                      p => CanOpenFileLocation());
                }
                return _openFileLocationCommand;
            }
        }
        private bool CanOpenFileLocation()
        {
            return true;
        }

        /// <summary>
        /// The parameter is cast with "as", so anything that is not a SingleItemViewModel reaches
        /// the handler as null.
        /// </summary>
        private void OnOpenFileLocation(object parameter)
        {
            if (openFileLocationOfSingleItem != null) 
                openFileLocationOfSingleItem.Invoke(parameter as SingleItemViewModel);
        }

        private RelayCommand _openFilePropertiesCommand = null;
        public ICommand OpenFilePropertiesCommand
        {
            get
            {
                if (_openFilePropertiesCommand == null)
                {
                    _openFilePropertiesCommand = new RelayCommand(
                      p => OnOpenFileProperties(p),
                      p => CanOpenFileProperties());
                }
                return _openFilePropertiesCommand;
            }
        }
        private bool CanOpenFileProperties()
        {
            return true;
        }

        private void OnOpenFileProperties(object parameter)
        {
            if (openFilePropertiesHandler != null)
                openFilePropertiesHandler.Invoke(this);
        }

        private RelayCommand _printDocumentCommand = null;
        public ICommand PrintDocumentCommand
        {
            get
            {
                if (_printDocumentCommand == null)
                {
                    _printDocumentCommand = new RelayCommand(
                      p => OnPrint(p),
                      p => CanPrint(p));
                }
                return _printDocumentCommand;
            }
        }
        private bool CanPrint(object parameter)
        {
            return true;
        }

        private void OnPrint(object parameter)
        {
            // A new GUID each time guarantees the value differs. The setter therefore raises
            // PrintDocumentString on every print request, not just the first.
            PrintDocumentString = Guid.NewGuid().ToString();
        }

        private int _selectedTabItem;
        /// <summary>
        /// Index of the tab to show. The find/replace dialog command sets it before opening the
        /// dialog.
        /// </summary>
        public int SelectedTabItem
        {
            get { return _selectedTabItem; }
            set
            {
                if (_selectedTabItem != value)
                {
                    _selectedTabItem = value;
                    RaisePropertyChanged("SelectedTabItem");
                }
            }
        }
        #endregion
        #region Replace Options
        private string _printDocumentString;
        public string PrintDocumentString
        {
            get { return _printDocumentString; }
            set
            {
                if (_printDocumentString != value)
                {
                    _printDocumentString = value;
                    RaisePropertyChanged("PrintDocumentString");
                }
            }
        }

        private bool _IsReplaceDisAllowed = false;
        public bool IsReplaceDisAllowed
        {
            get { return _IsReplaceDisAllowed; }
            set
            {
                if (_IsReplaceDisAllowed != value)
                {
                    _IsReplaceDisAllowed = value;
                    RaisePropertyChanged("IsReplaceDisAllowed");
                }
            }
        }
        #endregion
        #region Editor Language

        private string _editorLanguageSelected;

        public string EditorLanguageSelected
        {
            get { return _editorLanguageSelected; }
            set
            {
                if (_editorLanguageSelected != value)
                {
                    _editorLanguageSelected = value;

                    RaisePropertyChanged("EditorLanguageSelected");

                    // Besides notifying, a change passes the language name to the workspace.
                    // Setting the same name again does nothing.
                    workspace.ChangeEditorHighlighting(EditorLanguageSelected);
                }
            }
        }

        private void ChangeLocalEditorHighlighting(string language)
        {
           // GetDefinition returns null for unregistered names, and this check relies on that to
           // fall back to the PHP definition.
           if (HighlightingManager.Instance.GetDefinition(language) != null)
            {
                HighlightDef = HighlightingManager.Instance.GetDefinition(language);
            }
           else
            {
                HighlightDef = HighlightingManager.Instance.GetDefinition("PHP");
            }
        } 
        #endregion
        #region Find/Replace
        private string _findBoxText;

        public string FindBoxText
        {
            get { return _findBoxText; }
            set
            {
                _findBoxText = value;

                RaisePropertyChanged("FindBoxText");
            }
        }

        private string _replaceBoxText;

        public string ReplaceBoxText
        {
            get { return _replaceBoxText; }

            set
            {
                _replaceBoxText = value;

                RaisePropertyChanged("ReplaceBoxText");
            }
        }

        private ICommand _findNextCommand;
        public ICommand FindNextCommand
        {
            get { return _findNextCommand; }
            set { _findNextCommand = value; }
        }

        private ICommand _replaceCommand;
        public ICommand ReplaceCommand
        {
            get
            {
                return _replaceCommand;
            }
            set { _replaceCommand = value; }
        }

        private ICommand _replaceAllCommand;
        public ICommand ReplaceAllCommand
        {
            get { return _replaceAllCommand; }
            set { _replaceAllCommand = value; }
        }
        /// <summary>
        /// The workspace is stored first because setting FilePath loads the file and reads
        /// workspace.MenuLanguages. The handlers are stored afterwards since loading does not use
        /// them.
        /// </summary>
        public FileViewModel(string filePath, Workspace.SaveHandler saveHandler, Workspace.CloseHandler closeHandler, Workspace.OpenFileLocationSingleItemHandler openFileLocationHandler, Workspace.OpenFilePropertiesHandler openFilePropertiesHandler, Workspace                 
            workspace)
        {
            this.workspace = workspace;
            FilePath = filePath;

            // FileName is read after the load, so the base Title reflects the loaded path.
            Title = FileName;

            this.saveHandler = saveHandler;
            this.closeHandler = closeHandler;
            openFileLocationOfSingleItem = openFileLocationHandler;
            this.openFilePropertiesHandler = openFilePropertiesHandler;

            IconSource = ISC.ConvertFromInvariantString(@"pack://application:,,,/Images/document.png") as ImageSource;

            PostInitilize();
        }

        /// <summary>
        /// Constructor for a new, unsaved document. No path is set, so no file is read and Document
        /// stays null. IsDirty starts true, which makes FileName "Noname*".
        /// </summary>
        public FileViewModel(Workspace.SaveHandler saveHandler, Workspace.CloseHandler closeHandler, Workspace.OpenFileLocationSingleItemHandler openFileLocationHandler, Workspace.OpenFilePropertiesHandler openFilePropertiesHandler, Workspace                 
            workspace)
        {
            this.workspace = workspace;
            IsDirty = true;

            Title = FileName;

            this.saveHandler = saveHandler;
            this.closeHandler = closeHandler;
            openFileLocationOfSingleItem = openFileLocationHandler;
            this.openFilePropertiesHandler = openFilePropertiesHandler;

            IconSource = ISC.ConvertFromInvariantString(@"pack://application:,,,/Images/document.png") as ImageSource;

            PostInitilize();
        }

        /// <summary>
        /// Shared converter that turns the pack URI into the document icon image.
        /// </summary>
        private static ImageSourceConverter ISC = new ImageSourceConverter();

        /// <summary>
        /// Wires the three find/replace commands. Both constructors call it last, so
        /// FindNextCommand exists by the time TemplateFindNextOccuranceCommand uses it.
        /// </summary>
        private void PostInitilize()
        {
            FindNextCommand = new DelegateCommand<string>(DoFindNext);
            ReplaceCommand = new DelegateCommand<string>(SetReplaceString);
            ReplaceAllCommand = new DelegateCommand<string>(SetReplaceAllString);
        }

        private void DoFindNext(string obj)
        {
            //  we need to force text to change so that re-pass the find next method..
            obj = obj + System.DateTime.Now.Ticks.ToString();

            // Whatever reads FindText receives the search text with the tick digits appended, not
            // the bare text.
            FindText = obj;
        }
        private void SetReplaceAllString(string obj)
        {
            //  we need to force text to change so that re-pass the find next method..
            obj = obj + System.DateTime.Now.Ticks.ToString();

            ReplaceAllText = obj;
        }

        private void SetReplaceString(string obj)
        {
            //  we need to force text to change so that re-pass the find next method..
            obj = obj + System.DateTime.Now.Ticks.ToString();

            ReplaceText = obj;
        }


        private string _findText;

        /// <summary>
        /// Request channel for find-next. Together with the tick suffix, each repeated identical
        /// search raises a change.
        /// </summary>
        public string FindText
        {
            get { return _findText; }
            set
            {
                _findText = value;
                RaisePropertyChanged("FindText");

            }
        }

        private string _replaceText;

        public string ReplaceText
        {
            get { return _replaceText; }
            set
            {
                _replaceText = value;

                RaisePropertyChanged("ReplaceText");
            }
        }

        private string _replaceAllText;

        public string ReplaceAllText
        {
            get { return _replaceAllText; }
            set
            {
                _replaceAllText = value;

                RaisePropertyChanged("ReplaceAllText");
            }
        }

        /// <summary>
        /// Search option flags. Each setter notifies unconditionally.
        /// </summary>
        private bool _cbSearchUp;

        public bool cbSearchUp
        {
            get { return _cbSearchUp; }

            set
            {
                _cbSearchUp = value;

                RaisePropertyChanged("cbSearchUp");
            }
        }

        private bool _cbCaseSensitive = false;

        public bool cbCaseSensitive
        {
            get { return _cbCaseSensitive; }
            set
            {
                _cbCaseSensitive = value;

                RaisePropertyChanged("cbCaseSensitive");
            }
        }

        private bool _cbRegex;

        public bool cbRegex
        {
            get { return _cbRegex; }
            set
            {
                _cbRegex = value;

                RaisePropertyChanged("cbRegex");
            }
        }

        private bool _cbWildcards;

        public bool cbWildcards
        {
            get { return _cbWildcards; }

            set
            {
                _cbWildcards = value;

                RaisePropertyChanged("cbWildcards");
            }
        }

        private bool _cbWholeWord;

        public bool cbWholeWord
        {
            get { return _cbWholeWord; }

            set
            {
                _cbWholeWord = value;

                RaisePropertyChanged("cbWholeWord");
            }
        }
        #endregion

        #region Template Find Replace Any
        private ICommand _templateFindReplaceDialogCommand;
        public ICommand TemplateFindReplaceDialogCommand
        {
            get
            {
                // A new RelayCommand is built on every read of this property rather than cached.
                _templateFindReplaceDialogCommand = new RelayCommand(
                  p => OpenFindReplaceDialogForDocument(p));
                return _templateFindReplaceDialogCommand;
            }
        }

        private void OpenFindReplaceDialogForDocument(object obj)
        {
            // Convert.ToInt32 turns null into 0 and throws FormatException for a non-numeric
            // string. The tab index is set before the non-modal dialog opens with this view model
            // as its context.
            int selectedDocument = Convert.ToInt32(obj);

            this.SelectedTabItem = selectedDocument;
                
            EditorTemplatesFindReplaceDialog dialog = new EditorTemplatesFindReplaceDialog(this);

            dialog.Show();

        }
        #endregion

        #region Zoom In Out and Reset
        private ICommand _templateZooomInCommand;
        public ICommand TemplateZooomInCommand
        {
            get
            {
                return (_templateZooomInCommand ?? (_templateZooomInCommand = new RelayCommand(TemplateZooomIn)));
            }
        }

        private void TemplateZooomIn(object obj)
        {
            // Each zoom step changes the size by one and relies on the FontSizeText getter to keep
            // it within 5 to 75.
            FontSizeText++;
        }

        private ICommand _templateZooomOutCommand;
        public ICommand TemplateZooomOutCommand
        {
            get
            {
                return (_templateZooomOutCommand ?? (_templateZooomOutCommand = new RelayCommand(TemplateZooomOut)));
            }
        }

        private void TemplateZooomOut(object obj)
        {
            FontSizeText--;
        }

        private ICommand _templateZooomResetCommand;
        public ICommand TemplateZooomResetCommand
        {
            get
            {
                return (_templateZooomResetCommand ?? (_templateZooomResetCommand = new RelayCommand(TemplateZooomReset)));
            }
        }

        private void TemplateZooomReset(object obj)
        {
            // 12 matches the default that the getter substitutes for an unset size.
            FontSizeText = 12;
        }
        #endregion

        #region Template Find Next Occurance
        private ICommand _templatefindNextOccuranceCommand;
        public ICommand TemplateFindNextOccuranceCommand
        {
            get
            {
                return (_templatefindNextOccuranceCommand ?? (_templatefindNextOccuranceCommand = new RelayCommand(FindNextWordOccuranceInEditorText)));
            }
        }

        private void FindNextWordOccuranceInEditorText(object obj)
        {
            // Reuses the find-next path with an empty string, so FindText receives only the tick
            // suffix.
            FindNextCommand.Execute(string.Empty);
        }

        #endregion

        #region Mouse Whell Controls
        private ICommand _mouseWhellUpCommand;
        public ICommand MouseWhellUpCommand
        {
            get
            {
                // Rebuilt on each read. The handler grows the font by one within the clamped
                // range; the wheel-down command mirrors it.
                _mouseWhellUpCommand = new RelayCommand(
                  p => MouseWhellUpHandler(p));
                return _mouseWhellUpCommand;
            }
        }

        private void MouseWhellUpHandler(object p)
        {
            this.FontSizeText++;
        }

        private ICommand _mouseWhellDownCommand;
        public ICommand MouseWhellDownCommand
        {
            get
            {
                _mouseWhellDownCommand = new RelayCommand(
                  p => MouseWhellDownHandler(p));
                return _mouseWhellDownCommand;
            }
        }

        private void MouseWhellDownHandler(object p)
        {
            this.FontSizeText--;
        }
        #endregion
        public void DragOver(IDropInfo dropInfo)
        {
            // A collection of Assets gets Copy when it holds at least one item, and None
            // otherwise. A single Assets item returns without setting any effect. Everything else
            // is handled as a file drop.
            IEnumerable<Assets> draggedAssets = dropInfo.Data as IEnumerable<Assets>;
            List<Assets> uploadAssets = draggedAssets != null ? draggedAssets.ToList() : null;
            if (uploadAssets != null)
            {
                dropInfo.Effects = uploadAssets.Any(item =>
                {
                    return true;
                })
                    ? DragDropEffects.Copy
                    : DragDropEffects.None;
            }
            else
            {
                if (dropInfo.Data is Assets)
                {
                    return;
                }
                else
                {
                    // Any data that is not Assets is cast straight to DataObject, so other payload
                    // types throw InvalidCastException here. A non-empty drop list gets Copy.
                    IEnumerable<string> directoryList =
                        ((DataObject)dropInfo.Data).GetFileDropList().Cast<string>();
                    dropInfo.Effects = directoryList.Any(item =>
                    {
                        string extention = Path.GetExtension(item);
                        return true;
                    })
                        ? DragDropEffects.Copy
                        : DragDropEffects.None;
                }
            }
        }

        public void Drop(IDropInfo dropInfo)
        {
            // Assets payloads are accepted without action. For file drops, each path that
            // FileManager reports as an existing file is opened by the workspace, one document per
            // path.
            if(dropInfo.Data is Assets || dropInfo.Data is IEnumerable<Assets>)
            {
            }
            else
            {
                List<string> directoryList = ((DataObject) dropInfo.Data).GetFileDropList().Cast<string>().ToList();
                // An empty drop list leaves the effect unset and returns.
                if (directoryList.Count() < 1)
                {
                    return;
                }
                dropInfo.Effects = DragDropEffects.Copy;
                foreach (var path in directoryList)
                {
                    if (FileManager.IsFile(path))
                    {
                        if (FileManager.FileExists(path))
                        {
                            workspace.Open(path);
                        }
                    }
                }
            }
        }
    }
}
