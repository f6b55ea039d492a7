/*
 * Hosts a CefSharp browser whose DataContext is a BrowserControl carrying the start URL. It drives
 * page navigation through script functions on the loaded page. After each frame load it queries
 * canGoNext and then canGoPrevious. The back and forward buttons call goPrevious and goNext.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CefSharp.Wpf;
using ZENVOFEN.Model;
using System.Threading.Tasks;
using CefSharp;

namespace ZENVOFEN.Windows
{
    /// <summary>
    /// Interaction logic for ChromiumBrowserWindow.xaml
    /// </summary>
    public partial class ChromiumBrowserWindow : WindowBase
    {
        public ChromiumBrowserWindow(String url)
        {
            this.InitializeComponent();
            this.browser.FrameLoadEnd += this.browser_FrameLoadEnd;
            BrowserControl control = new BrowserControl();
            control.Url = url;
            this.DataContext = control;
        }
        /// <summary>
        /// Runs for every frame that finishes loading, on a CefSharp thread rather than the WPF UI
        /// thread. The canGoPrevious call starts only after the canGoNext task completes, but
        /// previousTask finishes without waiting for that second evaluation.
        /// </summary>
        void browser_FrameLoadEnd(object sender, FrameLoadEndEventArgs e)
        {
            Task nextTask = this.browser.EvaluateScriptAsync("canGoNext()").ContinueWith(x =>
            {
                CefSharp.JavascriptResponse response = x.Result;

                // A result is used only when the script ran successfully and returned a value; a
                // page lacking the function yields Success false.
                if (response.Success && response.Result != null)
                {
                    object responseValue = response.Result;
                }
            });

            Task previousTask = nextTask.ContinueWith(contn =>
            {
                this.browser.EvaluateScriptAsync("canGoPrevious()").ContinueWith(x =>
                {
                    CefSharp.JavascriptResponse response = x.Result;

                    if (response.Success && response.Result != null)
                    {
                        object responseValue = response.Result;
                    }
                });
            });
        }
        /// <summary>
        /// The page's goPrevious result is cast to int, so it must return a number that CefSharp
        /// delivers as an int.
        /// </summary>
        private void GoBack_Click(object sender, RoutedEventArgs e)
        {
            this.browser.EvaluateScriptAsync("goPrevious()").ContinueWith(x =>
            {
                CefSharp.JavascriptResponse response = x.Result;

                if (response.Success && response.Result != null)
                {
                    int responseValue = (int)response.Result;
                }
            });
        }
        private void GoForward_Click(object sender, RoutedEventArgs e)
        {
            this.browser.EvaluateScriptAsync("goNext()").ContinueWith(x =>
            {
                CefSharp.JavascriptResponse response = x.Result;

                if (response.Success && response.Result != null)
                {
                    int responseValue = (int)response.Result;
                }
            });
        }
        /// <summary>
        /// Passes a fixed address to OpenDocumentOnSystem.
        /// </summary>
        private void MampInfo_Click(object sender, RoutedEventArgs e)
        {
            OpenDocumentOnSystem("www.vendor-info.example");
        }
    }
}
