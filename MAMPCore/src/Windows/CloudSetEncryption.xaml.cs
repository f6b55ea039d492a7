/*
 * Lets the user type a cloud encryption key twice in password fields, or load it from a text file,
 * and writes it into the MAMPSettings held by ModelEncryptionBox. Both fields start from the
 * stored key passed through Conversions.basicconverttodec. OK stores the typed key through
 * Conversions.basicconverttoenc. When IsCloudKeyOnDesktop is set, the key is also saved as a
 * timestamped text file on the desktop.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MAMPCore.Windows
{
    using Model;
    using Microsoft.Win32;
    using System.Security.Cryptography;
    using MAMPCore.Utility;
    using MAMPCore.Utility;
    public partial class CloudSetEncryption : WindowBase
    {
        ModelEncryptionBox datax;

        public CloudSetEncryption(MAMPSettings datas)
        {
            InitializeComponent();
            datax = new ModelEncryptionBox(datas);

            // Both codes are filled from the same stored key, so the two fields match when the
            // window opens.
            datax.FirstCode = Conversions.basicconverttodec(datax.dataMAMP.CloudEncryptionKey);
            datax.SecondCode = Conversions.basicconverttodec(datax.dataMAMP.CloudEncryptionKey);
            DataContext = datax;
        }

        private void LoadDesktop_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
            openFileDialog.DefaultExt = ".txt";
            openFileDialog.Filter = "Text Files (*.txt)|*.txt|All Files (*.*)|*.*";

            Nullable<bool> result = openFileDialog.ShowDialog();
            if (result == true)
            {
                var txt = FileManager.LoadTextFromFile(openFileDialog.FileName);
                // The bounds are inclusive: a 15-character file is rejected, while 16 and 32
                // characters are accepted.
                if (txt.Length < 16 || txt.Length > 32)
                {
                    MessageBox.Show("Text lenght must be beween 16 and 32 characters.", "Load file", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                else
                {
                    datax.FirstCode = txt;
                    datax.SecondCode = txt;
                }
            }
        }

        String GetEncryptionFileName()
        {
            // The time uses dots rather than colons because colons are not allowed in Windows file
            // names.
            var fileName = "MAMP Cloud Encryption Key " + DateTime.Now.ToString("yyyy-MM-dd HH.mm.ss");
            var fullFileName = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "\\" + fileName + ".txt";
            return fullFileName;

        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            if (tbFirstKey.Password == tbSecondKey.Password)
            {
                datax.dataMAMP.CloudEncryptionKey = Conversions.basicconverttoenc(tbFirstKey.Password);

                if (datax.dataMAMP.IsCloudKeyOnDesktop)
                {
                    var fileName = GetEncryptionFileName();
                    // The stored value is converted back with basicconverttodec before writing, so
                    // the file holds the same form the fields are filled with on open.
                    FileManager.SaveTextToFile(fileName, Conversions.basicconverttodec(datax.dataMAMP.CloudEncryptionKey), null);
                }
            }
            else
            {
                MessageBox.Show("Passwords need to match!");
            }


            // This runs on both branches, so after the mismatch message the window closes without
            // changing the key.
            Close();

        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
