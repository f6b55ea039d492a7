/*
 * Window that chooses to start or stop the services from the first command-line argument as soon
 * as it is constructed. The work runs on a new background thread through a ServiceController,
 * which is given two of this window's methods as success and failure callbacks. Each callback
 * switches back to the UI thread through the Dispatcher, updates the status label, shows a message
 * box on failure, and then closes the window. If starting throws, the exception is caught on the
 * worker thread, shown on the UI thread, and the window is closed.
 */
using System;
using System.Net.Sockets;
using System.Security.Principal;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Threading;
using MAMPCore.Utility;
using static MAMPCore.Utility.NetworkHelper;

namespace servprocManagment
{
    /// <summary>
    /// Interaktionslogik für MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();

            // Index 0 holds the executable path, so args[1] is the first real argument. For
            // example "app.exe stop" stops, while "app.exe" or "app.exe start" starts.
            string[] args = Environment.GetCommandLineArgs();
            if (args.Length >= 2)
            {
                String command = args[1].ToString();
                // This is a case-sensitive substring test, so an argument such as "stopall" also
                // stops, and any argument without "stop" starts.
                if (command.Contains("stop"))
                {
                    // The click handlers are called directly with null sender and args; neither
                    // handler reads them.
                    this.stop_Click(null, null);
                }
                else
                {
                    this.start_Click(null, null);
                }
            }
            else
            {
                this.start_Click(null, null);
            }
        }

        private void start_Click(object sender, RoutedEventArgs e)
        {
            this.ActionDescription.Content = servprocManagment.Properties.Resources.Main_StartingServices;
            // Checking ports and starting servers runs off the UI thread. Code inside this lambda
            // must reach UI elements only through the Dispatcher.
            Thread t = new Thread(() =>
            {
                ServiceController serviceController = new ServiceController(new HandleRequest(this.StartOk), new HandleError(this.StartFailed));
                // An exception from the port checks ends up here, for example the one
                // PortChecksFailed throws when a port is in use. It is shown on the UI thread.
                try
                {
                    serviceController.StartCheckingPortsAndStartServers();
                }
                catch (Exception exc)
                {
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        MessageBox.Show(exc.Message.ToString(), servprocManagment.Properties.Resources.Main_ServicesCouldNotStartCaption, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        QuitApp();
                    }));
                }
            });
            t.Start();
        }

        private void stop_Click(object sender, RoutedEventArgs e)
        {
            this.ActionDescription.Content = servprocManagment.Properties.Resources.Main_StoppingServices;
            Thread t = new Thread(() =>
            {
                ServiceController serviceController = new ServiceController(new HandleRequest(this.StoppedOk), new HandleError(this.StoppedFailed));
                serviceController.StopServices();
            });
            t.Start();
        }

        /// <summary>
        /// Called if all services were successfully started.
        /// </summary>
        private void StartOk()
        {
            // Invoke blocks the calling worker thread until the label update and the window close
            // have run on the UI thread.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    this.ActionDescription.Content = servprocManagment.Properties.Resources.Main_ServicesStarted;
                    QuitApp();
                }));
        }

        /// <summary>
        /// Called if a service was already started by another process.
        /// </summary>
        private void StartFailed(string app, int port)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                this.ActionDescription.Content = servprocManagment.Properties.Resources.Main_ServicesCouldNotStartCaption;

                // The resource format string is filled with the application name and the port that
                // is already in use.
                string message = String.Format(servprocManagment.Properties.Resources.Main_AppPortUsed, app, port);

                // The window closes only once the user acknowledges the message.
                if (MessageBox.Show(message, servprocManagment.Properties.Resources.Main_ServicesStartingCaption, MessageBoxButton.OK, MessageBoxImage.Exclamation) == MessageBoxResult.OK)
                {
                    QuitApp();
                }
            }));
        }

        private void StoppedOk()
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                this.ActionDescription.Content = servprocManagment.Properties.Resources.Main_ServicesStopped;
                QuitApp();
            }));
        }

        private void StoppedFailed(string app, int port)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                this.ActionDescription.Content = servprocManagment.Properties.Resources.Main_ServicesCouldNotStopCaption;
                if (MessageBox.Show(servprocManagment.Properties.Resources.Main_ServicesCouldNotStop, servprocManagment.Properties.Resources.Main_StoppingServices, MessageBoxButton.OK, MessageBoxImage.Exclamation) == MessageBoxResult.OK)
                {
                    QuitApp();
                }
            }));
        }

        /// <summary>
        /// Every outcome of start or stop ends here. Callers reach it on the UI thread through the
        /// Dispatcher.
        /// </summary>
        private void QuitApp()
        {
            this.Close();
        }
    }
}
