/*
 * Modal dialog that normalizes a typed key, checks it with TextUIValidator and, on success,
 * records registration and closes with serialok set to true. The constructor argument n picks the
 * mode: 0 is the main mode, and 1 is a secondary mode with a different prompt that only validates
 * against two other codes and reports the result. In the main mode, a key ending in "C" opens a
 * nested n == 1 dialog, and that dialog's key is used for registration. Registration encodes the
 * key into serialtext, stores the plain key in the shared MessageForSerialBox, makes sure the app
 * folder exists and is populated, and writes a "bought" marker file. Callers read serialok,
 * serialtext and PressedCancel after ShowDialog returns.
 */
using MAMPCore;
using MAMPCore.Enums;
using MAMPCore.Settings;
using MAMPCore.Utility;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.IO;

namespace ZENVOFEN
{
    /// <summary>
    /// Interaction logic for EnterSerial.xaml
    /// </summary>
    public partial class EnterSerial : WindowBase
    {
        /// <summary>
        /// True only after a successful validation path; it stays false after Cancel or a failed
        /// check.
        /// </summary>
        public bool serialok { get; set; }
        /// <summary>
        /// In the main mode this holds the encoded key. In mode 1 it holds the normalized plain
        /// key, or null on failure.
        /// </summary>
        public string serialtext { get; set; }
        /// <summary>
        /// Lets the caller tell the Cancel button apart from closes made by OK_Click.
        /// </summary>
        public bool PressedCancel { get; set; }
        /// <summary>
        /// Mode flag: 1 selects the secondary prompt and the validation branch at the else; any
        /// other value behaves as the main mode.
        /// </summary>
        int n = 0;
        public EnterSerial()
        {
            InitializeComponent();
            PressedCancel = false;
        }
        public EnterSerial(int n)
        {
            InitializeComponent();
            PressedCancel = false;
            this.n = n;
            if (this.n == 1)
            {
                tbPleaseEnter.Text = Properties.Resources.EnterSerial_EnterMacserial;
            }
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // Example: "  MP-ABC  " is trimmed to "MP-ABC", Replace strips every "MP-" occurrence
            // to give "ABC", and the prefix is added back as "MP-ABC". "-ABC" and "ABC" both end
            // up as "MP-ABC" too.
            string tr = tbPart1.Text;
            tr = tr.TrimStart().TrimEnd();
            // Only the length is logged, never the typed text.
            SimpleLogger.Add2LogDirectly("Entered serial length: " + tr.Length);
            if (tr.StartsWith("MP-"))
            {
                tr = tr.Replace("MP-", String.Empty);
            }
            if (tr.StartsWith("-"))
            {
                tr = tr.Remove(0, 1);
            }
            String serialnumbertocheck = "MP-" + tr;
            SimpleLogger.Add2LogDirectly("Serial length after clean up: " + serialnumbertocheck.Length);

            TextUIValidator tv = new TextUIValidator();
            // The "MP-" prefix guarantees at least three characters, so Substring is safe. Empty
            // input yields "MP-", whose last character is "-".
            String sertypeend = serialnumbertocheck.Substring(serialnumbertocheck.Length - 1, 1);
            if (n == 1)
            {
                // A null value matches neither "A" nor "C", so mode 1 always reaches the n == 1
                // block in the final else.
                sertypeend = null;
            }
            if (sertypeend == "A")
            {
                // The result is discarded here; flow continues to the same "A" check after the
                // if/else chain.
                if (tv.checktextcodewithres(serialnumbertocheck, "A") == "ok")
                {
                    //nothing
                }
            }
            else
            if (sertypeend == "C")
            {
                if (tv.checktextcodewithres(serialnumbertocheck, "C") == "ok")
                {
                    // The nested dialog runs in mode 1 and returns its normalized key through
                    // serialtext.
                    EnterSerial en = new EnterSerial(1);
                    bool? result = en.ShowDialog();

                    if (en.serialok == true)
                    {
                        serialtext = Conversions.basicconverttoenc(en.serialtext);

                        // The nested dialog's plain key becomes the shared value that the About
                        // window later displays.
                        MessageForSerialBox = en.serialtext;

                        // The folder path is concatenated directly with the file name, so it is
                        // expected to end with a separator.
                        String fullpath8888 = Settings.GetAllUsersBridatiaWebAppFolder() + "bought";

                        string appFolder = Settings.GetAllUsersBridatiaWebAppFolder();
                        if (!Directory.Exists(appFolder))
                        {
                            SimpleLogger.Add2LogDirectly("Creating directory for bridatia app public folder: " + appFolder);
                            Directory.CreateDirectory(appFolder);
                        }

                        // Copying and writing the config happen only when the folder is empty, so
                        // existing files are never overwritten by later registrations.
                        if (!FileManager.DoesDirectoryContainFiles(appFolder))
                        {
                            SimpleLogger.Add2LogDirectly("Copying all files from bridatia web app folder to bridatia pro web app folder.");

                            string sourcePath = Settings.GetBaseMampPath() + @"bin\bridatia" + "\\";
                            FileManager.CopyAllFilesFromSourceToDestination(sourcePath, appFolder);

                            // The configuration is written after the copy, using the text and path
                            // ConfManager gives for Constants.APP_MAMP.
                            string configTextForApp = ConfManager.GetConfigurationTextForApp(Constants.APP_MAMP);
                            string pathToSave = ConfManager.GetConfSavePathForApp(Constants.APP_MAMP);
                            FileManager.SaveTextToFile(pathToSave, configTextForApp);

                            SimpleLogger.Add2LogDirectly("Finished copying bridatia web app folder.");
                        }

                        // A failed marker write shows an error, but registration still continues
                        // to the success message and sets serialok.
                        if (!FileManager.SaveTextToFile(fullpath8888, "1"))
                        {
                            SimpleLogger.Add2LogDirectly("Error in creating bought file in bridatia web app folder.");
                            MessageBox.Show(Properties.Resources.BRIDATIA_FileSaveError,
                        Properties.Resources.BRIDATIA_FileSaveCaption,
                                MessageBoxButton.OK, MessageBoxImage.Error);
                        }

                        // The comparison result is unused; the call only waits until the user
                        // dismisses the box.
                        if (MessageBox.Show(Properties.Resources.BRIDATIA_Registration_Successful,
                        Properties.Resources.BRIDATIA_Registration_Successful_Caption,
                        MessageBoxButton.OK, MessageBoxImage.Information) == System.Windows.MessageBoxResult.OK)
                        {

                        }
                        serialok = true;
                        this.Close();
                        // Returning here stops flow from reaching the second "A" validation below.
                        return;
                    }
                        
                }
            }
            else
            {
                // Every mode 1 outcome sets serialok, closes the window and returns, so the caller
                // always gets a decision.
                if (n == 1)
                {
                    // The two codes are tried in order, and the first "ok" result wins.
                    if (tv.checktextcodewithres(serialnumbertocheck, "PQWERTYNA") == "ok")
                    {
                        serialok = true;
                        serialtext = serialnumbertocheck;
                        this.Close();
                        return;
                    }
                    else
                    if (tv.checktextcodewithres(serialnumbertocheck, "AVBSNNHA") == "ok")
                    {
                        serialok = true;
                        serialtext = serialnumbertocheck;
                        this.Close();
                        return;
                    }
                    else
                    {
                        serialok = false;
                        serialtext = null;
                        this.Close();
                        return;
                    }
                }
            }

            // Reached in the main mode when the key ends in "A" or in something other than "A" or
            // "C", or when a "C" key's check or its nested dialog did not succeed. A validator
            // exception counts as invalid.
            bool aresulttest = false;
            try
            {
                aresulttest = tv.checktextcodewithres(serialnumbertocheck, "A") == "ok";
            }
            catch (Exception ex)
            {
                log.Add2Log(SERIOUSNESS.E, "Serial number is not valid.");
                log.Add2Log(SERIOUSNESS.E, FileManager.GetAllMessagesFromExceptionAndInnerException(ex));
            }

            if (aresulttest)
            {

                // Same registration steps as the nested-key path, but here the dialog's own
                // normalized key is used.
                serialtext = Conversions.basicconverttoenc(serialnumbertocheck);

                MessageForSerialBox = serialnumbertocheck;

                String fullpath8888 = Settings.GetAllUsersBridatiaWebAppFolder() + "bought";

                string appFolder = Settings.GetAllUsersBridatiaWebAppFolder();
                if (!Directory.Exists(appFolder))
                {
                    SimpleLogger.Add2LogDirectly("Creating directory for bridatia app public folder: " + appFolder);
                    Directory.CreateDirectory(appFolder);
                }

                if (!FileManager.DoesDirectoryContainFiles(appFolder))
                {
                    SimpleLogger.Add2LogDirectly("Copying all files from bridatia web app folder to bridatia pro web app folder.");

                    string sourcePath = Settings.GetBaseMampPath() + @"bin\bridatia" + "\\";
                    FileManager.CopyAllFilesFromSourceToDestination(sourcePath, appFolder);

                    string configTextForApp = ConfManager.GetConfigurationTextForApp(Constants.APP_MAMP);
                    string pathToSave = ConfManager.GetConfSavePathForApp(Constants.APP_MAMP);
                    FileManager.SaveTextToFile(pathToSave, configTextForApp);

                    SimpleLogger.Add2LogDirectly("Finished copying bridatia web app folder.");
                }

                // As above, a marker write failure is reported but does not stop registration.
                if (!FileManager.SaveTextToFile(fullpath8888, "1"))
                {
                    SimpleLogger.Add2LogDirectly("Error in creating bought file in bridatia web app folder.");
                    MessageBox.Show(Properties.Resources.BRIDATIA_FileSaveError,
                        Properties.Resources.BRIDATIA_FileSaveCaption,
                        MessageBoxButton.OK, MessageBoxImage.Error);
                }

                if (MessageBox.Show(Properties.Resources.BRIDATIA_Registration_Successful,
                Properties.Resources.BRIDATIA_Registration_Successful_Caption,
                MessageBoxButton.OK, MessageBoxImage.Information) == System.Windows.MessageBoxResult.OK)
                {

                }
                serialok = true;
                this.Close();
            }
            else
            {
                // The window stays open after this warning, so the user can correct the key and
                // press OK again.
                MessageBox.Show(Properties.Resources.EnterSerial_notvalid, Properties.Resources.EnterSerial_notvalidcaption,
                            MessageBoxButton.OK, MessageBoxImage.Warning);
                serialok = false;
            }

        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Sets both flags before closing so that the caller reads a cancelled, unsuccessful
            // result.
            PressedCancel = true;
            serialok = false;
            this.Close();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Closing is never cancelled here; the base handler alone decides.
            base.OnClosing(e);
        }
    }
}
