/*
 * Displays text in a rich text box window in one of three modes: a literal string placed in the
 * first paragraph at construction, a file read from disk after the window first renders, or a
 * configuration and diagnostics summary built from the model and settings. In file mode the path
 * travels from the constructor through the filename field to LoadTextDocument. That method runs on
 * a worker thread and leaves an open FileStream in fStream, which the UI continuation in
 * OnContentRendered loads into the document and then closes. The summary is mostly written
 * synchronously into the document's first paragraph. A task chain then alternates between pool
 * threads and the UI context to append a module list, interface addresses and a connection listing
 * as each becomes available. Both public constructors chain to the private one, which must build
 * the components before either of them writes content.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using System.Management;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceProcess;
using System.Text;
using System.IO;
using MAMPCore;
using MAMPCore.Model;
using MAMPCore.Utility;
using MAMPCore.Helpers;
using System.Security.Policy;
using MAMPCore.Settings;
using Infrastructure.Services;

namespace ZENVOFEN.Windows
{
    /// <summary>
    /// Interaction logic for TextViewer.xaml
    /// </summary>
    public partial class TextViewer : WindowBase
    {
        /// <summary>
        /// Set only by the summary constructor. That constructor also assigns the same model to
        /// DataContext, so bindings declared in the window see the object this field holds.
        /// </summary>
        private IModel dataCtx { get; set; }

        private AppSettings appSettings { get; set; }

        private Boolean createsummary = false;

        /// <summary>
        /// In file mode this is a path handed to LoadTextDocument. In string mode it holds the text
        /// itself, and the later load attempt only succeeds if that text happens to name an
        /// existing file. The summary constructor never sets it, so it stays null there.
        /// </summary>
        private string filename { get; set; }

        private bool isstring { get; set; }

        private string text { get; set; }

        /// <summary>
        /// Written by LoadTextDocument on a worker thread, then read and closed by the UI
        /// continuation in OnContentRendered. Null means there is nothing to load into the
        /// document.
        /// </summary>
        private FileStream fStream { get; set; }

        /// <summary>
        /// The string and summary constructors set this to false. OnContentRendered later
        /// overwrites it with the result of LoadTextDocument, so in file mode it is null until the
        /// worker finishes.
        /// </summary>
        private bool? DialogResultForOperation;

        /// <summary>
        /// Window for viewing text documents and logs.
        /// </summary>
        private TextViewer(string Title)
        {
            // InitializeComponent must run before anything else here. It builds
            // RichTextBoxTextViewer, whose first paragraph CreateCommonText and CreateSummaryText
            // write into right after this constructor returns.
            InitializeComponent();
            base.Title = Title;
            // With the default MaxHeight stacking strategy, a line takes the larger of LineHeight
            // and its content height. A value of 1 therefore makes each line only as tall as its
            // text, keeping long logs and the summary compact.
            this.RichTextBoxTextViewer.Document.LineHeight = 1;
            // The handler only writes a log entry. Closing still fires when Exit_Click calls
            // Close, so every way of closing the window is logged.
            this.Closing += TextViewer_Closing;
        }

        /// <summary>
        /// Logging of closing the window.
        /// </summary>
        private void TextViewer_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            log.Add2Log("I", "Closing text viewer.");
        }

        /// <summary>
        /// Common text mode viewer.
        /// </summary>
        public TextViewer(string Title, string filename, bool isstring = false)
            : this(Title)
        {
            // In string mode the filename argument is the displayed text, so that whole text is
            // written into the log as well.
            log.Add2Log("I", "Text viewer load file is:" + filename);

            this.filename = filename;
            this.isstring = isstring;

            // String mode fills the document at once. File mode adds nothing here and defers
            // reading until OnContentRendered, so the window can appear before the file is opened.
            if (this.isstring)
            {
                this.DialogResultForOperation = false;

                this.CreateCommonText(Title, filename);
            }
        }

        /// <summary>
        /// Viewer for log created in backup window.
        /// </summary>
        public TextViewer(bool createsummary, string Title, IModel dataApp, AppSettings appDataSettings)
            : this(Title)
        {
            // The model goes into both dataCtx and DataContext. CreateSummaryText receives it
            // directly as a parameter rather than reading either of them.
            this.dataCtx = dataApp;
            this.DataContext = dataApp;
            this.DialogResultForOperation = false;
            // This call runs inside the constructor, so every synchronous section, live service
            // check and log tail read finishes before the window is shown. Its task continuations
            // use FromCurrentSynchronizationContext, which needs the constructor to run on the UI
            // thread.
            this.CreateSummaryText(dataApp, appDataSettings);
        }


        /// <summary>
        /// Creating common text of string params.
        /// </summary>
        /// <param name="Title"></param>
        /// <param name="text"></param>
        private void CreateCommonText(string Title, string text)
        {
            log.Add2Log("I", "Creating common text for: " + Title);

            // The foreach casts every block to Paragraph and stops at the first one. The document
            // must therefore start with a Paragraph: a different first block throws
            // InvalidCastException, and an empty Blocks collection leaves paragraph null so the
            // next Inlines call throws.
            Paragraph paragraph = null;

            // Take the first paragraph of the document.
            foreach (Paragraph par in this.RichTextBoxTextViewer.Document.Blocks)
            {
                paragraph = par;
                break;
            }

            // In string mode, the filename argument carries the text to show, not a path. It is
            // wrapped in line breaks inside the first paragraph.
            paragraph.Inlines.Add(new LineBreak());

            // Adding a plain string to the inline collection wraps it in a Run. Any newlines
            // inside the text stay in that single run rather than becoming separate LineBreak
            // elements.
            paragraph.Inlines.Add(text);

            paragraph.Inlines.Add(new LineBreak());
        }


        /// <summary>
        /// Overriden for data opening and content rendering of the UI.
        /// </summary>
        protected override void OnContentRendered(EventArgs e)
        {
            // OnContentRendered fires after the first render, so the window is already visible,
            // and any summary or string text already drawn, before the worker starts touching the
            // file system.
            base.OnContentRendered(e);

            // The load always runs on a worker thread, even for the summary and string modes; with
            // no file it only sets fStream to null and returns false. The result is stored in
            // DialogResultForOperation, overwriting the false set by the constructors.
            Task loadtask = Task.Factory.StartNew(() => this.DialogResultForOperation = this.LoadTextDocument(this.filename));

            // The continuation is scheduled on the UI synchronization context because TextRange
            // and the RichTextBox document may only be touched on the dispatcher thread. It runs
            // whether or not the load succeeded, so it branches on fStream rather than on the task
            // result.
            var result = loadtask.ContinueWith((continuation) =>
            {
                if (this.fStream != null)
                {
                    log.Add2Log("I", "Opening fstream log in viewer.");
                    // The range spans the whole document, from its start to its end.
                    TextRange documentTextRange = new TextRange(RichTextBoxTextViewer.Document.ContentStart, RichTextBoxTextViewer.Document.ContentEnd);
                    // Loading into a range that spans ContentStart to ContentEnd replaces the
                    // whole document, so any text already placed there by CreateCommonText or
                    // CreateSummaryText is discarded when a file stream was opened.
                    documentTextRange.Load(this.fStream, DataFormats.Text);
                    // The stream is opened on the worker thread but closed here on the UI thread,
                    // so its lifetime spans both tasks. If Load throws, this line is never
                    // reached.
                    this.fStream.Close();
                } else {
                    // This branch is also taken in summary and string mode, where no file is
                    // expected, so an error entry here does not by itself mean something failed.
                    log.Add2Log("E", "Fstream for log is null.");
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }


        private void GetCommResult(string s)
        {
        }

        private void GetCommError(Exception ex)
        {
        }


        /// <summary>
        /// Maps a flag to the localized Yes or No resource string. Nearly every flag line in the
        /// summary goes through this, so changing the wording here changes them all.
        /// </summary>
        String ConvertBoolToString(bool flag)
        {
            return flag ? Properties.Resources.MAMP_Yes : Properties.Resources.MAMP_No;
        }

        /// <summary>
        /// Creates a summary info about the server. Used for copy/paste in bug-reporting.
        /// </summary>
        private void CreateSummaryText(IModel data, AppSettings appDataSettings)
        {
            log.Add2Log("I", "Creating summary text.");

            // Captured by the task lambdas below and reassigned on a pool thread. An empty list
            // here is only the starting value before NetworkHelper replaces it.
            List<string> networkInterfaceIPs = new List<string>();

            // The paragraph node where we will work with.
            Paragraph paragraph = null;

            // Take the first paragraph of the document.
            foreach (Paragraph par in this.RichTextBoxTextViewer.Document.Blocks)
            {
                // Every section that follows is appended as runs and breaks inside this single
                // paragraph. The whole summary is therefore one block that copies out as plain
                // lines, with headings distinguished only by size and weight.
                paragraph = par;
                break;
            }

            // This builds an indent of tabsize spaces, here 8, prefixed to each value line under a
            // bold section heading.
            int tabsize = 8;
            String space = "";
            for (int i = 0; i < tabsize; i++)
            {
                space = space + " ";
            }

            // Section headings are 4 points larger than the paragraph text, so a 12 pt body gives
            // 16 pt headings.
            double largerSize = paragraph.FontSize + 4;

            // Each heading is a bold run inside the same paragraph, not a separate block. The two
            // breaks after it end the heading line and leave a blank line before the indented
            // values.
            paragraph.Inlines.Add(new Bold(new Run("MAMP PRO"))
            {
                FontSize = largerSize,
                FontWeight = FontWeights.Bold
            });

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(new LineBreak());

            // The build version is read from the executing assembly, so it reports the running
            // program rather than a stored setting.
            paragraph.Inlines.Add(space + FileManager.GetMAMPBuildVersion(Assembly.GetExecutingAssembly()));

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(space + Properties.Resources.About_Serialnumber + " " + MessageForSerialBox);

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(new Bold(new Run(Properties.Resources.ControlPanel_TabGeneral))
            {
                FontSize = largerSize,
                FontWeight = FontWeights.Bold
            });

            paragraph.Inlines.Add(new LineBreak());

            // General section lines follow a fixed pattern: the indent, a localized label, a
            // separator, then Yes or No from ConvertBoolToString.
            paragraph.Inlines.Add(space + Properties.Resources.Preferences_OpenWebStart + ": " + ConvertBoolToString(data.OpenStartPageOnMAMPStart));

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(space + Properties.Resources.Preferences_PathtoWebStart + " " + data.StartPageForMAMP);

            paragraph.Inlines.Add(new LineBreak());

            // Two resource strings are joined with a space to form this label, followed by the
            // flag.
            paragraph.Inlines.Add(space + Properties.Resources.Preferences_AllowSaving + " " + Properties.Resources.Preferences_Rootinvalid + " " + ConvertBoolToString(data.InvalidDocumentRoot));

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(space + Properties.Resources.Preferences_AllowSaving + " " + Properties.Resources.Preferences_IPinvalid + " " + ConvertBoolToString(data.InvalidIPAddress));

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(space + Properties.Resources.Preferences_systrayicon + ": " + ConvertBoolToString(data.TrayStartOnSystemStart));

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(space + Properties.Resources.Preferences_IgnoreMAMPservers + ": " + ConvertBoolToString(data.WarningTemplateEdit));

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(space + Properties.Resources.Preferences_Automaticallycheck + ": " + ConvertBoolToString(data.AskToUpdate));

            paragraph.Inlines.Add(new LineBreak());

            // A ServiceProcessType of 1 prints the as-processes label, and any other value, such
            // as 0 or 2, prints the as-services label.
            paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_ApacheMySQLWorkMode + " " + (data.ServiceProcessType == 1 ? Properties.Resources.ControlPanel_AsProcesses : Properties.Resources.ControlPanel_AsServices));

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(new Bold(new Run("Apache"))
            {
                FontSize = largerSize,
                FontWeight = FontWeights.Bold
            });

            paragraph.Inlines.Add(new LineBreak());

            // The ports are printed with their default string form, for example a value of 8080
            // prints as "8080".
            paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_TabGeneralApacheStandard + " " + data.apacheport.ToString());

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_TabGeneralApacheSSL + " " + data.sslport.ToString());

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_TabGeneralMySQLPort + " " + data.mysqlport.ToString());

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_TabGeneralOnSysStart + ": " + ConvertBoolToString(data.SystemStartApacheMySQL));

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_TabGeneralMAMPStart + ": " + ConvertBoolToString(data.StartWhenMAMPStart));

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_TabGeneralMAMPStop + ": " + ConvertBoolToString(data.StopWhenMAMPStop));

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_TabGeneralClearLogs + ": " + ConvertBoolToString(data.ClearLogsOnStartup));

            paragraph.Inlines.Add(new LineBreak());

            // IsServiceActive is queried live while the summary is being built. The line therefore
            // reports whether the service was running at that moment, not a stored preference.
            paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_IsAlreadyRunning + " " + ConvertBoolToString(ServiceHelper.IsServiceActive(Constants.apacheservicename)));

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_TabGeneralApacheLogPath + " " + data.logfilesdir);

            paragraph.Inlines.Add(new LineBreak());

            // Reports Yes when the template config file exists on disk, judged only by its
            // presence and not by its contents.
            paragraph.Inlines.Add(space + Properties.Resources.Template_UsesTemplate + " " + ConvertBoolToString(FileManager.FileExists(Settings.GetTemplateApacheConfPath())));

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(new Bold(new Run("MySQL"))
            {
                FontSize = largerSize,
                FontWeight = FontWeights.Bold
            });

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_IsAlreadyRunning + " " + ConvertBoolToString(ServiceHelper.IsServiceActive(Constants.mysqlservicename)));

            paragraph.Inlines.Add(new LineBreak());

            // The stored password is converted with basicconverttodec and compared with "root".
            // The line reports Yes when it differs, so the real password never appears in the
            // summary.
            paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_TabMySQLPasswordoftherootuser + " " + ConvertBoolToString(!"root".Equals(Conversions.basicconverttodec(appDataSettings.mysqlpassword))));

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_TabMySQLLocalaccess + ": " + ConvertBoolToString(data.localmysqlonly));

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_TabMySQLLogFile + " " + data.mysqlerrorloglocation);

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(space + Properties.Resources.Template_UsesTemplate + " " + ConvertBoolToString(FileManager.FileExists(Settings.GetTemplateMySQLConfPath())));

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(new Bold(new Run("PHP"))
            {
                FontSize = largerSize,
                FontWeight = FontWeights.Bold
            });

            paragraph.Inlines.Add(new LineBreak());

            // The global PHP version from the settings. The virtual host blocks below may show a
            // per-host version instead.
            paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_TabHostsPHPVersion + " " + appDataSettings.phpversion);

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(space + "Added to system path: " + ConvertBoolToString(appDataSettings.IsSysPathEnabled));

            paragraph.Inlines.Add(new LineBreak());

            // True prints the CGI label, false prints the module label.
            paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_TabPHPOperatingmode + " " + (appDataSettings.IsFCGIModeEnabled ? Properties.Resources.ControlPanel_TabPHPEnablePHPCGI : Properties.Resources.ControlPanel_TabPHPEnablePHPModule));

            paragraph.Inlines.Add(new LineBreak());

            // A null cache module prints "-". An empty string is not null and prints as nothing
            // after the label.
            paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_TabPHPCacheModule + " " + (appDataSettings.phpcache != null ? appDataSettings.phpcache : "-"));

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_TabPHPDebugger + " " + ConvertBoolToString(data.IsXDebugEnabled));

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(space + "Imagick enabled: " + ConvertBoolToString(data.ImagickEnabled));

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(space + "OAuth enabled: " + ConvertBoolToString(data.OAuthEnabled));

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(space + Properties.Resources.Template_UsesTemplate + " " + ConvertBoolToString(FileManager.FileExists(Settings.GetTemplatePHPConfPath(appDataSettings.phpversion))));

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_TabPHPDisplayStartupErrors + ": " + ConvertBoolToString(appDataSettings.PhpErrorLog_startuperrors));

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_TabPHPAllerrorsandwarnings + ": " + ConvertBoolToString(appDataSettings.PHPAllErrorsAndWarnings));

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_TabPHPErrors + ": " + ConvertBoolToString(appDataSettings.PHPDispalyErrors));

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_TabPHPWarnings + ": " + ConvertBoolToString(appDataSettings.PHPDispalyWarnings));

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_TabPHPNotices + ": " + ConvertBoolToString(appDataSettings.PHPDispalyNoticies));

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_TabPHPOther + ": " + ConvertBoolToString(appDataSettings.PHPDispalyOther));

            paragraph.Inlines.Add(new LineBreak());

            // The free-text "other" value gets its own line only when the other option is on. When
            // it is off, that value is left out entirely.
            if (appDataSettings.PHPDispalyOther)
            {
                paragraph.Inlines.Add(space + appDataSettings.PHPEnterOther);

                paragraph.Inlines.Add(new LineBreak());
            }

            paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_TabPHPDisplay + ": " + ConvertBoolToString(appDataSettings.PHPDisplayTo));

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_TabPHPLogerrorsto + " " + Properties.Resources.ControlPanel_TabPHPDisplay + " : " + ConvertBoolToString(appDataSettings.PHPDisplayTo));

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_TabPHPLogerrorsto + " " + Properties.Resources.ControlPanel_TabPHPLogfile + " " + ConvertBoolToString(appDataSettings.PHPLogTo));

            paragraph.Inlines.Add(new LineBreak());

            // The log file path is only listed when logging to a file is enabled.
            if (appDataSettings.PHPLogTo)
            {
                paragraph.Inlines.Add(space + "Log file: " + appDataSettings.logfilesPHP);

                paragraph.Inlines.Add(new LineBreak());
            }

            paragraph.Inlines.Add(new Bold(new Run("Dynamic DNS"))
            {
                FontSize = largerSize,
                FontWeight = FontWeights.Bold
            });

            paragraph.Inlines.Add(new LineBreak());

            // Live service state, queried in the same way as the server sections above.
            paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_IsAlreadyRunning + " " + ConvertBoolToString(ServiceHelper.IsServiceActive(Constants.serviceNameMampDNS)));

            paragraph.Inlines.Add(new LineBreak());

            // Usernames are converted for display, while passwords are only shown as a mask or "-"
            // when null. This keeps the summary fit for pasting into a bug report.
            paragraph.Inlines.Add(space + "DNS-O-Matic " + Properties.Resources.ControlPanel_DynUsername + " " + (appDataSettings.DnsOMaticUsername == null ? "-" : Conversions.basicconverttodec(appDataSettings.DnsOMaticUsername)));

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(space + "DNS-O-Matic " + Properties.Resources.ControlPanel_Password + " " + (appDataSettings.DnsOMaticPassword == null ? "-" : "********"));

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(space + "DynDNS " + Properties.Resources.ControlPanel_DynUsername + " " + (appDataSettings.DynDNSUserName == null ? "-" : Conversions.basicconverttodec(appDataSettings.DynDNSUserName)));

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(space + "DynDNS " + Properties.Resources.ControlPanel_Password + " " + (appDataSettings.DynDnsPassword == null ? "-" : "********"));

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(space + "easyDNS " + Properties.Resources.ControlPanel_DynUsername + " " + (appDataSettings.EasyDynDnsUsername == null ? "-" : Conversions.basicconverttodec(appDataSettings.EasyDynDnsUsername)));

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(space + "easyDNS " + Properties.Resources.ControlPanel_Password + " " + (appDataSettings.EasyDynDnsPassword == null ? "-" : "********"));

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(space + "No-IP " + Properties.Resources.ControlPanel_DynUsername + " " + (appDataSettings.NoIpUsername == null ? "-" : Conversions.basicconverttodec(appDataSettings.NoIpUsername)));

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(space + "No-IP " + Properties.Resources.ControlPanel_Password + " " + (appDataSettings.NoIpPassword == null ? "-" : "********"));

            paragraph.Inlines.Add(new LineBreak());

            // The log path comes from the model rather than the settings.
            paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_TabDynDNSlogfile + " " + data.dnsservicelogfile);

            paragraph.Inlines.Add(new LineBreak());

            // DnsStartType is printed through its string conversion, whatever type the model
            // declares for it.
            paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_TabDynDNSActivationofdynamic + " " + data.DnsStartType);

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(new Bold(new Run("Memcached"))
            {
                FontSize = largerSize,
                FontWeight = FontWeights.Bold
            });

            paragraph.Inlines.Add(new LineBreak());

            // This section only reports whether the service is running. No other settings are
            // listed for it.
            paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_IsAlreadyRunning + " " + ConvertBoolToString(ServiceHelper.IsServiceActive(Constants.serviceNameMemcached)));

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(new Bold(new Run("SMTP"))
            {
                FontSize = largerSize,
                FontWeight = FontWeights.Bold
            });

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_SMTPRelayUse + ": " + ConvertBoolToString(appDataSettings.IsSMTPEnabled));

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_IsAlreadyRunning + " " + ConvertBoolToString(ServiceHelper.IsServiceActive(Constants.servicenameemailrelay)));

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_TabSMTPLocalSMTPport + " " + appDataSettings.smtpRelayPort);

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_TabSMTPDomainOut + " " + appDataSettings.smtpdomain);

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_TabSMTPport + " " + appDataSettings.smtpport);

            paragraph.Inlines.Add(new LineBreak());

            // The authentication flag is read from the model, while the username and method below
            // come from the settings object.
            bool usesAuth = data.authenticationsmtp;

            paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_TabSMTPUseauthentication + ": " + ConvertBoolToString(usesAuth));

            paragraph.Inlines.Add(new LineBreak());

            // Username, a fixed password mask and the method are only listed when authentication
            // is on. The real password is never written into the summary.
            if (usesAuth)
            {
                paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_Username + " " + appDataSettings.smtpusername);

                paragraph.Inlines.Add(new LineBreak());

                paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_Password + " " + "********");

                paragraph.Inlines.Add(new LineBreak());

                // A true smtpauthentication value prints the plain-text label, and false prints
                // the SSL label.
                paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_TabSMTPAuthentication + ": " + (appDataSettings.smtpauthentication ? Properties.Resources.ControlPanel_SSLAuthenticationTypePlainText : Properties.Resources.ControlPanel_TabHostsSSL));

                paragraph.Inlines.Add(new LineBreak());
            }


            paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_TabSMTPPathtotheSMTPlogfile + " " + data.smtplogfile);

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(new LineBreak());

            // One block is written per virtual host, in collection order. An empty collection
            // writes no host blocks and goes straight to the system info section.
            foreach (VirtualHosts v in data.HostsCollection)
            {
                paragraph.Inlines.Add(new Bold(new Run(Properties.Resources.BackupWindow_VirtualHosts + ": " + v.servername))
                {
                    FontSize = largerSize,
                    FontWeight = FontWeights.Bold
                });

                paragraph.Inlines.Add(new LineBreak());

                paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_TabHostsNameResolutionCaption + " " + ConvertBoolToString(v.localnameresolution));

                paragraph.Inlines.Add(new LineBreak());

                paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_TabHostsXipIO + ": " + ConvertBoolToString(v.xipio));

                paragraph.Inlines.Add(new LineBreak());

                // The path gets its own indented line only when the option is on.
                if (v.xipio)
                {
                    paragraph.Inlines.Add(space + v.XipIoPath);

                    paragraph.Inlines.Add(new LineBreak());
                }

                // The line break after this line is only added inside the SSL branch. The
                // unconditional break below ends the line when SSL is off; when SSL is on, it
                // leaves an extra blank line.
                paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_TabHostsUseSSL + ": " + ConvertBoolToString(v.sslenabled));

                if (v.sslenabled)
                {
                    paragraph.Inlines.Add(new LineBreak());

                    paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_TabHostsCertificatefile + " " + v.certificatefilename);

                    paragraph.Inlines.Add(new LineBreak());

                    paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_TabHostsPrivatekeyfile + " " + v.certificatekeyfilename);

                    paragraph.Inlines.Add(new LineBreak());
                }

                paragraph.Inlines.Add(new LineBreak());

                // A null or empty hostname prints "*". For example, a host with no hostname set
                // shows the label followed by " *".
                paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_IPAddress + " " + (String.IsNullOrEmpty(v.hostname) ? "*" : v.hostname));

                paragraph.Inlines.Add(new LineBreak());

                // Same rule as above: a null or empty hostip prints "*".
                paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_TabHostsPortNumber + " " + (String.IsNullOrEmpty(v.hostip) ? "*" : v.hostip));

                paragraph.Inlines.Add(new LineBreak());

                // Provider 0 prints "-", and any other value prints its number, so a provider of 2
                // shows "2".
                paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_CaptionDynamicDNS + " " + (v.dnsprovider == 0 ? "-" : v.dnsprovider.ToString()));

                paragraph.Inlines.Add(new LineBreak());

                // A per-host PHP version is shown only when FCGI mode is enabled on the model and
                // the host has one set; otherwise the global version from the settings is shown.
                paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_TabHostsPHPVersion + " " + (data.IsFCGIModeEnabled ? (String.IsNullOrEmpty(v.phpversion) ? appDataSettings.phpversion : v.phpversion) : appDataSettings.phpversion));

                paragraph.Inlines.Add(new LineBreak());

                paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_TabHostsHostDir + " " + v.documentroot);

                paragraph.Inlines.Add(new LineBreak());

                // The ternary passes the same bool on unchanged: Yes when IsNetworkPath reports
                // true.
                paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_IsNetworkPath + ": " + ConvertBoolToString(FileManager.IsNetworkPath(v.documentroot) ? true : false));

                paragraph.Inlines.Add(new LineBreak());

                paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_TabHostsServerAdmin + " " + (String.IsNullOrEmpty(v.ServerAdmin) ? "-" : v.ServerAdmin));

                paragraph.Inlines.Add(new LineBreak());

                paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_TabHostsDirIndex + " " + (String.IsNullOrEmpty(v.DirectoryIndex) ? "-" : v.DirectoryIndex));

                paragraph.Inlines.Add(new LineBreak());

                // Each enabled option adds its name with a space on both sides. With Indexes and
                // ExecCGI on, the line reads label, two spaces, "Indexes", two spaces, "ExecCGI",
                // then one trailing space. With none on, only the label and one space remain.
                paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_TabHostsOptionsDirectory + " " +
                                        (v.Indexes ? " Indexes " : String.Empty) +
                                        (v.Includes ? " Includes " : String.Empty) +
                                        (v.FollowSymLinks ? " FollowSymLinks " : String.Empty) +
                                        (v.SymLinksIfOwnerMatch ? " SymLinksIfOwnerMatch " : String.Empty) +
                                        (v.ExecCGI ? " ExecCGI " : String.Empty) +
                                        (v.MultiViews ? " MultiViews " : String.Empty));

                paragraph.Inlines.Add(new LineBreak());

                // The extras header is only written when at least one package exists. Each package
                // line has the form name, version, a colon, then the site path in parentheses.
                if (v.installedPackages.Count > 0)
                {
                    paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_TabHostsExtras + ":");

                    paragraph.Inlines.Add(new LineBreak());

                    foreach (PackageInstalled pa in v.installedPackages)
                    {
                        paragraph.Inlines.Add(space + pa.packagename + " " + pa.version + ":  (" + pa.sitepath + ")");

                        paragraph.Inlines.Add(new LineBreak());
                    }
                }

                // Each alias adds three lines: its name, its name-resolution flag and its
                // provider, using the same "-" for 0 rule as the host itself.
                if (v.VirtualHostServerAliases.Count > 0)
                {
                    foreach (VirtualHostServerAlias vha in v.VirtualHostServerAliases)
                    {
                        paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_TabHostsAlias + ": " + vha.serveralias);

                        paragraph.Inlines.Add(new LineBreak());

                        paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_TabHostsNameResolutionCaption + ": " + ConvertBoolToString(vha.localnameresolution));

                        paragraph.Inlines.Add(new LineBreak());

                        paragraph.Inlines.Add(space + Properties.Resources.ControlPanel_CaptionDynamicDNS + ": " + (vha.dnsprovider == 0 ? "-" : vha.dnsprovider.ToString()));

                        paragraph.Inlines.Add(new LineBreak());
                    }
                }
            }

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(new LineBreak());

            // System information is split and written one indented line per entry.
            paragraph.Inlines.Add(new Bold(new Run(Properties.Resources.ControlPanel_SystemInfo))
            {
                FontSize = largerSize,
                FontWeight = FontWeights.Bold
            });

            paragraph.Inlines.Add(new LineBreak());

            // SysInfo is split on '\n' only, so any '\r' from CRLF output stays at the end of each
            // line.
            foreach (String str in MAMPCore.Helpers.SytemInformation.SysInfo().Split('\n'))
            {
                paragraph.Inlines.Add(space + str);

                paragraph.Inlines.Add(new LineBreak());
            }

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(new Bold(new Run("Log info"))
            {
                FontSize = largerSize,
                FontWeight = FontWeights.Bold
            });

            paragraph.Inlines.Add(new LineBreak());

            // Log bullet lines are not indented with the space prefix, unlike the value lines in
            // the sections above.
            paragraph.Inlines.Add("\u2022 Apache error log: " + data.logfilesdir);

            paragraph.Inlines.Add(new LineBreak());

            try
            {
                // Only the last 20 newline-separated tokens of each log are read, which keeps
                // large logs from flooding the summary. A read failure is logged and that section
                // stays empty, so one missing log does not stop the rest of the summary.
                String d = FileManager.ReadEndTokens(data.logfilesdir, 20, Encoding.Default, "\n");

                // Whatever text ReadEndTokens returns is added as a single run directly after the
                // path line.
                paragraph.Inlines.Add(d);
            }
            catch (Exception ex)
            {
                log.Add2Log("E", "Error in opening apache log file:" + data.logfilesdir);

                // The exception message is only logged when it is not null. The header line above
                // is logged in either case.
                if (ex.Message != null)
                    log.Add2Log("E", "Exception:" + ex.Message.ToString());
            }

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add("\u2022 MySQL error log: " + data.mysqlerrorloglocation);

            paragraph.Inlines.Add(new LineBreak());

            try
            {
                // The MySQL, PHP and DDNS logs are read as ASCII, while the Apache log above uses
                // Encoding.Default, so non-ASCII bytes in these three may show as '?'.
                String d = FileManager.ReadEndTokens(data.mysqlerrorloglocation, 20, Encoding.ASCII, "\n");

                paragraph.Inlines.Add(d);
            }
            catch (Exception ex)
            {
                // Same pattern as the block above: a failure is logged and reading continues with
                // the next log.
                log.Add2Log("E", "Error in opening apache log file:" + data.mysqlerrorloglocation);

                if (ex.Message != null)
                    log.Add2Log("E", "Exception:" + ex.Message.ToString());
            }

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add("\u2022 PHP error log: " + data.logfilesPHP);

            paragraph.Inlines.Add(new LineBreak());

            try
            {
                String d = FileManager.ReadEndTokens(data.logfilesPHP, 20, Encoding.ASCII, "\n");

                paragraph.Inlines.Add(d);
            }
            catch (Exception ex)
            {
                log.Add2Log("E", "Error in opening apache log file:" + data.logfilesPHP);

                if (ex.Message != null)
                    log.Add2Log("E", "Exception:" + ex.Message.ToString());
            }

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add("\u2022 DDNS log: " + data.dnsservicelogfile);

            paragraph.Inlines.Add(new LineBreak());

            try
            {
                String d = FileManager.ReadEndTokens(data.dnsservicelogfile, 20, Encoding.ASCII, "\n");

                paragraph.Inlines.Add(d);
            }
            catch (Exception ex)
            {
                log.Add2Log("E", "Error in opening apache log file:" + data.dnsservicelogfile);

                if (ex.Message != null)
                    log.Add2Log("E", "Exception:" + ex.Message.ToString());
            }

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(new LineBreak());

            // From here on the content arrives asynchronously. The constructor returns, and later
            // sections are appended in chain order as each task finishes.
            paragraph.Inlines.Add(new Bold(new Run("Servers process modules list"))
            {
                FontSize = largerSize,
                FontWeight = FontWeights.Bold
            });

            paragraph.Inlines.Add(new LineBreak());

            paragraph.Inlines.Add(new LineBreak());

            // 1. Get processes
            Task<string> procTask = Task<string>.Factory.StartNew(() =>
            {
                // Runs on a pool thread, so the UI thread is not held while the module list is
                // gathered.
                ProcessModules pm = new ProcessModules();
                return pm.AttachToProcessAndGetModules();
            });

            // 2. Get processes result
            Task tgetResult = procTask.ContinueWith((continuation) =>
            {
                // A continuation runs even when its antecedent faulted. Checking Exception first
                // avoids reading Result, which would rethrow the failure as an AggregateException
                // on the UI thread.
                if (continuation.Exception == null)
                {
                    // This continuation uses the UI scheduler, which is what allows it to touch
                    // the paragraph at all.
                    paragraph.Inlines.Add(continuation.Result);
                }
                else
                {
                    log.Add2Log("E", "There was an error in generating modules list in Summary window.");
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());

            // 3. Network IP addresses and run netstat command
            Task<String> result = tgetResult.ContinueWith<string>((continuation) =>
            {
                // This captured list is written on the pool thread and read in the next UI
                // continuation. The chain order guarantees the write happens before the read.
                networkInterfaceIPs = NetworkHelper.GetInterNetworkIPAddress();

                // "-a -b -n -o" lists all connections and listeners with numeric addresses, owning
                // PIDs and executable names. The -b switch generally needs elevation; without it,
                // netstat's output may be an error message that gets shown as is.
                return ProcessStartHelper.DoShellExecuteSystemCommandWaitForOutputUIBlocking("netstat", " -a -b -n -o ");
            });

            // 4. Show network IP addresses as well as active connections.
            Task showProcessesTask = result.ContinueWith((continuation) =>
            {
                // A failure in the address lookup or in the command removes the whole network
                // part, headings included. Only an error log entry is written in that case.
                if (continuation.Exception == null)
                {
                    paragraph.Inlines.Add(new LineBreak());

                    paragraph.Inlines.Add(new LineBreak());

                    paragraph.Inlines.Add(new Bold(new Run("Network Adapter Interfaces"))
                    {
                        FontSize = largerSize,
                        FontWeight = FontWeights.Bold
                    });

                    paragraph.Inlines.Add(new LineBreak());

                    paragraph.Inlines.Add(new LineBreak());

                    StringBuilder sb = new StringBuilder();

                    // Null and empty entries are dropped. AppendLine adds a line terminator after
                    // each address, so each address appears on its own line.
                    if (networkInterfaceIPs != null)
                    {
                        foreach (String l in networkInterfaceIPs)
                        {
                            if (!String.IsNullOrEmpty(l))
                            {
                                sb.AppendLine(l);
                            }
                        }

                        // All addresses go into one run, separated by the line terminators that
                        // AppendLine added. When the list is null, no addresses are written at
                        // all.
                        paragraph.Inlines.Add(sb.ToString());
                    }

                    paragraph.Inlines.Add(new LineBreak());

                    paragraph.Inlines.Add(new LineBreak());

                    paragraph.Inlines.Add(new Bold(new Run("Active Connections List"))
                    {
                        FontSize = largerSize,
                        FontWeight = FontWeights.Bold
                    });

                    paragraph.Inlines.Add(new LineBreak());

                    paragraph.Inlines.Add(new LineBreak());

                    // The command output is appended verbatim, with no indent and no reformatting.
                    paragraph.Inlines.Add(continuation.Result);
                }
                else
                {
                    log.Add2Log("E", "There was an error in generating listening process list in Summary window.");
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            // Closing raises the Closing event, so the close is logged through TextViewer_Closing.
            this.Close();
        }


        /// <summary>
        /// Runs on the worker thread started in OnContentRendered. It returns true only when a
        /// stream was opened, and in that case it leaves fStream open for the UI continuation.
        /// </summary>
        private bool LoadTextDocument(string fileName)
        {
            try
            {
                // File.Exists returns false for a null or empty path. That is how the summary
                // mode, with no filename set, ends up in the else branch without throwing.
                if (File.Exists(fileName))
                {
                    // FileShare.ReadWrite lets the viewer open log files that the running servers
                    // still hold open for writing. Without it, the open would fail on a live log.
                    this.fStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

                    // The stream is left open on purpose; the UI continuation in OnContentRendered
                    // reads it and closes it.
                    return true;
                }
                else
                {
                    this.fStream = null;

                    log.Add2Log("E", "Filename for stream in text viewer does not exist: " + fileName);
                }

            }
            catch (Exception ex)
            {
                // Failures such as access denied are caught here. fStream is reset so the UI
                // continuation takes its null branch instead of reading a half-opened stream.
                this.fStream = null;

                log.Add2Log("E", "Filestream excpetion for filename: " + fileName);

                // The helper gathers the messages of the exception and its inner exceptions into
                // one log entry.
                log.Add2Log("E", FileManager.GetAllMessagesFromExceptionAndInnerException(ex));
            }

            // Reached by both the missing-file path and the exception path.
            return false;
        }

    }
}
