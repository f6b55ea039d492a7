/*
 * Proposes new port numbers for the ports flagged in the shared model and applies them if the user
 * agrees. Once the window has rendered, NetworkHelper.CheckAndProvideNewPorts runs on a worker
 * task. Its list comes back to the UI thread, where a Yes/No box shows each port's current and new
 * value. Yes writes the values through NetworkHelper.SetAllNewPorts, and either answer closes the
 * window.
 */
using Infrastructure.Model;
using Infrastructure.Services;
using Infrastructure.Utility;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Text;
using System.Threading.Tasks;
// The model's side of the core's NetworkHelper: the busy ports of the settings and their new ones.
using NetworkHelper = Infrastructure.Utility.ModelNetworkHelper;

namespace ZENVOFEN.Windows
{
    /// <summary>
    /// Interaction logic for FindFreePorts.xaml
    /// </summary>
    public partial class FindFreePorts : WindowBase
    {
        private IModel data;
        public FindFreePorts(IModel modeldata)
        {
            InitializeComponent();
            this.data = modeldata;
        }

        /// <summary>
        /// Starts the port check only after the window is drawn, so the window is already visible
        /// while the check runs.
        /// </summary>
        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);
            CheckProvideAndSetNewValues();
        }

        private void CheckProvideAndSetNewValues()
        {
            Task<List<PortsUsed>> getNewPortsUsedResult = Task.Factory.StartNew<List<PortsUsed>>(() =>
            {
                return NetworkHelper.CheckAndProvideNewPorts(data);
            });
            // The scheduler comes from the UI thread's context, since OnContentRendered calls this
            // on that thread, so the message box and Close run there. If the check threw,
            // continuation.Result rethrows it here as an AggregateException.
            Task getNewPortsUsedContinue = getNewPortsUsedResult.ContinueWith((continuation) =>
            {
                List<PortsUsed> usedports = continuation.Result;
                StringBuilder mes = new StringBuilder();
                mes.AppendLine("MAMP PRO can help by setting following ports" +
                    " to new values:");
                // An empty list still shows the heading line with no ports under it, and Yes then
                // applies nothing.
                foreach (var item in usedports)
                {
                    mes.AppendLine(GetNameBasedOnAppType.GetName(item.typeApp) + 
                        " Current port: " + item.port + " -> New port: "+ item.portNew);
                }

               if (MessageBox.Show(mes.ToString(),
                    "Set ports", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    SetAllNewPorts(usedports);
                }
                else
                {
                    this.Close();
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void SetAllNewPorts(List<PortsUsed> usedports)
        {
            NetworkHelper.SetAllNewPorts(usedports, data);
            this.Close();
            MessageBox.Show("Please save now and restart servers for changes to take into effect."
                , "All ports set", MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }


        void Findfreeports()
        {
            
            
        }
    }
}
