/*
 * Shows a three-button dialog whose texts depend on whether the product is in demo mode or the
 * demo has expired, and reports the user's choice through DialogResult, EnteringSerial and
 * serialtext. The first button closes it with no serial. The second opens a serial entry dialog
 * and closes only if that reports success. The third opens the store page in the current language
 * without closing.
 */
using Prism.Events;
using System;
using System.Windows;
using System.Windows.Controls;
using MAMPCore.Utility;
using MAMPCore.Settings;
using MahApps.Metro.Controls;


namespace ZENVOFEN.Windows
{
    /// <summary>
    /// Interaction logic for ThreeButtonMessageBox.xaml
    /// </summary>
    public partial class ThreeButtonMessageBox : WindowBase
    {
        private bool IsDemo { get; set; }

        public bool EnteringSerial { get; set; }
        public string serialtext { get; set; }


        public ThreeButtonMessageBox(bool demo, DateTime dt) 
        {
            InitializeComponent();

            this.IsDemo = demo;

            // With demo false the texts describe an expired demo; dt is shown only in the demo
            // branch.
            if (!this.IsDemo)
            {
                this.firstbtn.Content = Properties.Resources.DemoVersion_Quit; 

                this.txtHeadline.Text = Properties.Resources.DemoVersion_Expired; 

                this.txtMessage.Text = Properties.Resources.DemoVersion_ExpiredMessage;

                this.UnderMessage.Text = Properties.Resources.DemoVersion_ExpiredVisitStore;
            }
            else
            {
                this.firstbtn.Content = Properties.Resources.DemoVersion_Demo; 

                this.txtHeadline.Text = Properties.Resources.DemoVersion_DemoVersion; 

                // dt is converted to local time and formatted with the current culture's short
                // date pattern.
                this.txtMessage.Text = Properties.Resources.DemoVersion_WillWorkUntil + " " + dt.ToLocalTime().ToShortDateString() + ".";

                this.UnderMessage.Text = Properties.Resources.DemoVersion_ObtainSerial;
            }

        }




        private void firstbtn_Click_1(object sender, RoutedEventArgs e)
            {
            this.EnteringSerial = false;
            this.DialogResult = true;
            this.Close();
            }

              
        
        private void secbtn_Click_1(object sender, RoutedEventArgs e)
            {
            this.EnteringSerial = false;
            var serialDialog = new EnterSerial();
            serialDialog.ShowDialog();
            // If serialok is false, serialtext is cleared and this dialog stays open for another
            // choice.
            if (serialDialog.serialok)
                {
                this.EnteringSerial = true;
                this.serialtext = serialDialog.serialtext;
                this.DialogResult = true;
                this.Close();                
                }
            else
                this.serialtext = null;
            }

        private void thrdbtn_Click_1(object sender, RoutedEventArgs e)
            {
            this.OpenDocumentOnSystem("https://www.vendor.example/" + Settings.GetCurrentLanguageCodeGetDefault() + "/pro/store/");
            }
        }
}
