namespace ZENVOFEN.Windows
{    
    using System;
    using System.Windows;
    using Infrastructure.Services;
    using MAMPCore.Utility;

    /// <summary>
    /// Interaction logic for MessageBoxWithCheckbox.xaml
    /// </summary>
    public partial class MessageBoxWithCheckBox : WindowBase
    {
        #region Public members

        /// <summary>
        /// Kept alongside DataContext; nothing else in this class reads it.
        /// </summary>
        private IModel data { get; set; }
        public string DialogMessage { get; set; }
        public string DialogTitle { get; set; }
        public bool IsQuestionDialog { get; set; }
        public bool ShowCheckBox { get; set; }
        public bool OptionChecked { get; set; }

        #endregion

        #region Public and Private methods

        /// <summary>
        /// Initilize MessageBoxWithCheckbox with parameters and show it.
        /// </summary>
        /// <param name="context"> reference to IModel from MVVM pattern with IModelWindow </param>
        /// <param name="message">the message</param>
        /// <param name="title">the title</param>
        /// <param name="checkMessage">the check message</param>
        /// <param name="isQuestion">true is Yes/No is shown for dialog else only Ok button is shown</param>
        /// <param name="OptionChecked">true if the checkbox is checked</param>
        public MessageBoxWithCheckBox(IModel context, string message, string title, string checkMessage,
            bool isQuestion, bool OptionChecked)
            : this(context, message, null, title, checkMessage, isQuestion, OptionChecked)
        {
            log.Add2Log("I", "MessageBoxWithCheckBox constructor.");
        }

        /// <summary>
        /// A Yes/No question without a checkbox.
        /// </summary>
        /// <param name="context"> reference to IModel from MVVM pattern with IModelWindow </param>
        /// <param name="message">the message</param>
        /// <param name="caption">the title</param>
        /// <param name="hasNoIcon">the box shows no icon (it has none to show)</param>
        public MessageBoxWithCheckBox(IModel context, string message, string caption = null, bool hasNoIcon = true)
            : this(context, message, null, caption, null, true, false, false)
        {
        }

        /// <summary>
        /// Initilize MessageBoxWithCheckbox with parameters and show it.
        /// </summary>
        /// <param name="context"> reference to IModel from MVVM pattern with IModelWindow </param>
        /// <param name="message">the message</param>
        /// <param name="messageUnder">the message under</param>
        /// <param name="title">the title</param>
        /// <param name="checkMessage">the check message</param>
        /// <param name="isQuestion">true is Yes/No is shown for dialog else only Ok button is shown</param>
        /// <param name="OptionChecked">true if the checkbox is checked</param>
        /// <param name="showCheckBox">set true for showing checkbox</param>
        /// <param name="isOkCancel">set true for showing ok/cancel instead of yes/no</param>
        public MessageBoxWithCheckBox(IModel context, string message, string messageUnder, string title, string checkMessage, bool isQuestion, bool OptionChecked, bool showCheckBox = true, bool isOkCancel = false)
        {
            InitializeComponent();

            log.Add2Log("I", "InitializeComponent MessageBoxWithCheckBox start.");

            DialogMessage = message;
            DialogTitle = title;
            IsQuestionDialog = isQuestion;
            ShowCheckBox = showCheckBox;

            log.Add2Log("I", "Setting dialog result.");
            try
            {
                // DialogResult throws unless the window is shown as a dialog, and it is not shown
                // yet at this point, so this throw is expected and only logged.
                this.DialogResult = false;
            }
            catch (Exception)
            {
                log.Add2Log("E", "Error in setting dialog result value.");
            }

            log.Add2Log("I", "Setting option checked.");
            try
            {
                this.OptionChecked = OptionChecked;
            }
            catch (Exception)
            {
                log.Add2Log("E", "Error in setting option cheked.");
            }

            log.Add2Log("I", "Setting ok cancel.");
            try
            {
                // Button captions are set here because the XAML gives them none.
                if (isOkCancel)
                {
                    yesbtn.Content = ZENVOFEN.Properties.Resources.MAMP_OK;
                    nobtn.Content = ZENVOFEN.Properties.Resources.MAMP_Cancel;
                }
                else
                {
                    yesbtn.Content = ZENVOFEN.Properties.Resources.MAMP_Yes;
                    nobtn.Content = ZENVOFEN.Properties.Resources.MAMP_No;
                }
            }
            catch (Exception)
            {
                log.Add2Log("E", "Error in setting ok cancel.");
            }

            log.Add2Log("I", "Setting option IsQuestionDialog.");
            try
            {
                // An information dialog overrides the caption chosen above with OK, whatever
                // isOkCancel was.
                if (IsQuestionDialog)
                {
                    yesbtn.Visibility = Visibility.Visible;
                    nobtn.Visibility = Visibility.Visible;
                }
                else
                {
                    yesbtn.Content = ZENVOFEN.Properties.Resources.MAMP_OK;
                    yesbtn.Visibility = Visibility.Visible;
                    // Hidden rather than Collapsed, so the button keeps its space in the layout.
                    nobtn.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception)
            {
                log.Add2Log("E", "Error in setting option IsQuestionDialog.");
            }

            log.Add2Log("I", "Setting option ShowCheckBox.");
            try
            {
                if (ShowCheckBox)
                {
                    chkOption.Visibility = Visibility.Visible;
                }
                else
                {
                    chkOption.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception)
            {
                log.Add2Log("E", "Error in setting option ShowCheckBox.");
            }
            // Set outside a try block, so a failure here is not caught and ends the constructor.
            chkOption.IsChecked = this.OptionChecked;

            log.Add2Log("I", "Setting DataContext.");
            try
            {
                this.data = context;
                this.DataContext = context;
            }
            catch (Exception)
            {
                log.Add2Log("E", "Error in setting DataContext.");
            }

            log.Add2Log("I", "Setting other options.");
            try
            {
                this.txtMessage.Text = DialogMessage;
                // A null second message becomes empty so no leftover text shows.
                this.txtMessageAdditional.Text = (messageUnder == null) ? string.Empty : messageUnder;
                this.Title = title;
                chkOption.IsChecked = this.OptionChecked;
                chkOption.Content = checkMessage;
            }
            catch (Exception)
            {
                log.Add2Log("E", "Error in setting other options.");
            }

            log.Add2Log("I", "Finished Setting options for message box with checkbox.");
        }

        /// <summary>
        /// Setting DialogResult on a dialog already closes it; the Close call covers nothing more
        /// in that case.
        /// </summary>
        private void yesbtn_Click_1(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void nobtn_Click_1(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// Kept in sync on each click so OptionChecked can be read after the dialog returns,
        /// whichever button closed it.
        /// </summary>
        private void chkOption_Click_1(object sender, RoutedEventArgs e)
        {
            if (chkOption.IsChecked == true)
            {
                this.OptionChecked = true;
            }
            else
            {
                this.OptionChecked = false;
            }
        }

        #endregion
    }
}
