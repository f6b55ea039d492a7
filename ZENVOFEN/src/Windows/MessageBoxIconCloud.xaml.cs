/*
 * A message window with two modes. In informative mode it shows a confirm-only panel with the
 * given message, extra text and caption; otherwise it shows the question panel and leaves the text
 * fields as they are. The constructor fixes the mode and texts, and they are applied once the
 * content renders. The yes and no handlers record the choice in clickedYes and clickedNo for the
 * caller to read after the window closes, and yes also asks subscribers to open the log for a
 * cloud location conflict.
 */
namespace ZENVOFEN.Windows
{
    using Infrastructure;
    using Infrastructure.Aggregators;
    using Infrastructure.Model;
    using MAMPCore.Model;
    using MAMPCore.Utility;
    using Prism.Events;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.ComponentModel.Composition;

    /// <summary>
    /// Interaction logic for MessageBoxIconCloud.xaml
    /// </summary>
    public partial class MessageBoxIconCloud : WindowBase
    {
        #region Public and Private members

        private IEventAggregator eventAggregator;
        public bool clickedYes { get; set; }
        public bool clickedNo { get; set; }
               
        public string Message { get; set; }
        public string MessageAdditional { get; set; }

        public string Caption { get; set; }

        bool informative = false;
        #endregion
     
        #region Initilization and Loading

        #region Constructor

        public MessageBoxIconCloud()
        {
            InitializeComponent();           
        }

        /// <summary>
        /// eventAggregator may be null, as it is after the parameterless constructor; yesbtn_Click
        /// then skips publishing.
        /// </summary>
        public MessageBoxIconCloud(bool informative, string Message, string MessageAdditional, string Caption, IEventAggregator eventAggregator)
            : this()
        {
            this.informative = informative;
            this.Message = Message;
            this.MessageAdditional = MessageAdditional;
            this.Caption = Caption;
            this.eventAggregator = eventAggregator;
        }

        #endregion

        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);
            // The panels are set to Hidden rather than Collapsed, so the unused panel still takes
            // its layout space.
            if (informative)
            {
                this.stckQuestions.Visibility = Visibility.Hidden;
                this.stckOnlyConfirm.Visibility = Visibility.Visible;
                this.txtMessage.Text = Message;
                this.txtMessageAdditional.Text = MessageAdditional;
                this.Title = Caption;
            }
            else
            {
                this.stckQuestions.Visibility = Visibility.Visible;
                this.stckOnlyConfirm.Visibility = Visibility.Hidden;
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
            if(this.eventAggregator != null)
            this.eventAggregator.GetEvent<OpenLogAggregator>().Publish(LogOpenType.CloudLocationConflict);
            // Both flags start false, so a window closed any other way reports neither choice.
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
