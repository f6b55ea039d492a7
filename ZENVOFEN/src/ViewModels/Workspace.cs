/*
 * Hosts one site's editor workspace: it keeps the open document tabs, the tool panes and the
 * layout, and routes menu commands to the active document. Open, reached directly or through
 * OnOpen, OnFileOpen and the start-up index prompt, decides between an image tab and a text tab
 * and reuses any tab already open for that path. The New-file and New-folder commands resolve a
 * target directory, find a free numbered name, write the file or folder, and then open the file
 * through the same path. Editor settings are kept in the shared IModel and pushed to every
 * FileViewModel when a toggle event arrives or when a tab is opened. Each instance also registers
 * itself in a static dictionary keyed by hostname.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Input;
using Prism.Events;
using Commands = ZENVOFEN.Commands;
using System.Collections.Generic;
using Xceed.Wpf.AvalonDock.Layout;
using System.Threading.Tasks;
using System.Windows.Controls;
using Infrastructure.Services;
using Infrastructure.Aggregators;
using Infrastructure.Model;
using MahApps.Metro.Controls.Dialogs;
using System.Collections.ObjectModel;
using System.Collections;
using Prism.Commands;
using Infrastructure.Interfaces;
using ZENVOFEN.Model;
using MAMPCore.Model;
using ZENVOFEN.Aggregators;
using ZENVOFEN.Views;
using MAMPCore.Utility;
using MAMPCore.Settings;
using ICSharpCode.AvalonEdit.Highlighting;
using AutoMapper;

namespace ZENVOFEN.ViewModels
{
    /// <summary>
    /// MEF exports this class as IWorkspace. The constructor stores the host data, subscribes to
    /// the editor events and registers the instance in the static thisWorkspace map.
    /// </summary>
    [Export(typeof(IWorkspace))]
    public class Workspace : TreeViewItemViewModel, IWorkspace
    {
        /// <summary>
        /// Can be null. The constructor then skips every event subscription, and FileStats receives
        /// the null reference when it is configured.
        /// </summary>
        private IEventAggregator eventAggregator;

        private readonly IDialogCoordinator dialogCoordinator;

        /// <summary>
        /// Shared settings source. ChangeDocumentEditorOptions and OpenIndexOnStart read their
        /// current values from here, and the log and browser panes receive it when they are
        /// created.
        /// </summary>
        public IModel modeldata { get; set; }

        public DelegateCommand<IClosable> CloseWindowCommand { get; private set; }

        public VirtualHosts host { get; set; }

        /// <summary>
        /// Same signature as Save, which is passed to each new tab as its save callback.
        /// </summary>
        public delegate void SaveHandler(FileViewModel fileToSave, Boolean saveAsFlag = false);
        /// <summary>
        /// Same signature as Open. ADLayout hands Open to the layout view model as a delegate.
        /// </summary>
        public delegate ZENVOFEN.ViewModels.Base.FileBaseViewModel OpenHandler(string filepath);
        /// <summary>
        /// Same signature as Close, which each tab receives so that it can ask the workspace to
        /// close it.
        /// </summary>
        public delegate void CloseHandler(ZENVOFEN.ViewModels.Base.FileBaseViewModel fileToClose);

        public delegate void OpenFileLocationHandler(FileViewModel fileToLocation);
        public delegate void OpenFileLocationSingleItemHandler(SingleItemViewModel singleItem);
        public delegate void OpenFilePropertiesHandler(FileViewModel fileName);
        public delegate void OpenIndexFileOnStart();

        /// <summary>
        /// Bound through CloseWindowCommand. A null parameter does nothing.
        /// </summary>
        void CloseWindow(IClosable window)
        {
            if(window != null)
            {
                window.Close();
            }
        }

        /// <summary>
        /// Static, so one map is shared by every Workspace in the process. Each key is the hostname
        /// the instance was constructed with.
        /// </summary>
        static Dictionary<string, Workspace> _thisWorkspace;
        /// <summary>
        /// Created on first read if it is still null. The setter can swap the whole map, so
        /// instances registered earlier stay only in the map they were added to.
        /// </summary>
        public static Dictionary<string, Workspace> thisWorkspace
        {
            get
            {
                if (_thisWorkspace == null)
                    _thisWorkspace = new Dictionary<string, Workspace>();
                return _thisWorkspace;
            }
            
            set
            {
                _thisWorkspace = value;
            }
        }

        ICommand _newDirectoryCommand;

        /// <summary>
        /// Assigns the properties before subscribing, so that handlers which fire later see a
        /// complete host configuration. VirtualHost is not set here, only host.
        /// </summary>
        public Workspace(IModel data, IEventAggregator eventAgg, string hostname, string documentRoot, string port, Boolean isSSL, int defaultPort, IDialogCoordinator dialogCoordinator, string EditorDocumentRoot, VirtualHosts host)
        {
            this.modeldata = data;
            this.eventAggregator = eventAgg;
            this.hostname = hostname;
            this.documentRoot = documentRoot;
            this.Port = port;
            this.IsSSL = isSSL;
            this.defaultPort = defaultPort;
            this.dialogCoordinator = dialogCoordinator;
            this.EditorDocumentRoot = EditorDocumentRoot;
            this.host = host;

            // A null aggregator leaves the workspace deaf to option toggles, renames and zoom
            // events. It still works for direct calls.
            if (eventAggregator != null)
            {
                eventAggregator.GetEvent<ToggleEditorOptionsAggregator>().Subscribe(UpdateEditorOptions);
                eventAggregator.GetEvent<NotifyRenameFileObjectAggregator>().Subscribe(renamedFileObject);
                eventAggregator.GetEvent<Infrastructure.Aggregators.EditorZoomInAggregator>().Subscribe(EditorZoomIn);
                eventAggregator.GetEvent<Infrastructure.Aggregators.EditorZoomOutAggregator>().Subscribe(EditorZoomOut);
                eventAggregator.GetEvent<Infrastructure.Aggregators.EditorZoomResetAggregator>().Subscribe(EditorZoomReset);
            }

            this.CloseWindowCommand = new DelegateCommand<IClosable>(CloseWindow);

            // Dictionary.Add throws ArgumentException if a workspace with the same hostname is
            // already registered, and the constructor then stops before _files is created.
            thisWorkspace.Add(this.hostname, this);

            // Must exist before Files is first read, because the read-only wrapper is built over
            // this exact collection instance.
            _files = new ObservableCollection<ZENVOFEN.ViewModels.Base.FileBaseViewModel>(); 
        }

        /// <summary>
        /// Reset for the active tab. An image tab goes back to scale 1.0, and any other tab gets
        /// FontSizeText 0.
        /// </summary>
        private void EditorZoomReset()
        {
            if (ActiveDocument != null)
            {
                if (ActiveDocument is StartPageViewModel)
                {
                    StartPageViewModel activeStartPage = ActiveDocument as StartPageViewModel;
                    activeStartPage.ImageScale = 1.0F;
                } else
                {
                    FileViewModel fileViewModel = ActiveDocument as FileViewModel;
                    fileViewModel.FontSizeText = 0;
                }
            }
        }

        /// <summary>
        /// Each event adds 0.10 to an image tab's scale (1.0, 1.1, 1.2, and so on) or one step to a
        /// text tab's FontSizeText. Nothing happens without an active document.
        /// </summary>
        private void EditorZoomIn()
        {
            if (ActiveDocument != null)
            {
                if (ActiveDocument is StartPageViewModel)
                {
                    StartPageViewModel activeStartPage = ActiveDocument as StartPageViewModel;
                    activeStartPage.ImageScale = activeStartPage.ImageScale + 0.10F;
                }
                else
                {
                    FileViewModel fileViewModel = ActiveDocument as FileViewModel;
                    fileViewModel.FontSizeText++;
                }
            }
        }

        /// <summary>
        /// Mirror of EditorZoomIn: subtracts 0.10 from the image scale, or decrements FontSizeText,
        /// for each event.
        /// </summary>
        private void EditorZoomOut()
        {
            if (ActiveDocument != null)
            {
                if (ActiveDocument is StartPageViewModel)
                {
                    StartPageViewModel activeStartPage = ActiveDocument as StartPageViewModel;
                    activeStartPage.ImageScale = activeStartPage.ImageScale - 0.10F;
                }
                else
                {
                    FileViewModel fileViewModel = ActiveDocument as FileViewModel;
                    fileViewModel.FontSizeText--;
                }
            }
        }

        /// <summary>
        /// Reacts on notifications when file is renamed, renames the file in workspace tabs
        /// </summary>
        /// <param name="obj"></param>
        void renamedFileObject(NotifyFileObjectRename obj)
        {
            // Matches by exact path string. SingleOrDefault throws InvalidOperationException if
            // two tabs share the old path. Only FileViewModel tabs are updated, so a matching
            // image tab keeps its old path and title.
            ZENVOFEN.ViewModels.Base.FileBaseViewModel renameModel = Files.SingleOrDefault(x => x.FilePath == obj.OldFullPath);
            FileViewModel fileViewModel = renameModel as FileViewModel;
            if (fileViewModel != null)
            {
                Debug.WriteLine(fileViewModel.FilePath);
                Debug.WriteLine(fileViewModel.Title);
                // Moves the tab to the new path first, then shows the new bare name as the tab
                // title.
                fileViewModel.SetFilePathOut(obj.FullPath, false);
                fileViewModel.Title = obj.Name;
            }
        }

        /// <summary>
        /// Initilize editor options for every avalon workspace tab
        /// </summary>
        public void InitilizeEditorOptions()
        {
            // Pushes every listed setting from modeldata into all open text tabs. IndentWidth,
            // PageGuideColumn, EnableRectangularSelection and EnableTextDragDrop are not in this
            // list, so they reach a document only when their own toggle event arrives.
            OnToggleEditorOption(ToggleEditorOption.LineNumbers);
            OnToggleEditorOption(ToggleEditorOption.ShowEndOfLine);
            OnToggleEditorOption(ToggleEditorOption.ShowSpaces);
            OnToggleEditorOption(ToggleEditorOption.ShowTabs);
            OnToggleEditorOption(ToggleEditorOption.WordWrap);
            OnToggleEditorOption(ToggleEditorOption.CodeFold);
            OnToggleEditorOption(ToggleEditorOption.PageGuide);
            OnToggleEditorOption(ToggleEditorOption.IndentSpaces);
            OnToggleEditorOption(ToggleEditorOption.IndentSpaceWidth);
            OnToggleEditorOption(ToggleEditorOption.HighlightCurrentLine);
        }

        /// <summary>
        /// The same list as InitilizeEditorOptions, but for one document. Open calls it both for
        /// new tabs and for reused ones, so a reopened tab picks up settings that changed while it
        /// was already open.
        /// </summary>
        private void InitilizeSingleDocumentOptions(FileViewModel vmDocument)
        {
            ChangeDocumentEditorOptions(vmDocument, ToggleEditorOption.LineNumbers);
            ChangeDocumentEditorOptions(vmDocument, ToggleEditorOption.ShowEndOfLine);
            ChangeDocumentEditorOptions(vmDocument, ToggleEditorOption.ShowSpaces);
            ChangeDocumentEditorOptions(vmDocument, ToggleEditorOption.ShowTabs);
            ChangeDocumentEditorOptions(vmDocument, ToggleEditorOption.WordWrap);
            ChangeDocumentEditorOptions(vmDocument, ToggleEditorOption.CodeFold);
            ChangeDocumentEditorOptions(vmDocument, ToggleEditorOption.PageGuide);
            ChangeDocumentEditorOptions(vmDocument, ToggleEditorOption.IndentSpaces);
            ChangeDocumentEditorOptions(vmDocument, ToggleEditorOption.IndentSpaceWidth);
            ChangeDocumentEditorOptions(vmDocument, ToggleEditorOption.HighlightCurrentLine);
        }

        /// <summary>
        /// The only mutable store of open tabs. Open adds to it and Close removes from it;
        /// everything else sees it through Files.
        /// </summary>
        ObservableCollection<ZENVOFEN.ViewModels.Base.FileBaseViewModel> _files = null;
        ReadOnlyObservableCollection<ZENVOFEN.ViewModels.Base.FileBaseViewModel> _readonyFiles = null;
        // Open Documents

        public VirtualHosts VirtualHost { get; set; }

        /// <summary>
        /// The wrapper is created once over _files, so every Add and Remove on _files shows up here
        /// along with its change notifications.
        /// </summary>
        public ReadOnlyObservableCollection<ZENVOFEN.ViewModels.Base.FileBaseViewModel> Files
        {
            get
            {
                if (_readonyFiles == null)
                    _readonyFiles = new ReadOnlyObservableCollection<ZENVOFEN.ViewModels.Base.FileBaseViewModel>(_files);
                return _readonyFiles;
            }
        }

        ZENVOFEN.ViewModels.Base.ToolViewModel[] _tools = null;
        /// <summary>
        /// Built on the first read and then fixed. It holds whatever instances the five tool
        /// getters returned at that moment, and reading FileStats here also runs its
        /// initialization.
        /// </summary>
        public IEnumerable<ZENVOFEN.ViewModels.Base.ToolViewModel> Tools
        {
            get
            {
                if (_tools == null)
                    _tools = new ZENVOFEN.ViewModels.Base.ToolViewModel[] { RecentFiles, FileStats, PHPOutputLog, ApacheOutputLog, MySQLOutputLog };
                return _tools;
            }
        }

        FileStatsViewModel _fileStats = null;
        public FileStatsViewModel FileStats
        {
            // Creates the pane once. Every read then copies the current host settings into it
            // again and calls InitFileStatsData, so each access, including those from Tools,
            // ADLayout and ReloadCurrentWebPage, re-initializes it.
            get
            {
                if (_fileStats == null)
                    _fileStats = new FileStatsViewModel();
                _fileStats.eventAggregator = this.eventAggregator;
                _fileStats.HostName = hostname;
                _fileStats.Port = Port;
                _fileStats.IsSSL = IsSSL;
                _fileStats.defaultPort = defaultPort;
                _fileStats.InitFileStatsData();

                return _fileStats;
            }
        }

        RecentFilesViewModel _recentFiles = null;
        public RecentFilesViewModel RecentFiles
        {
            get
            {
                // Built once from documentRoot and EditorDocumentRoot. The log lines record both
                // roots as they are at that moment, and later changes to either property do not
                // reach the existing pane.
                if (_recentFiles == null)
                {
                    SimpleLogger.Add2LogDirectly("Workspace documentRoot: " + documentRoot);
                    SimpleLogger.Add2LogDirectly("Workspace EditorDocumentRoot: " + EditorDocumentRoot);
                    _recentFiles = new RecentFilesViewModel(documentRoot, this, eventAggregator, EditorDocumentRoot);
                }
                return _recentFiles;
            }
        }

        PHPOutputViewModel _phpOutputLog = null;
        public PHPOutputViewModel PHPOutputLog
        {
            get
            {
                // Lazily created with the shared modeldata. ApacheOutputLog, CustomBrowser and
                // MySQLOutputLog below follow the same create-once pattern.
                if (_phpOutputLog == null)
                    _phpOutputLog = new PHPOutputViewModel(modeldata);

                return _phpOutputLog;
            }
        }

        ApacheLogOutputViewModel _apacheOutputLog = null;
        public ApacheLogOutputViewModel ApacheOutputLog
        {
            get
            {
                if (_apacheOutputLog == null)
                    _apacheOutputLog = new ApacheLogOutputViewModel(modeldata);

                return _apacheOutputLog;
            }
        }

        CustomBrowserViewModel _customBrowser = null;
        public CustomBrowserViewModel CustomBrowser
        {
            get
            {
                if (_customBrowser == null)
                    _customBrowser = new CustomBrowserViewModel(modeldata);

                return _customBrowser;
            }
        }

        MySQLLogOutputViewModel _mySQLOutputLog = null;
        public MySQLLogOutputViewModel MySQLOutputLog
        {
            get
            {
                if (_mySQLOutputLog == null)
                    _mySQLOutputLog = new MySQLLogOutputViewModel(modeldata);

                return _mySQLOutputLog;
            }
        }

        Commands.RelayCommand _openCommand = null;
        public ICommand OpenCommand
        {
            get
            {
                if (_openCommand == null)
                {
                    // The predicate is always true, so the command is never disabled.
                    _openCommand = new Commands.RelayCommand(p => this.OnOpen(p), p => this.CanOpen(p));
                }

                return _openCommand;
            }
        }

        bool CanOpen(object parameter)
        {
            // You can implement your logic here if necessary

            return true;
        }

        /// <summary>
        /// Shows a plain file picker. Open may return an existing tab for the chosen path, and
        /// assigning ActiveDocument brings that tab forward.
        /// </summary>
        void OnOpen(object parameter)
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();

            if (dlg.ShowDialog() == true)
            {
                var fileViewModel = Open(dlg.FileName);
                this.ActiveDocument = fileViewModel;
            }
        }

        /// <summary>
        /// Files that FileManager.IsImageFile accepts become StartPageViewModel tabs; all other
        /// files become FileViewModel tabs. Only tabs of the same kind are searched when reusing,
        /// and paths must match exactly as strings, so the same file written with different case
        /// gets a second tab.
        /// </summary>
        public ZENVOFEN.ViewModels.Base.FileBaseViewModel Open(String filepath)
        {
            if (FileManager.IsImageFile(filepath))
            {
                var tabs = _files.OfType<StartPageViewModel>().ToList();
                var fileViewModelStart = tabs.FirstOrDefault(fm => fm.FilePath == filepath);

                // An image tab that is already open is made active here. A new image tab is only
                // added, and the caller decides whether to activate it.
                if (fileViewModelStart != null)
                {
                    this.ActiveDocument = fileViewModelStart;
                    return fileViewModelStart;
                }
                else
                {
                    fileViewModelStart = new StartPageViewModel(filepath, this.Save, this.Close, this.OpenFileLocationOfSingleItem, this.OpenFilePropertiesDialog);
                    _files.Add(fileViewModelStart);
                    return fileViewModelStart;
                }
            }
            else
            {
                var tabs = _files.OfType<FileViewModel>().ToList();
                var fileViewModel = tabs.FirstOrDefault(fm => fm.FilePath == filepath);

                // A reused text tab gets the current editor settings again and is activated.
                if (fileViewModel != null)
                {
                    InitilizeSingleDocumentOptions(fileViewModel);
                    this.ActiveDocument = fileViewModel;
                    return fileViewModel;
                }
                else
                {
                    // Passes the workspace methods as callbacks so that the tab can save, close,
                    // reveal and show properties through this class.
                    fileViewModel = new FileViewModel(filepath, this.Save, this.Close, this.OpenFileLocationOfSingleItem, this.OpenFilePropertiesDialog, this);
                    // The settings are applied before the tab enters _files, so the view never
                    // shows it with default options.
                    InitilizeSingleDocumentOptions(fileViewModel);
                    _files.Add(fileViewModel);
                    return fileViewModel;
                }
            }
        }

        // Open File
        ICommand _openFileCommand;
        public ICommand OpenFileCommand
        {
            get
            {
                if (_openFileCommand == null)
                {
                    _openFileCommand = new Commands.RelayCommand(p => this.OnFileOpen(p), p => this.CanOpen(p));
                }

                return _openFileCommand;
            }
        }

        /// <summary>
        /// Accepts a tree node, whose FullPath is used, or a plain path string, which is how
        /// CreateNewFile opens the file it just wrote. A path that is not a file is treated as a
        /// folder node and expanded instead of opened.
        /// </summary>
        void OnFileOpen(object parameter)
        {
            if (parameter != null)
            {
                string fileName = null;
                if (parameter is SingleItemViewModel)
                {
                    fileName = (parameter as SingleItemViewModel).FullPath;
                }
                else
                {
                    fileName = parameter as String;
                }
                if (FileManager.IsFile(fileName))
                {
                    var fileViewModel = Open(fileName);
                    this.ActiveDocument = fileViewModel;
                }
                else
                {
                    (parameter as SingleItemViewModel).IsExpanded = true;
                }
            }
        }

        //PHP file
        ICommand _editorNewPHPFileCommand = null;
        public ICommand EditorNewPHPFileCommand
        {
            get
            {
                if (_editorNewPHPFileCommand == null)
                {
                    _editorNewPHPFileCommand = new Commands.RelayCommand(p => this.OnNewPHPFileCommand(p));
                }

                return _editorNewPHPFileCommand;
            }
        }

        /// <summary>
        /// Each typed New-file handler follows the same pattern: resolve the target folder from the
        /// clicked node or the active tab, then create a file with its type's extension.
        /// </summary>
        void OnNewPHPFileCommand(object p)
        {
            string path = ValidatePathForNewFileName(p);
            CreateNewFile(FileAppType.PHP, path);
        }

        /// <summary>
        /// Checks if path is a file and removes slashes among others
        /// </summary>
        /// <param name="p"></param>
        /// <returns>Valid path as string</returns>
        string ValidatePathForNewFileName(object p)
        {
            // Later sources override earlier ones: documentRoot, then the active tab's path, then
            // the clicked tree node. A file path is reduced to its folder, and a trailing
            // backslash is added so that a name can be appended directly. For example, the folder
            // D:\www\blog becomes D:\www\blog\.
            SingleItemViewModel node = p as SingleItemViewModel;
            string path = documentRoot; 
            if (ActiveDocument != null)
            {
                path = ActiveDocument.FilePath;
            }

            if (node != null)
            {
                path = node.FullPath;
            }

            if (FileManager.IsFile(path))
            {
                path = FileManager.GetDirectoryPathFromFileNamePath(path);
            }

            // GetNewFileName and GetNewFolderName append names without a separator, so this
            // backslash is what keeps the name inside the folder.
            if (!path.EndsWith("\\"))
            {
                path = path + "\\";
            }
            return path;
        }

        /// <summary>
        /// Created on the first read. Folders and files share the same target-folder resolution.
        /// </summary>
        public ICommand NewDirectoryCommand
        {
            get { return _newDirectoryCommand ?? (_newDirectoryCommand = new Commands.RelayCommand(this.CreateNewDirectory)); }
        }

        void CreateNewDirectory(object p)
        {
            string path = ValidatePathForNewFileName(p);
            CreateNewFolder( path);
        }

        ICommand _editorNewCSSFileCommand = null;
        public ICommand EditorNewCSSFileCommand
        {
            get
            {
                if (_editorNewCSSFileCommand == null)
                {
                    _editorNewCSSFileCommand = new Commands.RelayCommand(p => this.OnNewCSSFileCommand(p));
                }

                return _editorNewCSSFileCommand;
            }
        }

        void OnNewCSSFileCommand(object p)
        {
            string path = ValidatePathForNewFileName(p);
            CreateNewFile(FileAppType.CSS, path);
        }

        //HTML file
        ICommand _editorNewHTMLFileCommand = null;
        public ICommand EditorNewHTMLFileCommand
        {
            get
            {
                if (_editorNewHTMLFileCommand == null)
                {
                    _editorNewHTMLFileCommand = new Commands.RelayCommand(p => this.OnNewHTMLFileCommand(p));
                }

                return _editorNewHTMLFileCommand;
            }
        }

        void OnNewHTMLFileCommand(object p)
        {
            string path = ValidatePathForNewFileName(p);
            CreateNewFile(FileAppType.HTML, path);
        }

        //JAVASCRIPT file
        ICommand _editorNewJavascriptFileCommand = null;
        public ICommand EditorNewJavascriptFileCommand
        {
            get
            {
                if (_editorNewJavascriptFileCommand == null)
                {
                    _editorNewJavascriptFileCommand = new Commands.RelayCommand(p => this.OnNewJavascriptFileCommand(p));
                }

                return _editorNewJavascriptFileCommand;
            }
        }

        void OnNewJavascriptFileCommand(object p)
        {
            string path = ValidatePathForNewFileName(p);
            CreateNewFile(FileAppType.JAVASCRIPT, path);
        }

        //PERL file
        ICommand _editorNewPerlFileCommand = null;
        public ICommand EditorNewPerlFileCommand
        {
            get
            {
                if (_editorNewPerlFileCommand == null)
                {
                    _editorNewPerlFileCommand = new Commands.RelayCommand(p => this.OnNewPerlFileCommand(p));
                }

                return _editorNewPerlFileCommand;
            }
        }

        void OnNewPerlFileCommand(object p)
        {
            string path = ValidatePathForNewFileName(p);
            CreateNewFile(FileAppType.PERL, path);
        }

        //PYTHON file
        ICommand _editorNewPythonFileCommand = null;
        public ICommand EditorNewPythonFileCommand
        {
            get
            {
                if (_editorNewPythonFileCommand == null)
                {
                    _editorNewPythonFileCommand = new Commands.RelayCommand(p => this.OnNewPythonFileCommand(p));
                }

                return _editorNewPythonFileCommand;
            }
        }

        void OnNewPythonFileCommand(object p)
        {
            string path = ValidatePathForNewFileName(p);
            CreateNewFile(FileAppType.PYTHON, path);
        }

        //RUBY file
        ICommand _editorNewRubyFileCommand = null;
        public ICommand EditorNewRubyFileCommand
        {
            get
            {
                if (_editorNewRubyFileCommand == null)
                {
                    _editorNewRubyFileCommand = new Commands.RelayCommand(p => this.OnNewRubyFileCommand(p));
                }

                return _editorNewRubyFileCommand;
            }
        }

        void OnNewRubyFileCommand(object p)
        {
            string path = ValidatePathForNewFileName(p);
            CreateNewFile(FileAppType.RUBY, path);
        }

        //TXT file
        ICommand _editorNewTextFileCommand = null;
        public ICommand EditorNewTextFileCommand
        {
            get
            {
                if (_editorNewTextFileCommand == null)
                {
                    _editorNewTextFileCommand = new Commands.RelayCommand(p => this.OnNewTextFileCommand(p));
                }

                return _editorNewTextFileCommand;
            }
        }

        void OnNewTextFileCommand(object p)
        {
            string path = ValidatePathForNewFileName(p);
            CreateNewFile(FileAppType.TXT, path);
        }

        /// <summary>
        /// The base name is "newfolder". GetNewFolderName picks the first free variant, and the
        /// result of FileManager.CheckAndCreateDirectory is passed straight back to the caller.
        /// </summary>
        bool CreateNewFolder(string path)
        {
            string newfoldername = "newfolder";

            string newpath = GetNewFolderName(path, newfoldername);

            return FileManager.CheckAndCreateDirectory(newpath, false, null);
        }

        /// <summary>
        /// Each FileAppType branch picks an extension and the initial text. Only PHP and HTML start
        /// from an embedded template; the other types start empty. At most one branch can match,
        /// because each one tests a different enum value.
        /// </summary>
        bool CreateNewFile(FileAppType fileType, string path)
        {
            string newfilename = "untitled";

            string source = string.Empty;
            string newpath = null;
            if (fileType == FileAppType.PHP)
            {
                newpath = GetNewFileName(path, newfilename, ".php");

                source = ResourceManager.GetResourceText("MAMPCore.Resources.Templates.editor.new.php.txt");
                FileManager.SaveTextToFile(newpath, source, false);
            }
            if (fileType == FileAppType.HTML)
            {
                newpath = GetNewFileName(path, newfilename, ".html");
                source = ResourceManager.GetResourceText("MAMPCore.Resources.Templates.editor.new.html.txt");

                FileManager.SaveTextToFile(newpath, source, false);
            }
            if (fileType == FileAppType.CSS)
            {
                newpath = GetNewFileName(path, newfilename, ".css");
                source = string.Empty;

                FileManager.SaveTextToFile(newpath, source, false);
            }
            if (fileType == FileAppType.JAVASCRIPT)
            {
                newpath = GetNewFileName(path, newfilename, ".js");
                source = string.Empty;

                FileManager.SaveTextToFile(newpath, source, false);
            }
            if (fileType == FileAppType.PERL)
            {
                newpath = GetNewFileName(path, newfilename, ".pl");
                source = string.Empty;

                FileManager.SaveTextToFile(newpath, source, false);
            }
            if (fileType == FileAppType.PYTHON)
            {
                newpath = GetNewFileName(path, newfilename, ".py");
                source = string.Empty;

                FileManager.SaveTextToFile(newpath, source, false);
            }
            if (fileType == FileAppType.RUBY)
            {
                newpath = GetNewFileName(path, newfilename, ".rb");
                source = string.Empty;

                FileManager.SaveTextToFile(newpath, source, false);
            }
            if (fileType == FileAppType.TXT)
            {
                newpath = GetNewFileName(path, newfilename, ".txt");
                source = string.Empty;

                FileManager.SaveTextToFile(newpath, source, false);
            }

            // newpath stays null only when fileType matched none of the branches above; a failed
            // write leaves no file at newpath.
            if (newpath == null || !FileManager.FileExists(newpath))
            {
                // The file is judged only by whether it exists on disk afterwards, so any write
                // failure ends up here with a modal error and a false result.
                MessageBox.Show("There was an error in creating new file. Please check your path if it is writeable and if you have enough free space.", "Create file", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
            else
            {
                // Goes through OpenFileCommand rather than Open, so the new tab is opened and
                // activated by the same path that a tree click uses.
                OpenFileCommand.Execute(newpath);
                return true;
            }

        }

        /// <summary>
        /// Tries name + extension first, then name1, name2, and so on until FileManager.FileExists
        /// reports a free path. With untitled.php and untitled1.php present, the result is path +
        /// "untitled2.php". The loop has no upper bound.
        /// </summary>
        string GetNewFileName(string path, string name, string extension)
        {
            int i = 0;
            string postfix = string.Empty;
            while (true)
            {
                if (i > 0) postfix = i.ToString();
                string tryPath = path + name + postfix + extension;
                if (!FileManager.FileExists(tryPath))
                {
                    return tryPath;
                }
                i++;
            }
        }

        /// <summary>
        /// Same numbering scheme as GetNewFileName, checked against directories and with no
        /// extension: newfolder, newfolder1, newfolder2, and so on.
        /// </summary>
        string GetNewFolderName(string path, string name)
        {
            int i = 0;
            string postfix = string.Empty;
            while (true)
            {
                if (i > 0) postfix = i.ToString();
                string tryPath = path + name + postfix;
                if (!FileManager.DoesDirectoryExists(tryPath))
                {
                    return tryPath;
                }
                i++;
            }
        }

        ZENVOFEN.ViewModels.Base.FileBaseViewModel _activeDocument = null;
        /// <summary>
        /// Raises PropertyChanged and then ActiveDocumentChanged, and only when the reference
        /// actually changes. Assigning the same tab again is silent.
        /// </summary>
        public ZENVOFEN.ViewModels.Base.FileBaseViewModel ActiveDocument
        {
            get
            {
                return _activeDocument;
            }
            set
            {
                if (_activeDocument != value)
                {
                    _activeDocument = value;
                    RaisePropertyChanged("ActiveDocument");
                    ActiveDocumentChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }
        public event EventHandler ActiveDocumentChanged;

        //Fields 

        string _hostname;
        /// <summary>
        /// Used as the key in thisWorkspace only when the constructor runs. Changing it later
        /// raises the notification but does not re-key the static map.
        /// </summary>
        public string hostname
        {
            get
            {
                return _hostname;
            }
            set
            {
                if (_hostname != value)
                {
                    _hostname = value;
                    RaisePropertyChanged("hostname");
                }
            }
            }

        string _documentRoot;
        /// <summary>
        /// Default target for new files and the base folder for the start-up index lookup.
        /// RecentFiles and ADLayout copy it when they are first created.
        /// </summary>
        public string documentRoot
        {
            get
            {
                return _documentRoot;
            }
            set
            {
                if (_documentRoot != value)
                {
                    _documentRoot = value;
                    RaisePropertyChanged("documentRoot");
                }
            }
        }

        string _editorDocumentRoot;
        public string EditorDocumentRoot
        {
            get
            {
                return _editorDocumentRoot;
            }
            set
            {
                if (_editorDocumentRoot != value)
                {
                    _editorDocumentRoot = value;
                    RaisePropertyChanged("EditorDocumentRoot");
                }
            }
        }

        string _Port;
        /// <summary>
        /// Kept as a string and copied into FileStats on every FileStats read, together with IsSSL
        /// and defaultPort.
        /// </summary>
        public string Port
        {
            get
            {
                return _Port;
            }
            set
            {
                if (_Port != value)
                {
                    _Port = value;
                    RaisePropertyChanged("Port");
                }
            }
        }

        bool _IsSSL;
        public bool IsSSL
        {
            get
            {
                return _IsSSL;
            }
            set
            {
                if (_IsSSL != value)
                {
                    _IsSSL = value;
                    RaisePropertyChanged("IsSSL");
                }
            }
        }

        int _defaultPort;
        public int defaultPort
        {
            get
            {
                return _defaultPort;
            }
            set
            {
                if (_defaultPort != value)
                {
                    _defaultPort = value;
                    RaisePropertyChanged("defaultPort");
                }
            }
        }

        string _messageOnActivate;
        public string MessageOnActivate
        {
            get { return _messageOnActivate; }
            set
            {
                if (_messageOnActivate != value)
                {
                    _messageOnActivate = value;
                    RaisePropertyChanged("MessageOnActivate");
                }
            }
        }

        ObservableCollection<IMenuItemEx> _menuLanguages;
        /// <summary>
        /// Created empty on the first read. The setter replaces the collection without raising a
        /// notification, so bindings that already hold the old collection keep it.
        /// </summary>
        public ObservableCollection<IMenuItemEx> MenuLanguages
        {
            get
            {
                if (_menuLanguages == null)
                {
                    _menuLanguages = new ObservableCollection<IMenuItemEx>();
                }

                return _menuLanguages;
            }
            set
            {
                _menuLanguages = value;
            }
        }

        AvalonDockLayoutViewModel mAVLayout = null;
        /// <summary>
        /// Built once. It receives the tool panes, Open as its open delegate and OpenIndexOnStart
        /// as a callback, and reading FileStats here triggers one more FileStats initialization.
        /// </summary>
        public AvalonDockLayoutViewModel ADLayout
        {
            get
            {
                if (mAVLayout == null)
                    mAVLayout = new AvalonDockLayoutViewModel(FileStats, RecentFiles, PHPOutputLog, ApacheOutputLog, this.Open, hostname, documentRoot, OpenIndexOnStart, CustomBrowser, MySQLOutputLog);
                
                return mAVLayout;
            }
        }

        /// <summary>
        /// Returns immediately. The message shows asynchronously, and the empty continuation only
        /// schedules back onto the caller's synchronization context.
        /// </summary>
        public void ShowMessageActivated(string message, string caption)
        {
            dialogCoordinator.ShowMessageAsync(this, caption, message).ContinueWith(t => 
                {
                }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Splits the configured list on commas without trimming, so an entry such as " index.php"
        /// keeps its leading space. Every entry that exists under documentRoot gets its own prompt,
        /// so two matches produce two dialogs.
        /// </summary>
        public void OpenIndexOnStart()
        {
            if (modeldata.EditorOpenIndex)
            {
                string[] filesToCheck = modeldata.EditorOpenIndexFileNames.Split(',');
                foreach (string file in filesToCheck)
                {
                    // Joins the root and the name with a backslash and lets ClearExcessBackSlashes
                    // collapse any doubles created when documentRoot already ends in one.
                    string fullPathFile = FileManager.ClearExcessBackSlashes(documentRoot + "\\" + file);
                    if (FileManager.FileExists(fullPathFile))
                    {
                        PerformDialogCoordinatorAction(ShowMessage(@fullPathFile), true);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the prompt as a deferred action so that PerformDialogCoordinatorAction can run
        /// it. The continuation scheduler is captured when the action runs, so it must run on a
        /// thread that has a synchronization context, or
        /// TaskScheduler.FromCurrentSynchronizationContext throws.
        /// </summary>
        Action ShowMessage(string path)
        {
            return () =>
            {
                var message = "Currently you have no open documents. Would you like to show default index file?";
                this.dialogCoordinator.ShowMessageAsync(this, "Open index file", message, MessageDialogStyle.AffirmativeAndNegative).ContinueWith(t =>
                {
                    // Yes opens and activates the index file. Any other answer clears
                    // FileStats.IsBrowserLoading, which again re-initializes FileStats through its
                    // getter.
                    if (t.Result == MessageDialogResult.Affirmative)
                    {
                        var doc = this.Open(path);
                        this.ActiveDocument = doc;
                    }
                    else
                    {
                        this.FileStats.IsBrowserLoading = false;
                    }

                }, TaskScheduler.FromCurrentSynchronizationContext());

            };
        }

        /// <summary>
        /// Invokes the action directly on the calling thread.
        /// </summary>
        private async void PerformDialogCoordinatorAction(Action action, bool runInMainThread)
        {
            action.Invoke();
        }

        /// <summary>
        /// Ensures the per-user editor layout folder exists. A failure to create it is swallowed,
        /// and the path is returned either way.
        /// </summary>
        public static string DirAppData
        {
            get
            {
                var path = MAMPCore.Settings.Settings.GetCurrentUserEditorLayoutsFolder();

                try
                {
                    if (!Directory.Exists(path))
                        Directory.CreateDirectory(path);
                }
                catch
                {
                    
                }
                return path;
            }


        }

        /// <summary>
        /// Dirty text tabs ask Yes/No/Cancel. Cancel keeps the tab, Yes saves through Save (which
        /// may show a Save As dialog), and No discards the changes. Closing an image tab also moves
        /// the focus to the first remaining tab, or to null when none are left.
        /// </summary>
        internal void Close(ZENVOFEN.ViewModels.Base.FileBaseViewModel doc)
        {
            FileViewModel vmFile = doc as FileViewModel;
            if (vmFile != null)
            {
                if (vmFile.IsDirty)
                {
                    MessageBoxResult result = MessageBox.Show(
                        String.Format("Save changes for file '{0}'?", vmFile.FileName),
                        "AvalonDock Test App",
                        MessageBoxButton.YesNoCancel);
                    if (result == MessageBoxResult.Cancel)
                        return;
                    if (result == MessageBoxResult.Yes)
                    {
                        this.Save(vmFile);
                    }
                }
                // Only the collection is changed for text tabs. ActiveDocument is not reassigned
                // in this branch.
                this._files.Remove(vmFile);
            }
            else
            {
                StartPageViewModel vmStartPage = doc as StartPageViewModel;
                if (vmStartPage != null)
                {
                    this._files.Remove(doc);
                    if (this._files.Count == 0)
                        this.ActiveDocument = null;
                    else
                        this.ActiveDocument = this._files[0];
                }
                else
                {
                    // It is one of the Tool Panes, not a document

                }
                
            }
        }

        //Saving

        internal void Save(FileViewModel fileToSave, Boolean saveAsFlag = false)
        {
            // A tab without a path, or an explicit Save As, asks for a target first. When the
            // dialog returns true, the chosen name becomes the tab's path before the write.
            if (fileToSave.FilePath == null || saveAsFlag)
            {
                Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();

                if (dlg.ShowDialog() == true)
                    fileToSave.SetFilePath(dlg.FileName);
                Debug.WriteLine(dlg.InitialDirectory);
                Debug.WriteLine(dlg.Title);
                Debug.WriteLine(dlg.FileName);
            }

            // Writes the whole editor text, replacing the file, and clears the dirty flag only
            // after File.WriteAllText returns. A write exception leaves the tab marked dirty.
            File.WriteAllText(fileToSave.FilePath, fileToSave.Document.Text);
            fileToSave.IsDirty = false;
        }

        /// <summary>
        /// Shell helpers. Each of the three methods below does nothing when its item or path is
        /// null, and otherwise passes the path to FileManager.
        /// </summary>
        internal void OpenFileLocationOfSingleItem(SingleItemViewModel fileToLocation)
        {
            if (fileToLocation == null || fileToLocation.FullPath == null)
            {

            }
            else
            {
                FileManager.OpenFileInExplorerWinShell(fileToLocation.FullPath);
            }
        }

        internal void OpenFileLocation(FileViewModel fileToLocation)
        {
            if (fileToLocation == null || fileToLocation.FilePath == null)
            {

            } else
            {
                FileManager.OpenFileInExplorerWinShell(fileToLocation.FilePath);
            }
        }

        internal void OpenFilePropertiesDialog(FileViewModel fileToLocation)
        {
            if (fileToLocation == null || fileToLocation.FilePath == null)
            {

            }
            else
            {
                FileManager.ShowFilePropertiesShell(fileToLocation.FilePath);
            }
        }

        private ICommand _toggleEditorOptionCommand = null;
        public ICommand ToggleEditorOptionCommand
        {
            get
            {
                if (_toggleEditorOptionCommand == null)
                {
                    // The execute side goes to OnToggleEditorSingleOption, and the command is
                    // enabled only while a document is active.
                    _toggleEditorOptionCommand = new Commands.RelayCommand(p => this.OnToggleEditorSingleOption(p), p => this.CanToggleEditorOption(p));
                }

                return _toggleEditorOptionCommand;
            }
        }

        bool CanToggleEditorOption(object parameter)
        {
            if (ActiveDocument != null) return true;
            return false;
        }

        /// <summary>
        /// Handler for ToggleEditorOptionsAggregator. The event carries only which option changed;
        /// the value is read from modeldata.
        /// </summary>
        void UpdateEditorOptions(ToggleEditorOption obj)
        {
            OnToggleEditorOption(obj);
        }

        private void OnToggleEditorSingleOption(object parameter)
        {
        }

        /// <summary>
        /// Iterates over a snapshot made with ToList, so tabs added or removed during the loop do
        /// not disturb the enumeration. Image tabs are skipped by OfType.
        /// </summary>
        private void OnToggleEditorOption(object parameter)
        {
            {
                foreach(FileViewModel f in Files.OfType<FileViewModel>().ToList())
                {
                    ChangeDocumentEditorOptions(f, parameter);
                }
            }
        }

        /// <summary>
        /// Copies the current modeldata value for the named option into one document. Null,
        /// non-enum parameters and options without a case are ignored, and repeating a call only
        /// writes the same value again.
        /// </summary>
        void ChangeDocumentEditorOptions(FileViewModel f, object parameter)
        {
            if (parameter == null) return;
            if (!(parameter is ToggleEditorOption)) return;

            ToggleEditorOption myOption = (ToggleEditorOption)parameter;

            if (f != null)
            {
                switch (myOption)
                {
                    case ToggleEditorOption.WordWrap:
                        {
                            f.WordWrap = modeldata.EditorWrapLine;
                            break;
                        }
                    case ToggleEditorOption.LineNumbers:
                        {
                            f.ShowLineNumbers = modeldata.EditorLineNum;
                            break;
                        }

                    // ShowSpaces, ShowTabs and ShowEndOfLine all read the single EditorShowInv
                    // flag, so the three always follow that one setting.
                    case ToggleEditorOption.ShowSpaces:
                        {
                            f.TextOptions.ShowSpaces = modeldata.EditorShowInv;
                            break;
                        }
                    case ToggleEditorOption.ShowTabs:
                        {
                            f.TextOptions.ShowTabs = modeldata.EditorShowInv;
                            break;
                        }
                    case ToggleEditorOption.ShowEndOfLine:
                        {
                            f.TextOptions.ShowEndOfLine = modeldata.EditorShowInv;
                            break;
                        }
                    case ToggleEditorOption.CodeFold:
                        {
                            f.CodeFolding = modeldata.EditorCodeFold;
                            break;
                        }
                    // Both page-guide options set visibility and column together, so a change to
                    // either refreshes both.
                    case ToggleEditorOption.PageGuide:
                    case ToggleEditorOption.PageGuideColumn:
                        {
                            f.TextOptions.ShowColumnRuler = modeldata.EditorPageGuide;
                            f.TextOptions.ColumnRulerPosition = modeldata.EditorPageGuideColumn;
                            break;
                        }
                    case ToggleEditorOption.IndentSpaces:
                        {
                            f.TextOptions.ConvertTabsToSpaces = modeldata.EditorIdentSpaces;
                            break;
                        }
                    case ToggleEditorOption.IndentWidth:
                        {
                            f.TextOptions.InheritWordWrapIndentation = modeldata.EditorIndentNewLinesSame;
                            break;
                        }
                    case ToggleEditorOption.IndentSpaceWidth:
                        {
                            f.TextOptions.IndentationSize = modeldata.EditorIndentWidth;
                            break;
                        }
                    case ToggleEditorOption.HighlightCurrentLine:
                        {
                            f.TextOptions.HighlightCurrentLine = modeldata.EditorHighlightCurrentLine;
                            break;
                        }
                    case ToggleEditorOption.EnableRectangularSelection:
                        {
                            f.TextOptions.EnableRectangularSelection = modeldata.EditorEnableRectangularSelection;
                            break;
                        }
                    case ToggleEditorOption.EnableTextDragDrop:
                        {
                            f.TextOptions.EnableTextDragDrop = modeldata.EditorEnableTextDragDrop;
                            break;
                        }
                }
            }
        }

        private ICommand _selectItemCommand;
        public ICommand selectItemCommand
        {
            // LoadPage has no body, so selection changes have no effect here.
            get { return _selectItemCommand ?? (_selectItemCommand = new Commands.RelayCommand(param => this.LoadPage(param))); }
        }

        private ICommand _DoubleClickCommand;
        public ICommand DoubleClickCommand
        {
            get { return _DoubleClickCommand ?? (_DoubleClickCommand = new Commands.RelayCommand(param => this.OpenPage(param))); }
        }

        private void LoadPage(Object selectedMenuItem)
        {

        }

        /// <summary>
        /// Only writes the node's name, path and directory flag to the debug output. The parameter
        /// is expected to be a SingleItemViewModel.
        /// </summary>
        private void OpenPage(Object selectedMenuItem)
        {
            SingleItemViewModel singleItem = selectedMenuItem as SingleItemViewModel;
            Debug.WriteLine(singleItem.Name);
            Debug.WriteLine(singleItem.FullPath);
            Debug.WriteLine(singleItem.IsDir);
        }

        /// <summary>
        /// Selects and expands the first entry of _items when it has one. A null or empty list
        /// returns without doing anything.
        /// </summary>
        internal void PerformSearch()
        {
            if (_items == null || _items.Count == 0) return;
            var firstChild = _items.First();
            firstChild.IsSelected = true;
            firstChild.IsExpanded = true;
        }


        ICommand _SearchItemCommand;
        public ICommand SearchItemCommand
        {
            // Runs PerformSearch, regardless of the item passed in.
            get { return _SearchItemCommand ?? (_SearchItemCommand = new Commands.RelayCommand(this.SelectSearchItem)); }
        }

        private void SelectSearchItem(Object selectedMenuItem)
        {
            PerformSearch();
            SingleItemViewModel singleItem = selectedMenuItem as SingleItemViewModel;
        }

        readonly ReadOnlyCollection<SingleItemViewModel> _items;

        ICommand _ReloadCurrentWebPageCommand;
        public ICommand ReloadCurrentWebPageCommand
        {
            get { return _ReloadCurrentWebPageCommand ?? (_ReloadCurrentWebPageCommand = new Commands.RelayCommand(this.ReloadCurrentWebPage)); }
        }

        /// <summary>
        /// Reading FileStats re-initializes the pane before its ReloadPageCommand runs.
        /// </summary>
        private void ReloadCurrentWebPage(object obj)
        {
            FileStats.ReloadPageCommand.Execute(null);
        }

        ICommand _openFindReplaceDialogCommand;
        public ICommand OpenFindReplaceDialogCommand
        {
            // A new command object is created on every read of this property.
            get
            {
                _openFindReplaceDialogCommand = new Commands.RelayCommand(p => this.OpenFindReplaceDialogForDocument(p));
                return _openFindReplaceDialogCommand;
            }
        }

        /// <summary>
        /// Convert.ToInt32 turns a parameter such as "1" into tab 1 and a null parameter into 0. A
        /// non-numeric string throws FormatException. The tab index is set before the non-modal
        /// dialog opens, so the dialog starts on that tab.
        /// </summary>
        private void OpenFindReplaceDialogForDocument(object obj)
        {
            if (ActiveDocument != null)
            {
                if (ActiveDocument is FileViewModel)
                {
                    int parseTabPosition = Convert.ToInt32(obj);
                    (ActiveDocument as FileViewModel).SelectedTabItem = parseTabPosition;

                    FindReplaceDialog dialog = new FindReplaceDialog(ActiveDocument as FileViewModel, this);
                    dialog.Show();
                }
            }
        }

        ICommand _findNextOccuranceCommand;
        public ICommand FindNextOccuranceCommand
        {
            get { return _findNextOccuranceCommand ?? (_findNextOccuranceCommand = new Commands.RelayCommand(this.FindNextWordOccuranceInEditorText)); }
        }

        /// <summary>
        /// Runs the active text tab's own FindNextCommand with an empty parameter. Image tabs and
        /// an empty workspace are ignored.
        /// </summary>
        private void FindNextWordOccuranceInEditorText(object obj)
        {
            if (ActiveDocument != null)
            {
                if (ActiveDocument is FileViewModel)
                {
                    FileViewModel activeFile = ActiveDocument as FileViewModel;
                    activeFile.FindNextCommand.Execute(string.Empty);
                }
            }
        }

        /// <summary>
        /// Uses the AvalonEdit definition registered under the given name when one exists. "None"
        /// and "txt" clear highlighting. Any other unregistered name falls back to the "PHP"
        /// definition, so an unknown language name shows PHP colouring.
        /// </summary>
        public void ChangeEditorHighlighting(string EditorLanguageSelected)
        {
            FileViewModel model = ActiveDocument as FileViewModel;
            if (model != null)
            {
                if (HighlightingManager.Instance.GetDefinition(EditorLanguageSelected) != null)
                {
                    model.HighlightDef = HighlightingManager.Instance.GetDefinition(EditorLanguageSelected);
                } else
                {
                    if (EditorLanguageSelected == "None" || EditorLanguageSelected == "txt")
                    {
                        model.HighlightDef = null;
                    }
                    else model.HighlightDef = HighlightingManager.Instance.GetDefinition("PHP");
                }
            }
        }
    }
}
