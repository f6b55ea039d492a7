#region Using Directives

using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Forms;
using Xceed.Wpf.AvalonDock.Layout.Serialization;
using Xceed.Wpf.Toolkit;
using Binding = System.Windows.Data.Binding;
using ZENVOFEN.Commands;
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.Folding;
using ICSharpCode.AvalonEdit.Highlighting.Xshd;
using ICSharpCode.AvalonEdit.Search;
using ICSharpCode.AvalonEdit.Rendering;
using ICSharpCode.AvalonEdit.Document;
using Infrastructure.Services;
using MAMPCore.Model;

#endregion

namespace ZENVOFEN.Views
{
    /// <summary>
    ///     Interaction logic for ControlPanel.xaml
    /// </summary>
    public partial class ControlPanel : WindowBase
    {
        private void InitializeCloneDataFromDbContext()
        {
            Debug.WriteLine("CheckDataContextChangesAndUpadteSaveUI");

            // Runs on a thread-pool thread and is not awaited. Callers must not read clone right
            // after this returns, and clone is replaced, not cleared, each time, so a second call
            // can race with the first over which instance ends up in the field.
            Task.Factory.StartNew(() =>
            {
                // A fresh Model is assigned before any collection is filled, so until the task
                // finishes, clone holds a partly populated copy that other code can see.
                clone = new Infrastructure.Services.Model(true);
                ModelRepository.LoadFromDbContext(clone);

                // The two SMTP security options are built here in code rather than read from
                // the database. Only their localized names reach clone (the shown model takes the
                // same names at the start, InitilizeDataOnStart), so the ids 1 and 2 are not stored
                // anywhere. SmtpSSLTypes is not cleared first, so each run of this method appends
                // both names again.
                var sslMethod = new SMTPAuthType();
                sslMethod.id = 1;
                sslMethod.name = Properties.Resources.ControlPanel_TabHostsSSL;
                clone.SmtpSSLTypes.Add(sslMethod.name);

                var plainText = new SMTPAuthType();
                plainText.id = 2;
                plainText.name = Properties.Resources.ControlPanel_SSLAuthenticationTypePlainText;
                clone.SmtpSSLTypes.Add(plainText.name);

                // The handler is attached after the host loop, so it is never in place while the
                // hosts are being copied.
                clone.XioPathHandler = GetXIOPathForVirtualHost;
            });
        }


        /// <summary>
        /// BackgroundWorker body. The steps run in sequence on the worker thread: startup data,
        /// then the parsed configuration, then the port-check handlers, then DNS (refilled on the
        /// window's thread) and database data, and finally the MySQL version and the purchase state.
        /// </summary>
        private void workerInitilizeUIData_DoWork(object sender, DoWorkEventArgs e)
        {
            log.Add2Log("I", "Initilizing MAMP PRO app data in workerInitilizeUIData_DoWork.");
            InitilizeDataOnStart();

            log.Add2Log("I","Executing ParseMAMPConfiguration.");
            ParseMAMPConfiguration();
            // The port-check callbacks are created only after ParseMAMPConfiguration has run, so a
            // port check started earlier would have no handlers to call.
            portCheckOKHandler = new MAMPCore.Utility.NetworkHelper.HandleRequest(PortChecksOK);
            portCheckFailedHandler = new MAMPCore.Utility.NetworkHelper.HandleError(PortChecksFailed);

            log.Add2Log("I","Initilizing DNS PRoviders data.");
            // On the window's thread: ViewHosts binds dnsModel.
            Dispatcher.Invoke(PopulateDNSProvidersData);


            PopulateDatabasesData();

            data.MySQLDBVersionString = GetPROMySQLVersionAsText();
            log.Add2Log("I","Finished initializing UI Settings in workerInitilizeUIData_DoWork.");

            List<MAMPCore.Model.phpcachesdatael> li;
            // Unlike the clone loader, this uses new Model() without the true argument. ToList
            // loads the cache rows before the context is disposed, so li stays usable after the
            // using block.
            using (var dbcontext = new Infrastructure.Services.Model())
            {
                li = dbcontext.phpDataCaches.ToList();
            }

            // ShowBuy is the inverse of the purchase check made on the loaded cache rows.
            data.ShowBuy = !ZENVOFEN.Utility.AppUtility.IsBought(li);

        }

        /// <summary>
        /// Called during UI initialization, but the body is empty, so it has no effect.
        /// </summary>
        private void PopulateDatabasesData()
        {
        }
    }
}
