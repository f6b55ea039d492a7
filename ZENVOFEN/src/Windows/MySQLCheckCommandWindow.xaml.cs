/*
 * Runs one of three MySQL maintenance tools from a dialog and streams the tool's output into a
 * list box. The constructor stores the chosen command. On first render, the window wires
 * SendChunckOfData to append each output chunk and sets the title, header and button text for
 * Repair, Upgrade or Check. Clicking the action button clears the list, shows the progress
 * indicator and builds an argument string from the appDataSettings password and port. It then
 * hands the tool path, arguments, completion and error callbacks and the chunk event to
 * ProcessStartHelper. The callbacks hide the indicator and append a finished or error line,
 * marshalled onto the UI thread.
 */
using MAMPCore;
using MAMPCore.Model;
using MAMPCore.Settings;
using MAMPCore.Utility;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Threading;

namespace ZENVOFEN.Windows
{
    /// <summary>
    /// Interaction logic for MySQLCheckCommandWindow.xaml
    /// </summary>
    public partial class MySQLCheckCommandWindow : WindowBase
    {
        /// <summary>
        /// Decides both the captions and which tool and argument constant DoCommand_Click uses; any
        /// value other than Repair or Upgrade is treated as Check.
        /// </summary>
        public MySQLToolsCommandEnum commandType { get; set; }

        /// <summary>
        /// Passed to ProcessStartHelper so that output chunks reach the handler attached in
        /// OnContentRendered.
        /// </summary>
        public event EventHandler<ProcessEventArgs> SendChunckOfData;

        public string mysqlpassword { get; set; }

        public MySQLCheckCommandWindow(MySQLToolsCommandEnum command, string mysqlpassword)
        {
            InitializeComponent();
            commandType = command;
            this.mysqlpassword = mysqlpassword;
        }

        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);

            // Dispatcher.Invoke is needed because list box items may only be changed on the UI
            // thread, while this handler can be raised from whatever thread reads the process
            // output.
            this.SendChunckOfData += (source, args) =>
            {
                Debug.WriteLine(args.message);
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    lstCommandLines.Items.Add(args.message);
                    ScrollToLatestItem();
                }));
            };

            if (commandType == MySQLToolsCommandEnum.Repair)
            {
                this.Title = Properties.Resources.MySQLTools_RepairCaption;
                lblCommandActionHeader.Content = Properties.Resources.MySQLTools_RepairText;
                DoCommand.Content = Properties.Resources.MySQLTools_RepairCommand;
            }
            else if (commandType == MySQLToolsCommandEnum.Upgrade)
            {
                this.Title = Properties.Resources.MySQLTools_UpgradeCaption;
                lblCommandActionHeader.Content = Properties.Resources.MySQLTools_UpgradeText;
                DoCommand.Content = Properties.Resources.MySQLTools_UpgradeCommand;
            }
            else
            {
                this.Title = Properties.Resources.MySQLTools_CheckCaption;
                lblCommandActionHeader.Content = Properties.Resources.MySQLTools_CheckText;
                DoCommand.Content = Properties.Resources.MySQLTools_CheckCommand;
            }
            
        }

        private void CancelInstall_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void DoCommand_Click(object sender, RoutedEventArgs e)
        {
            // Clearing first means each run shows only its own output; the blank item separates
            // the start line from the tool's output.
            lstCommandLines.Items.Clear();
            lstCommandLines.Items.Add(Properties.Resources.MySQLTools_CommandStarted);
            lstCommandLines.Items.Add(string.Empty);
            ScrollToLatestItem();

            ActionInProgress.Visibility = Visibility.Visible;
            var mysqlpasswordvalue = Conversions.basicconverttodec(appDataSettings.mysqlpassword);
            string formattedMySQLCommand = string.Empty;

            if (commandType == MySQLToolsCommandEnum.Repair)
            {
                log.Add2Log("I", "Selected repair command.");

                formattedMySQLCommand = " " + string.Format(Constants.mysqlCmdRepairMysqlCommand, mysqlpasswordvalue, appDataSettings.mysqlport.ToString());
            }
            else if (commandType == MySQLToolsCommandEnum.Upgrade)
            {
                log.Add2Log("I", "Selected upgrade command.");

                formattedMySQLCommand = " " + string.Format(Constants.mysqlCmdUpgradeMysqlCommand, mysqlpasswordvalue, appDataSettings.mysqlport.ToString());
            }
            else
            {
                log.Add2Log("I", "Selected check command.");

                formattedMySQLCommand = " " + string.Format(Constants.mysqlCmdCheckMysqlCommand, mysqlpasswordvalue, appDataSettings.mysqlport.ToString());
            }

            // The password is masked before logging; the empty check is needed because
            // string.Replace throws when the search string is empty.
            log.Add2Log("I", "Starting mysql command:" + (string.IsNullOrEmpty(mysqlpasswordvalue) ? formattedMySQLCommand : formattedMySQLCommand.Replace(mysqlpasswordvalue, "****")));

            // Upgrade runs mysql_upgrade, while Repair and Check both run mysqlcheck.exe and
            // differ only in the argument constant chosen above.
            if (commandType == MySQLToolsCommandEnum.Upgrade)
            {
                ProcessStartHelper.DoShellExecuteCommandErrorResultEventOutput(Settings.GetBaseMampPath(),
                    "bin\\mysql\\bin\\mysql_upgrade", formattedMySQLCommand,
                    new ServiceHelper.HandleRequestWithResult(ResultWithString),
                    new ServiceHelper.HandleErrorRequest(ExceptionResult),
                    SendChunckOfData);
            }
            else
            {
                ProcessStartHelper.DoShellExecuteCommandErrorResultEventOutput(Settings.GetBaseMampPath(),
                    "bin\\mysql\\bin\\mysqlcheck.exe", formattedMySQLCommand,
                    new ServiceHelper.HandleRequestWithResult(ResultWithString),
                    new ServiceHelper.HandleErrorRequest(ExceptionResult),
                    SendChunckOfData);
            }

            log.Add2Log("I", "Started mysql command.");

        }

        /// <summary>
        /// Logs the cancellation, then closes the window the same way CancelInstall_Click does.
        /// </summary>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            log.Add2Log("I", "Cancelled mysql command.");

            Close();
        }

        /// <summary>
        /// Completion callback: hides the progress indicator and appends a blank line and the
        /// finished text, marshalled to the UI thread.
        /// </summary>
        private void ResultWithString(string s)
        {
            Debug.WriteLine(s);

            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                ActionInProgress.Visibility = Visibility.Collapsed;
                lstCommandLines.Items.Add(string.Empty);
                lstCommandLines.Items.Add(Properties.Resources.MySQLTools_CommandFinished);
                ScrollToLatestItem();
            }));
        }

        /// <summary>
        /// Error counterpart of ResultWithString; only the exception message goes to debug output,
        /// while the list shows the generic error text.
        /// </summary>
        private void ExceptionResult(Exception e)
        {
            Debug.WriteLine(e.Message.ToString());

            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                ActionInProgress.Visibility = Visibility.Collapsed;
                lstCommandLines.Items.Add(string.Empty);
                lstCommandLines.Items.Add(Properties.Resources.MySQLTools_CommandError);
                ScrollToLatestItem();
            }));
        }

        /// <summary>
        /// Selects and scrolls to the last item; the list must not be empty, and every caller in
        /// this window adds an item before calling.
        /// </summary>
        private void ScrollToLatestItem()
        {
            var totalItems = lstCommandLines.Items.Count;
            lstCommandLines.SelectedIndex = totalItems - 1;

            lstCommandLines.ScrollIntoView(lstCommandLines.Items[lstCommandLines.Items.Count - 1]);
        }
    }
}
