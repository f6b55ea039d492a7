/*
 * A yes/no window that shows either caller-supplied texts (informative mode) or a not-found
 * message formatted with the application's formatted version. The constructor only stores the
 * values, and OnContentRendered writes them to the controls, so they take effect when the content
 * renders. The click handlers set clickedYes or clickedNo for the caller and then close. In the
 * non-informative mode, yes also opens a fixed web address through OpenDocumentOnSystem.
 */
namespace ZENVOFEN.Windows
{
    using Infrastructure;
    using Infrastructure.Aggregators;
    using Infrastructure.Model;
    using MAMPCore.Utility;
    using Prism.Events;
    using System;
    using System.Windows;

    /// <summary>
    /// Interaction logic for MessageBoxIconOkCancel.xaml
    /// </summary>
    public partial class MessageBoxIconOkCancel : WindowBase
    {
        #region Public and Private members
              
        public bool clickedYes { get; set; }
        public bool clickedNo { get; set; }
               
        public string Message { get; set; }
        public string MessageAdditional { get; set; }

        public string Caption { get; set; }

        bool informative = false;
        #endregion

        #region Initilization and Loading

        #region Constructor

        /// <summary>
        /// Used alone, this constructor leaves informative false, which gives the not-found mode.
        /// </summary>
        public MessageBoxIconOkCancel()
        {
            InitializeComponent();           
        }

        public MessageBoxIconOkCancel(bool informative, string Message, string MessageAdditional, string Caption)
            : this()
        {
            this.informative = informative;
            this.Message = Message;
            this.MessageAdditional = MessageAdditional;
            this.Caption = Caption;
        }

        #endregion

        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);
            if (informative)
            {
                this.txtMessage.Text = Message;
                this.txtMessageAdditional.Text = MessageAdditional;
                this.Title = Caption;
            }
            else
            {
               // Only the main text is set here. txtMessageAdditional and Title keep their
               // defaults, and Message, MessageAdditional and Caption are ignored in this mode.
               this.txtMessage.Text = string.Format(ZENVOFEN.Properties.Resources.General_MAMPNotFoundTextMain, MAMPCore.Settings.Settings.GetAppVersionFormated());
            }
        }

        #endregion      

        #region Handle cancel ok areas

        /// <summary>
        /// Yes button Click handler
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void yesbtn_Click(object sender, RoutedEventArgs e)
        {
            // The address is opened before the flags are set and the window closes; informative
            // windows treat yes as a plain confirmation.
            if (!this.informative)
            {
                OpenDocumentOnSystem("http://www.product-site.example");                
            }
            this.clickedYes = true;
            this.clickedNo = false;
            this.Close();
        }

        /// <summary>
        /// No button Click handler
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void nobtn_Click(object sender, RoutedEventArgs e)
        {
            this.clickedYes = false;
            this.clickedNo = true;
            this.Close();           
        }

        #endregion
    }
}
