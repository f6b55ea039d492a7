/*
 * Shows a status label while the services are stopped on a worker thread, then closes the window.
 * The constructor starts the stop at once. Utility.ServiceController reports back through
 * StoppedOk or StoppedFailed on that worker thread. Each callback uses Dispatcher.Invoke to update
 * ActionDescription and close the window on the UI thread. StartOk and StartFailed follow the same
 * pattern for a start.
 */
using servprocManagmentBRIDATIA.Utility;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Net; //IPAddress
using System.Net.Sockets;
using System.Threading;
using servprocManagmentBRIDATIA.Properties;

namespace servprocManagmentBRIDATIA
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            // Must come after InitializeComponent because stop_Click writes to ActionDescription;
            // passing null sender and args is fine since neither is read.
            stop_Click(null, null);
        }

        private void stop_Click(object sender, RoutedEventArgs e)
        {
            ActionDescription.Content = Properties.Resources.Main_StoppingServices;

            // The stop chain blocks while it waits for services to reach their target state, so it
            // runs off the UI thread, and the callbacks passed here are invoked from this worker
            // thread.
            Thread thread = new Thread(() =>
            {
                var svccontrol = new Utility.ServiceController(this.StoppedOk, this.StoppedFailed);
                svccontrol.StopServices();
            });
            thread.Start();
        }

        /// <summary>
        /// Services started and running OK.
        /// </summary>
        void StartOk()
        {
           
            // Invoke is synchronous, so the worker thread waits until the UI thread has updated
            // the label and closed the window.
            this.Dispatcher.Invoke(DispatcherPriority.Normal,
                (Action)(() =>
                {
                    ActionDescription.Content = Properties.Resources.Main_ServicesStarted;

                    QuitApp();
                })
            );
        }

        void StartFailed(string app, int port)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal,
                (Action)(() =>
                {
                    this.ActionDescription.Content = Properties.Resources.Main_ServicesCouldNotStartCaption;

                    // Fills the resource format with the service name and port, for example app
                    // "Apache" and port 80.
                    string message = String.Format(Properties.Resources.Main_AppPortUsed, app, port);
                    
                    if (MessageBox.Show(message, Properties.Resources.Main_ServicesStartingCaption,
                        MessageBoxButton.OK, MessageBoxImage.Exclamation) == MessageBoxResult.OK)
                    {
                        QuitApp();
                    }
                })
            );

        }

        void StoppedOk()
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal,
                (Action)(() =>
                {
                    this.ActionDescription.Content = Properties.Resources.Main_ServicesStopped;
                    QuitApp();
                })
            );

        }

        void StoppedFailed(string app, int port)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal,
                (Action)(() =>
                {
                    this.ActionDescription.Content = Properties.Resources.Main_ServicesCouldNotStopCaption;


                    // The app and port arguments are not read here; the text shown is the fixed
                    // resource message.
                    string message = Properties.Resources.Main_ServicesCouldNotStop;

                    if (MessageBox.Show(message, Properties.Resources.Main_StoppingServices,
                        MessageBoxButton.OK, MessageBoxImage.Exclamation) == MessageBoxResult.OK)
                    {
                        QuitApp();
                    }
                })
            );

        }

        private void QuitApp()
        {
            Close();
        }
    }
}
