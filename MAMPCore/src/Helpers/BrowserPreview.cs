using System.Collections.Generic;
using MAMPCore.Model;
using Microsoft.Win32;

namespace MAMPCore.Helpers
{
    /// <summary>
    /// The web browsers found on the system, offered for opening a host.
    /// </summary>
    public class BrowserPreview
    {
        /// <summary>
        /// The browsers registered with Windows (HKEY_LOCAL_MACHINE\SOFTWARE\Clients\StartMenuInternet,
        /// also the 32-bit view's), each once, with the program of its open command; read once when
        /// the preview is made.
        /// </summary>
        public IEnumerable<Browser> browsers { get; private set; }

        public BrowserPreview()
        {
            var found = new List<Browser>();
            foreach (string path in new[] { @"SOFTWARE\Clients\StartMenuInternet", @"SOFTWARE\WOW6432Node\Clients\StartMenuInternet" })
            {
                using (RegistryKey clients = Registry.LocalMachine.OpenSubKey(path))
                {
                    if (clients == null)
                    {
                        continue;
                    }
                    foreach (string keyName in clients.GetSubKeyNames())
                    {
                        using (RegistryKey browserKey = clients.OpenSubKey(keyName))
                        using (RegistryKey command = clients.OpenSubKey(keyName + @"\shell\open\command"))
                        {
                            string name = browserKey == null ? null : browserKey.GetValue(null) as string;
                            string program = command == null ? null : command.GetValue(null) as string;
                            if (string.IsNullOrEmpty(program))
                            {
                                continue;
                            }
                            // "C:\...\browser.exe" and its arguments: the program is the quoted part.
                            if (program.StartsWith("\"") && program.IndexOf('"', 1) > 0)
                            {
                                program = program.Substring(1, program.IndexOf('"', 1) - 1);
                            }
                            if (found.Exists(b => b.Path == program))
                            {
                                continue;
                            }
                            found.Add(new Browser { Name = string.IsNullOrEmpty(name) ? keyName : name, Path = program });
                        }
                    }
                }
            }
            browsers = found;
        }
    }
}
