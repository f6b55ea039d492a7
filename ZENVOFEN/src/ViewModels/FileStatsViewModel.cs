/*
 * Shows a tool pane that follows the active document of one host's workspace and turns that
 * document's file path into a URL for a preview browser. It also shows the file's size and last
 * write time, a flag for files outside the document root, and a toggle for a read-only HTML source
 * view. HostName, Port, IsSSL and defaultPort must be set before InitFileStatsData subscribes to
 * that workspace's ActiveDocumentChanged. Each change then runs CreateUrlForHostAndFileName, which
 * fills the file statistics and builds the address through ConstructUrl. PageHTML replaces the
 * source viewer's document, and ReloadPage makes the browser reload by clearing ActiveFilePath and
 * setting it again.
 */
#region Using Directives

using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Highlighting;
using MAMPCore.Utility;
using ZENVOFEN.Commands;
using ZENVOFEN.ViewModels.Base;
using Prism.Events;
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Windows.Input;
using System.Windows.Media.Imaging;

#endregion Using Directives

namespace ZENVOFEN.ViewModels {
    public class FileStatsViewModel : ToolViewModel {

        /// <summary>
        /// Chains to the parameterless constructor first, so the icon and source viewer exist
        /// before the aggregator is stored.
        /// </summary>
        public FileStatsViewModel(IEventAggregator aggregator) : this() {
            eventAggregator = aggregator;
        }
        /// <summary>
        /// Passed as the close callback of the embedded source viewer created below.
        /// </summary>
        private void CloseDocument(FileBaseViewModel fileToClose) {
           
        }

        public FileStatsViewModel() : base("Web Preview") {
            ContentId = ToolContentId;

            // A BitmapImage's source may only be set between BeginInit and EndInit; the pack URI
            // points to a resource built into the application.
            BitmapImage bmp = new BitmapImage();
            bmp.BeginInit();
            bmp.UriSource = new Uri("pack://application:,,,/Images/web.png");
            bmp.EndInit();
            IconSource = bmp;

            // The embedded viewer starts with an empty document, disallows replace, shows line
            // numbers and uses HTML highlighting; PageHTML swaps its document later.
            vmData = new FileViewModel(null, CloseDocument, null, null,null);
            vmData.Document = new ICSharpCode.AvalonEdit.Document.TextDocument(string.Empty);
            vmData.IsReplaceDisAllowed = true;
            vmData.ShowLineNumbers = true;
            vmData.HighlightDef = ICSharpCode.AvalonEdit.Highlighting.HighlightingManager.Instance.GetDefinition("HTML");
        }

        public void InitFileStatsData()
        {
            // The indexer looks up the workspace by HostName, so HostName must be set first.
            // Calling this twice subscribes twice, and the handler would then run twice per
            // change.
            Workspace.thisWorkspace[this.HostName].ActiveDocumentChanged += OnActiveDocumentChanged;

            workspace = Workspace.thisWorkspace[this.HostName];
        }

        private void OnActiveDocumentChanged(object sender, EventArgs e)
        {
           
                // A document counts only if it exists, has a path and that file is on disk;
                // otherwise the statistics and URL are reset below.
                if(Workspace.thisWorkspace[this.HostName].ActiveDocument != null && Workspace.thisWorkspace[this.HostName].ActiveDocument.FilePath != null && File.Exists(Workspace.thisWorkspace[this.HostName].ActiveDocument.FilePath))
                {
                    // The URL is built, and FileSize and LastModified are set, before the
                    // document-root check. A file outside the root therefore still shows its
                    // statistics, while ActiveFilePath is cleared.
                    string url = CreateUrlForHostAndFileName(Workspace.thisWorkspace[this.HostName].ActiveDocument.FilePath, Workspace.thisWorkspace[this.HostName].documentRoot);

                    if (FileManager.IsPathChildOfBasePath(Workspace.thisWorkspace[this.HostName].documentRoot, Workspace.thisWorkspace[this.HostName].ActiveDocument.FilePath))
                    {
                        ActiveFilePath = url;
                        PathIsNotInDocumentRoot = false;
                    }
                    else
                    {
                        ActiveFilePath = null;
                        PathIsNotInDocumentRoot = true;
                    }

                }
                else
                {
                    // DateTime.MinValue and a size of 0 mark "no file" for the bindings.
                    FileSize = 0;
                    LastModified = DateTime.MinValue;
                    ActiveFilePath = null;
                    PathIsNotInDocumentRoot = false;
                }    
           
        }

        public string CreateUrlForHostAndFileName(string FilePath, string documentRoot)
        {
                 
                    // FileInfo.Length throws for a missing file; the caller has already checked
                    // File.Exists.
                    FileInfo fileInfo = new FileInfo(FilePath);
                    FileSize = fileInfo.Length;
                    LastModified = fileInfo.LastWriteTime;

                    // Replace removes every occurrence of documentRoot anywhere in the path, and
                    // it is case-sensitive, so a root that differs only in letter case stays in
                    // the URL.
                    string urlRest = FilePath.Replace(documentRoot, string.Empty);

                    urlRest = FileManager.ChangeBackSlashToSlash(urlRest);
                    urlRest = FileManager.ClearExcessSlashes(urlRest);

                    // Drops leading slashes because ConstructUrl adds its own "/" after the port.
                    urlRest = urlRest.TrimStart('/');

                    var urlFromSettings = ConstructUrl(HostName, urlRest, Port, IsSSL, defaultPort);




                    return urlFromSettings;
        }

        private string ConstructUrl(string hostname, string innerpath, string port, bool isSSL, int defaultPort)
        {

            // port ist immer ein string, wenn er null ist überschreibe ihn direkt
            string portnew = string.Empty;
            if (string.IsNullOrEmpty(port))
                portnew = ":" + defaultPort.ToString();
            else
                portnew = ":" + port;


            // Überprüfen ssl um richtige Url zu erstellen zb: http oder https

            string scheme = "http://";
            if (isSSL)
            {
                scheme = "https://";
            }

            string url = scheme + hostname + portnew + "/" + innerpath;

            return url;
        }

        /// <summary>
        /// Defines the unique identifier for this tool.
        /// </summary>
        public const string ToolContentId = "FileStatsTool";

        /// <summary>
        /// The host whose workspace this pane follows, and how its address is made: the host's
        /// port (empty for the web server's port, defaultPort) and whether it is served over SSL.
        /// </summary>
        public string HostName { get; set; }

        public string Port { get; set; }

        public bool IsSSL { get; set; }

        public int defaultPort { get; set; }

        private string _activeFilePath;

        /// <summary>
        /// The address of the active document on the host, which the preview browser loads; null
        /// when no document of the document root is active.
        /// </summary>
        public string ActiveFilePath
        {
            // Raises a change only when the value differs, which is why ReloadPage passes through
            // null.
            get { return _activeFilePath; }
            set
            {
                if (_activeFilePath != value)
                {
                    _activeFilePath = value;
                    RaisePropertyChanged(nameof(ActiveFilePath));
                }
            }
        }

        private bool _pathIsNotInDocumentRoot;

        /// <summary>
        /// True only when an existing active file lies outside the document root; the view can show
        /// a notice instead of the preview.
        /// </summary>
        public bool PathIsNotInDocumentRoot
        {
            get { return _pathIsNotInDocumentRoot; }
            set
            {
                if (_pathIsNotInDocumentRoot != value)
                {
                    _pathIsNotInDocumentRoot = value;
                    RaisePropertyChanged(nameof(PathIsNotInDocumentRoot));
                }
            }
        }

        private long _fileSize;

        public long FileSize
        {
            get { return _fileSize; }
            set
            {
                if (_fileSize != value)
                {
                    _fileSize = value;
                    RaisePropertyChanged(nameof(FileSize));
                }
            }
        }

        private DateTime _lastModified;

        public DateTime LastModified
        {
            get { return _lastModified; }
            set
            {
                if (_lastModified != value)
                {
                    _lastModified = value;
                    RaisePropertyChanged(nameof(LastModified));
                }
            }
        }

        private bool _isBrowserLoading;

        /// <summary>
        /// Unlike the other properties, this raises PropertyChanged on every set, even when the
        /// value is unchanged.
        /// </summary>
        public bool IsBrowserLoading
        {
            get { return _isBrowserLoading; }
            set
            {
                _isBrowserLoading = value;
                RaisePropertyChanged(nameof(IsBrowserLoading));
            }
        }

        private string _pageHTML;

        public string PageHTML
        {
            get { return _pageHTML; }
            set
            {
                if (_pageHTML != value)
                {
                    _pageHTML = value;
                    RaisePropertyChanged(nameof(PageHTML));
                    // Each new page source builds a fresh TextDocument for the read-only viewer
                    // rather than editing the old one.
                    vmData.Document = new ICSharpCode.AvalonEdit.Document.TextDocument(_pageHTML);
                }
            }
        }

        private bool _sourceHTMLVisible;

        public bool SourceHTMLVisible
        {
            get { return _sourceHTMLVisible; }
            set
            {
                if (_sourceHTMLVisible != value)
                {
                    _sourceHTMLVisible = value;
                    RaisePropertyChanged(nameof(SourceHTMLVisible));
                }      
            }
        }

        private FileViewModel _vmData;

        public FileViewModel vmData
        {
            get { return _vmData; }
            set
            {
                _vmData = value;
                RaisePropertyChanged(nameof(vmData));
            }
        }

        private Workspace _workspace;

        /// <summary>
        /// Set by InitFileStatsData to the workspace this pane follows, so the view can bind to it.
        /// </summary>
        public Workspace workspace
        {
            get { return _workspace; }
            set
            {
                _workspace = value;
                RaisePropertyChanged(nameof(workspace));
            }
        }

        #region Reloadpage command

        private ICommand _ReloadPageCommand;

        public ICommand ReloadPageCommand
        {
            // Created lazily on first access and then reused.
            get { return _ReloadPageCommand ?? (_ReloadPageCommand = new RelayCommand(ReloadPage)); }
        }

        private void ReloadPage(object selectedMenuItem)
        {
            // Setting null and then the old address raises two change notifications, so the
            // browser reloads the same URL. The menu-item argument is not used.
            string CurrentActiveFilePath = ActiveFilePath;
            ActiveFilePath = null;
            ActiveFilePath = CurrentActiveFilePath;
        }

        #endregion

        public IEventAggregator eventAggregator { get; set; }

        #region ViewSource Command

        private ICommand _viewSourceCommand;

        public ICommand ViewSourceCommand
        {
            get { return _viewSourceCommand ?? (_viewSourceCommand = new RelayCommand(ViewSource)); }
        }

        private void ViewSource(object obj)
        {
            // Flips the source view on each invocation.
            if (SourceHTMLVisible)
                SourceHTMLVisible = false;
            else
                SourceHTMLVisible = true;
        }

        #endregion
    }
}
