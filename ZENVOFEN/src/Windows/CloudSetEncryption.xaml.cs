/*
 * Lets the user confirm a cloud encryption key by typing it twice or loading it from a text file,
 * then stores it through the encryption model. The constructor wraps the injected model in a
 * ModelEncryptionBox, fills both codes from the stored key and copies them into the password
 * boxes. OK_Click stores the key and sets passwordOk only when both boxes match, and may also
 * write it to a desktop file. The Closing handler reads passwordOk, so any close without a
 * confirmed match switches cloud encryption off.
 */
using System;
using MAMPCore.Utility;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using ZENVOFEN.Model;
using Infrastructure.Services;
using MAMPCore.Settings;
using Newtonsoft.Json;
using Logger;
using MAMPCore;
using Prism.Events;
using Microsoft.Win32;
using System.Security.Cryptography;

namespace ZENVOFEN.Windows
{
    public partial class CloudSetEncryption : WindowBase
    {
        /// <summary>
        /// Binding context built around data; it carries FirstCode, SecondCode and the dataMAMP
        /// settings that hold the stored key.
        /// </summary>
        private Model.ModelEncryptionBox datax;
        private Logger.ILogger log;
        private IEventAggregator eventAggregator;

        /// <summary>
        /// Becomes true only in OK_Click after the two boxes match, and the Closing handler reads
        /// it.
        /// </summary>
        private bool passwordOk { get; set; }
        private Infrastructure.Services.IModel data { get; set; }

        public CloudSetEncryption(IModel data, Logger.ILogger logIn, IEventAggregator eventAggr)
        {
            InitializeComponent();
            this.data = data;
            this.datax = new ModelEncryptionBox(this.data);
            this.eventAggregator = eventAggr;
            this.log = logIn;
            //fill out panel first time
            datax.FirstCode = MAMPCore.Utility.Conversions.basicconverttodec(this.datax.dataMAMP.CloudEncryptionKey);
            datax.SecondCode = MAMPCore.Utility.Conversions.basicconverttodec(this.datax.dataMAMP.CloudEncryptionKey);
            ShowCodes();
            DataContext = datax;

            this.Closing += CloudSetEncryption_Closing;

        }

        private void CloudSetEncryption_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Any close without a confirmed match clears the flag: the Close button, a mismatched
            // OK, or the window's own close button.
            if (this.data.IsCloudEncrypted && !passwordOk)
            {
                this.data.IsCloudEncrypted = false;
            }
        }

        private void LoadDesktop_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.DefaultExt = ".txt";
            dlg.Filter = "Text Files (*.txt)|*.txt|All Files (*.*)|*.*";

            Nullable<bool> result = dlg.ShowDialog();

            if (result == true)
            {
                string text = MAMPCore.Utility.FileManager.LoadTextFromFile(dlg.FileName);
                // The bounds are inclusive: 15 or 33 characters are rejected, while 16 and 32 are
                // accepted.
                if (text.Length < 16 || text.Length > 32)
                {
                    MessageBox.Show("Text lenght must be beween 16 and 32 characters.", "Load file", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                else
                {
                    // The loaded text goes into both codes so the boxes match when OK is pressed.
                    datax.FirstCode = text;
                    datax.SecondCode = text;
                    ShowCodes();
                }
            }
        }

        /// <summary>
        /// A password box takes no binding: the codes are put into the boxes that OK reads.
        /// </summary>
        private void ShowCodes()
        {
            tbFirstKey.Password = datax.FirstCode ?? string.Empty;
            tbSecondKey.Password = datax.SecondCode ?? string.Empty;
        }

        private string GetEncryptionFileName()
        {
            string date = MAMPCore.Utility.FileManager.GetCurrentDateTimeStringFileName();
            string filename = "MAMP Cloud Encryption Key " + date;
            // The result is the desktop folder, then a fixed prefix and the timestamp from
            // GetCurrentDateTimeStringFileName, then ".txt".
            string targetFile = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "\\" + filename + ".txt";
            return targetFile;
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // This compares the boxes' current text, not datax, so edits typed after ShowCodes are
            // what get checked and stored.
            if (tbFirstKey.Password == tbSecondKey.Password)
            {
                datax.dataMAMP.CloudEncryptionKey = MAMPCore.Utility.Conversions.basicconverttoenc(tbFirstKey.Password);
                // This is set before Close so the Closing handler leaves IsCloudEncrypted as it
                // is.
                passwordOk = true;
                if (datax.dataMAMP.IsCloudKeyOnDesktop)
                {
                    string fileName = GetEncryptionFileName();
                    // The file receives basicconverttodec applied to the value just stored, not
                    // the box text directly.
                    MAMPCore.Utility.FileManager.SaveTextToFile(fileName, MAMPCore.Utility.Conversions.basicconverttodec(datax.dataMAMP.CloudEncryptionKey),null);
                }
            }
            else
            {
                MessageBox.Show("Passwords need to match!");
            }
            // The window closes in both branches, and after a mismatch passwordOk is still false,
            // so closing disables cloud encryption.
            Close();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
