/*
 * Sets the application domain's DataDirectory value to the current user's MAMP folder as soon as
 * the application object is constructed.
 */
using System;
using System.Windows;
using MAMPCore.Settings;

namespace servprocManagment
{
    /// <summary>
    /// Interaktionslogik für "App.xaml"
    /// </summary>
    public partial class App : Application
    {
        public App()
            : base()
        {
            AppDomain.CurrentDomain.SetData("DataDirectory", MAMPCore.Settings.Settings.GetCurrentUserMAMPFolder());
        }
    }
}
