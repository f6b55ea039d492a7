/*
 * Fills the About window's labels when it is first rendered and lets its button either close the
 * window or, with Left Shift and Left Ctrl held, show debug information. The version, build and
 * beta captions come from the running assembly and from Settings. The shared MessageForSerialBox
 * value decides the registration text: if it parses as an en-US date, the install is reported as a
 * demo and the value is shortened to a date. The caller passes a delegate to the constructor, and
 * Button_Click calls it only when matching files exist in the base folder.
 */
using MAMPCore.Enums;
using MAMPCore.Settings;
using MAMPCore.Utility;
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace ZENVOFEN
{
    /// <summary>
    /// Interaction logic for About.xaml
    /// </summary>
    public partial class About : WindowBase
    {
        /// <summary>
        /// Delegate supplied by the caller whose string result is added to the debug box. It may be
        /// null, which is checked before it is called.
        /// </summary>
        private NetworkHelper.HandleCompareString funcCompare { get; set; }

        public About(NetworkHelper.HandleCompareString funcCompare)
        {
            InitializeComponent();
            this.funcCompare = funcCompare;
        }

        /// <summary>
        /// When window is shown version is checked
        /// </summary>
        /// <param name="e"></param>
        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);
            log.Add2Log(SERIOUSNESS.I, String.Format("Cheking version number."));

            // Version and build text are read from the executing assembly, so they describe this
            // binary rather than any other component.
            lblVersion.Content = FileManager.GetMAMPFileVersion(Assembly.GetExecutingAssembly());

            betaVersion.Content = Settings.GetPROBetaVersionWithCaption();

            DateTime checkDate;
            // Parsing with en-US makes month/day ordering independent of the machine's culture. A
            // serial string fails to parse and takes the else branch.
            System.Globalization.CultureInfo american = new System.Globalization.CultureInfo("en-US");
            if (DateTime.TryParse(MessageForSerialBox, american, System.Globalization.DateTimeStyles.None, out checkDate))
            {
                // Overwrites the shared value with the current culture's short date, which drops
                // the time part. Other windows reading MessageForSerialBox afterwards see this
                // shortened form.
                MessageForSerialBox = checkDate.ToShortDateString(); // Convert to short, because receiving up to second end registering. Idea - do it in DB.
                tbRegType.Text = Properties.Resources.Splash_DemoActivUntil;
                log.Add2Log(SERIOUSNESS.I, "This is demo version.");
                log.Add2Log(SERIOUSNESS.I, "Valid until:" + MessageForSerialBox);
            }
            else
            {
                log.Add2Log(SERIOUSNESS.I, "This is serial version.");
                log.Add2Log(SERIOUSNESS.I, "Serial number: registered");
            }
            // Shows either the shortened date or the unchanged value from the else branch.
            appsnumber.Text = MessageForSerialBox;

            buildNumber.Text = FileManager.GetMAMPBuildVersion(Assembly.GetExecutingAssembly());
            bool is64Bit = Settings.IsThis64BitBinariesDistro();
            if (is64Bit)
            {
                lblX64Caption.Visibility = Visibility.Visible;
            }
            else
            {
                lblX64Caption.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Closes the window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Only the left-side Shift and Ctrl keys are checked. Holding both turns the button
            // into a debug action, and the window stays open.
            if (Keyboard.IsKeyDown(Key.LeftShift) && Keyboard.IsKeyDown(Key.LeftCtrl))
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("Debug Information");
                // The Where filter repeats the prefix check on the names returned for the mask. At
                // least one match is enough to continue.
                if (FileManager.GetAllFileNamesFromDirectoryWithFileMask(Settings.GetBaseMAMPPROFolder(), "KellermanSoftware.Compare-*.dll").Where(x => x.StartsWith("KellermanSoftware.Compare-")).ToList().Count > 0)
                {
                    try 
                    {
                        // With a null delegate, the box shows only the "Debug Information" header.
                        if (funcCompare != null)
                            sb.AppendLine(funcCompare());
                        MessageBox.Show(sb.ToString(),
                                    "Debug information",
                                    MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    catch (Exception ex)
                    {
                        // Covers exceptions from both the delegate and the message box; in that
                        // case nothing is shown, only logged.
                        log.Add2Log(SERIOUSNESS.E, "Compare object exception:" + FileManager.GetAllMessagesFromExceptionAndInnerException(ex));
                    }
                }
                else
                {
                    // No message is shown to the user here; the failure appears only in the log.
                    log.Add2Log(SERIOUSNESS.E, "Compare object is not available upon request.");
                }
            }
            else
            {
                Close();
            }
        }

        /// <summary>
        /// Hyperlink clicked event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            // Hands the link's URI text to the base-class helper; e.Handled is not set here.
            OpenDocumentOnSystem(e.Uri.ToString());
        }
    }
}
