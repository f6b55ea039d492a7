/*
 * Shows a CefSharp WPF browser whose DataContext is a BrowserControl model that holds the start
 * URL. After each frame load it asks the page's JavaScript for canGoNext() and then
 * canGoPrevious(). The back and forward buttons call goPrevious() and goNext(). Every script call
 * is asynchronous, and its response is read in a ContinueWith continuation.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Timers;

namespace MAMPCore.Windows
{
    using Model;
    using Utility;
    using CefSharp.Wpf;
    using CefSharp;
    using Microsoft.Win32;

    public partial class ChromiumBrowserWindow : WindowBase
    {
        public ChromiumBrowserWindow(MAMPSettings data, String url)
        {
            InitializeComponent();
            // FrameLoadEnd is raised once per frame, so a page with iframes runs both checks once
            // for each frame.
            browser.FrameLoadEnd += browser_FrameLoadEnd;
            var modelContext = new BrowserControl();
            modelContext.Url = url;
            DataContext = modelContext;

        }

        private void browser_FrameLoadEnd(object sender, FrameLoadEndEventArgs e)
        {
            var task1 = browser.EvaluateScriptAsync("canGoNext()").ContinueWith(x =>
            {
                // Reading Result rethrows as an AggregateException if the evaluation task faulted.
                var response = x.Result;
                if (response.Success && response.Result != null)
                {
                    var result = response.Result;
                }
            });

            // This is chained on task1, so canGoPrevious() is only sent after the response to
            // canGoNext() has been handled.
            var task2 = task1.ContinueWith(contn =>
            {
                browser.EvaluateScriptAsync("canGoPrevious()").ContinueWith(x =>
                {
                    var response = x.Result;
                    if (response.Success && response.Result != null)
                    {
                        var result = response.Result;
                    }
                });
            });
        }

        private void GoBack_Click(object sender, RoutedEventArgs e)
        {
            var task2 = browser.EvaluateScriptAsync("goPrevious()").ContinueWith(x =>
            {
                var response = x.Result;
                if (response.Success && response.Result != null)
                {
                    // The unboxing cast succeeds only when the script's value comes back as an
                    // Int32; any other type throws inside this continuation.
                    var result = (int)response.Result;
                }
            });

        }

        private void GoForward_Click(object sender, RoutedEventArgs e)
        {
            var task2 = browser.EvaluateScriptAsync("goNext()").ContinueWith(x =>
            {
                var response = x.Result;
                if (response.Success && response.Result != null)
                {
                    var result = (int)response.Result;
                }
            });
        }
    }
}
