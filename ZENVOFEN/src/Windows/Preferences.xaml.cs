/*
 * Edits the model passed in as data context, runs the version check on a background worker and
 * handles two actions carried by the event aggregator. One action resets the user's editor layouts
 * after the user confirms. The other publishes an event that re-enables all warnings. The
 * constructor attaches the worker's handlers before any button can start it. The layout reset runs
 * only when something publishes ResetLayoutsAggregator.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Infrastructure.Services;
using Infrastructure.Aggregators;
using Prism.Events;
using MAMPCore.Model;
using MAMPCore.Utility;
using MAMPCore.Settings;
using ZENVOFEN.Properties;
using System.Windows.Controls.Primitives;


namespace ZENVOFEN.Windows
{
    /// <summary>
    /// Interaction logic for Preferences.xaml
    /// </summary>
    public partial class Preferences : WindowBase
    {
        IModel data { get; set; }

        private IEventAggregator eventAggregator { get; set; }

        public Preferences(IModel context, IEventAggregator eventAggregator)
        {
            InitializeComponent();

            data = context;
            this.DataContext = data;

            this.eventAggregator = eventAggregator;
            // "Check now" runs the version check of the control panel, in a worker of this window.
            workerLatestVersion = new BackgroundWorker();
            workerLatestVersion.DoWork += workerLatestVersion_DoWork;
            workerLatestVersion.RunWorkerCompleted += workerLatestVersion_RunWorkerCompleted;
            // With no aggregator the window still opens, but it never hears layout resets and the
            // warnings button does nothing.
            if (this.eventAggregator != null)
                this.eventAggregator.GetEvent<ResetLayoutsAggregator>().Subscribe(ResetLayouts);
        }

        private void ResetLayouts()
        {
            // Only Cancel aborts. Closing the box from its title bar also counts as Cancel, so
            // that aborts too.
            if (MessageBox.Show("Are you sure you want to reset all editor layouts?", "Reset layouts", MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.Cancel)
            {
                return;
            }

            string path = Settings.GetCurrentUserEditorLayoutsFolder();
            try
            {
                // Every file and folder under the user's editor layouts folder is deleted, so
                // custom layouts are gone for good once this returns true.
                bool result = FileManager.DeleteAllFilesAndFoldersInDirectory(path);
                // A false result shows nothing, so the user sees a message only on success or when
                // an exception is thrown.
                if (result)
                    MessageBox.Show("Editor layouts are set to default layout. Please restart BRIDATIA PRO.", "Reset layouts", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            catch (Exception ex)
            {
                // Builds its text from the exception and its inner exceptions, so the dialog also
                // shows the underlying cause.
                string errormessage = FileManager.GetAllMessagesFromExceptionAndInnerException(ex);
                MessageBox.Show("Error occured while reseting layouts folder. " + errormessage, "Reset layouts", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // The argument packs a mode number and the model together, because RunWorkerAsync
            // hands the worker a single object.
            Model.VersionArgumentComplex arg = new Model.VersionArgumentComplex();
            arg.argument = 1; // used for toggleupdatecheck
            arg.dataContext = data;

            // check current version to see if any updates are available
            if (workerLatestVersion != null && !workerLatestVersion.IsBusy) workerLatestVersion.RunWorkerAsync(arg);
        }

        /// <summary>
        /// Only closes the window, the same as Button_Click_3.
        /// </summary>
        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            Close();

        }

        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            
        }

        private void btnResetWarnings_Click(object sender, RoutedEventArgs e)
        {
            // Publishes with no payload; the subscribers to EnableAllWarningsAggregator do the
            // actual re-enabling.
            if (eventAggregator != null)
                eventAggregator.GetEvent<EnableAllWarningsAggregator>().Publish();
        }

    }
}
