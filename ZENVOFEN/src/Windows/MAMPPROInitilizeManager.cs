/*
 * Shows a borderless progress window that the user cannot dismiss while a background worker
 * prepares folders, configuration files and services, and then closes itself. Callers set
 * ActionDesc, actionType and optionally handleRequestAfterCreating before showing the window. Once
 * the content is rendered, OnContentRendered shows ActionDesc and starts the worker. DoWork picks
 * its steps from actionType, and RunWorkerCompleted either reports an error or calls the
 * after-creation handler. The isfinished flag is shared by the completion handler and the Closing
 * handler, which cancels every close attempt until the work has ended, while the preview mouse
 * overrides swallow clicks meanwhile.
 */
namespace ZENVOFEN.Windows
{
    using MAMPCore;
    using MAMPCore.Utility;
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.ComponentModel.Composition;
    using Infrastructure;
    using System.Windows.Input;

    /// <summary>
    /// Interaction logic for MAMPPROInitilizeManager.xaml
    /// </summary>
    public partial class MAMPPROInitilizeManager : WindowBase
    {
        #region Public members

        /// <summary>
        /// Invoked on the UI thread by RunWorkerCompleted, and only when the work finished without
        /// an exception; if it is left null, nothing follows the work.
        /// </summary>
        public ServiceHelper.HandleRequest handleRequestAfterCreating;        
        public ServiceHelper.HandleRequest handleError;

        /// <summary>
        /// Text for the ActionDescription label; it is read once in OnContentRendered, so it must
        /// be set before the window renders.
        /// </summary>
        public string ActionDesc { get; set; }
        /// <summary>
        /// Chooses which branch DoWork runs; it must be set before the window renders, because the
        /// worker starts then.
        /// </summary>
        public InitilizeType actionType { get; set; }     
   
        private BackgroundWorker workerInitilizeUIData;

        #endregion

        #region Constructors

        public MAMPPROInitilizeManager()
        {
            InitializeComponent();
            log.Add2Log("I", "InitializeComponent for MAMPPROInitilizeManager.");

            #region Simple Logging

            SimpleLogger.Add2LogDirectly("InitializeComponent for MAMPPROInitilizeManager.");

            #endregion

            this.Closing += new System.ComponentModel.CancelEventHandler(MAMPPROInitilizeManager_Closing);

            base.ShowTitleBar = false;
        }

        #endregion

        /// <summary>
        /// Set only by the completion handler; while it is false the Closing handler cancels every
        /// close, so the window cannot be dismissed mid-work.
        /// </summary>
        bool isfinished = false;

        /// <summary>
        /// Marking these tunneling preview events handled keeps left and right button presses and
        /// releases from reaching the window's controls, so the window takes no mouse input.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            e.Handled = true;
        }

        protected override void OnPreviewMouseRightButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseRightButtonDown(e);
            e.Handled = true;
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);
            e.Handled = true;
        }

        protected override void OnPreviewMouseRightButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseRightButtonUp(e);
            e.Handled = true;
        }

        void MAMPPROInitilizeManager_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!isfinished)
            {
                e.Cancel = true;
            }
        }

        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);

            #region Simple Logging

            SimpleLogger.Add2LogDirectly("OnContentRendered for MAMPPROInitilizeManager.");

            #endregion

            log.Add2Log("I", "OnContentRendered for MAMPPROInitilizeManager.");
            // A new worker is created on each call. Because it is started from the UI thread, its
            // completed handler runs back on that thread, which lets it show a message box and
            // close the window.
            workerInitilizeUIData = new BackgroundWorker();
            workerInitilizeUIData.DoWork += new System.ComponentModel.DoWorkEventHandler(workerInitilizeUIData_DoWork);
            workerInitilizeUIData.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(workerInitilizeUIData_RunWorkerCompleted);

            ActionDescription.Content = ActionDesc;

            log.Add2Log("I", "Executing workerInitilizeUIData Async.");
            workerInitilizeUIData.RunWorkerAsync();
        }

        /// <summary>
        /// Action when dowork
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void workerInitilizeUIData_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Folder mode creates the folder structure, then rebuilds the configuration files,
            // then checks and installs services, each step using the all-users folder. Any
            // exception thrown in this method ends the work and arrives in RunWorkerCompleted as
            // e.Error.
            if (actionType == MAMPPROInitilizeManager.InitilizeType.MAMPPROFolders)
            {
                #region Simple Logging

                SimpleLogger.Add2LogDirectly("MAMP PRO creating Folder structure.");

                #endregion

                log.Add2Log("I", "MAMP PRO creating Folder structure.");

                ProVersionFileStructureManager structureManager = new ProVersionFileStructureManager();
                structureManager.CreateMAMPPROFolderStructure();

                #region Simple Logging

                SimpleLogger.Add2LogDirectly("MAMP PRO recreates all configuration files for folders.");

                #endregion

                log.Add2Log("I", "MAMP PRO recreates all configuration files for folders.");
                ConfiguratorFour config = new ConfiguratorFour(MAMPCore.Settings.Settings.GetAllUsersMAMPFolder(), true);
                config.LoadAppPredefineds();

                #region Simple Logging

                SimpleLogger.Add2LogDirectly("MAMP PRO Installs Services, blocks UI.");

                #endregion

                log.Add2Log("I", "MAMP PRO Installs Services, blocks UI.");
                ServicesStartManagerFour services = new ServicesStartManagerFour();
                services.CheckAndInstallServicesBlockUI(MAMPCore.Settings.Settings.GetAllUsersMAMPFolder());

                #region Simple Logging

                SimpleLogger.Add2LogDirectly("MAMP PRO finished checking and creating fodlers.");

                #endregion

                log.Add2Log("I", "MAMP PRO finished checking and creating fodlers.");
            }
            else if (actionType == MAMPPROInitilizeManager.InitilizeType.Services)
            {
                // Services mode runs the same configuration and service steps as folder mode but
                // does not create the folder structure. For None or MAMPPROFoldersAndServices
                // neither branch runs, and the worker completes without an error.
                log.Add2Log("I", "MAMP PRO installing services.");

                #region Simple Logging

                SimpleLogger.Add2LogDirectly("MAMP PRO recreates all configuration files for services.");

                #endregion


                log.Add2Log("I", "MAMP PRO recreates all configuration files for services.");
                ConfiguratorFour config = new ConfiguratorFour(MAMPCore.Settings.Settings.GetAllUsersMAMPFolder(), true);
                config.LoadAppPredefineds();

                log.Add2Log("I", "MAMP PRO finished recreating files for services.");

                #region Simple Logging

                SimpleLogger.Add2LogDirectly("MAMP PRO checks and installs all services.");

                #endregion

                log.Add2Log("I", "MAMP PRO checks and installs all services.");
                ServicesStartManagerFour services = new ServicesStartManagerFour();
                services.CheckAndInstallServicesBlockUI(MAMPCore.Settings.Settings.GetAllUsersMAMPFolder());

                #region Simple Logging

                SimpleLogger.Add2LogDirectly("MAMP PRO finished checking and installing services.");

                #endregion

                log.Add2Log("I", "MAMP PRO finished checking and installing services.");
            }

        }

        /// <summary>
        /// after thread finished
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void workerInitilizeUIData_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // On failure the exception and its inner exceptions are logged and a warning is shown,
            // and handleRequestAfterCreating is not called.
            if (e.Error != null)
            {
                log.Add2Log("I", "Error while creating folders/services.");
                log.Add2Log("I", "Error exception: " + FileManager.GetAllMessagesFromExceptionAndInnerException(e.Error));
                MessageBox.Show(ZENVOFEN.Properties.Resources.MAMPPROInitilizeManager_errorwhilecreating, ZENVOFEN.Properties.Resources.MAMPPROInitilizeManager_errorwhilecreatingcaption
                    , MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            else
            {
                #region Simple Logging

                SimpleLogger.Add2LogDirectly("MAMP PRO finished checking and installing services ok, starting hanlder to open main window.");

                #endregion

                #region Handle Request

                // The null check lets callers leave the handler unset.
                if (this.handleRequestAfterCreating != null)
                    this.handleRequestAfterCreating();

                #endregion
            }
            // isfinished must be set before Close, or the Closing handler would cancel this close
            // as well. The window closes after both success and failure.
            isfinished = true;
            base.Close();
        }

        public enum InitilizeType
        {
            None,
            MAMPPROFolders,
            Services,
            MAMPPROFoldersAndServices
        }
    }
}
