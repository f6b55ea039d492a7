using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Logger;
using MAMPCore.Settings;

namespace MAMP.Tests.TrayDriver
{
    /// <summary>
    /// Runs the tray's icon as the tray's Program.Main does (DataDirectory, MAMPSysTrayIcon,
    /// Display, the message loop on the same thread) in a process of its own, so that HOME, the
    /// registry and the display are the test's, and answers on stdin, one line each:
    /// "menu" prints the top-level items as "text|enabled|light" (light: green, gray or -, read
    /// from the item's image), "click TEXT" clicks the item with that text on the UI thread, and
    /// "exit" ends the loop. The icon's menu is read from its NotifyIcon (a private field: the
    /// tray has no other way to reach it).
    /// </summary>
    static class Program
    {
        [STAThread]
        static int Main()
        {
            AppDomain.CurrentDomain.SetData("DataDirectory", Settings.GetCurrentUserMAMPFolder());
            Type iconType = Assembly.Load("MAMPROSysTray").GetType("MAMPROSysTray.MAMPSysTrayIcon");
            var icon = (IDisposable)Activator.CreateInstance(iconType, new LoggerToFile());
            iconType.GetMethod("Display").Invoke(icon, null);
            var ni = (NotifyIcon)iconType.GetField("ni", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(icon);
            ContextMenuStrip menu = ni.ContextMenuStrip;

            var commands = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    string answer = "ok";
                    menu.Invoke((Action)(() =>
                    {
                        try
                        {
                            if (line == "menu")
                            {
                                answer = string.Join("\n", menu.Items.OfType<ToolStripMenuItem>()
                                    .Select(i => i.Text + "|" + i.Enabled + "|" + Light(i.Image))) + "\n.";
                            }
                            else if (line.StartsWith("click "))
                            {
                                menu.Items.OfType<ToolStripMenuItem>().First(i => i.Text == line.Substring(6)).PerformClick();
                            }
                            else if (line == "exit")
                            {
                                Application.Exit();
                            }
                        }
                        catch (Exception e)
                        {
                            answer = "error: " + e.Message;
                        }
                    }));
                    Console.WriteLine(answer);
                    Console.Out.Flush();
                    if (line == "exit")
                        break;
                }
            });
            commands.IsBackground = true;
            commands.Start();

            Console.WriteLine("ready");
            Console.Out.Flush();
            Application.Run();
            icon.Dispose();
            return 0;
        }

        /// <summary>The colour of a status light: its centre pixel, green or gray.</summary>
        static string Light(Image image)
        {
            var bitmap = image as Bitmap;
            if (bitmap == null)
                return "-";
            Color c = bitmap.GetPixel(bitmap.Width / 2, bitmap.Height / 2);
            if (c.A == 0)
                return "-";
            if (c.G > c.R + 60 && c.G > c.B + 60)
                return "green";
            if (c.R == c.G && c.G == c.B && c.R > 100 && c.R < 200)
                return "gray";
            return "-";
        }
    }
}
