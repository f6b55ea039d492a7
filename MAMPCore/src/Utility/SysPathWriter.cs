using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace MAMPCore.Utility
{
	using Settings = MAMPCore.Settings.Settings;

	public class SysPathWriter
	{
		public SysPathWriter ()
		{
		}
		public void ClearAllPaths()
		{	
            // This list stays empty, so no entries are appended and the PATH is only trimmed.
            ICollection<string> pathsTo = new List<string>();
			string basepath = Settings.GetBaseMampPath ();

			var phpversions = PHPSettings.InitPhpSettings ();
			SimpleLogger.Add2LogDirectly ("Clearing PHP ini files.");
			foreach (var phpversion in phpversions)
			{
				string phpcli = FileManager.ClearExcessBackSlashes (Settings.GetBaseMampPath () + Constants.phpoptionalfolder + "php" + phpversion + "\\");
				FileManager.DeleteFile (phpcli + "php.ini");
				SimpleLogger.Add2LogDirectly (phpcli + "php.ini");
			}
			
			SimpleLogger.Add2LogDirectly("MAMP path for Sys Environment Path clear is :"+basepath);
        
			CreateSystemPathVariable(basepath, pathsTo);
			SimpleLogger.Add2LogDirectly("After clearing sys path.");

		}
		/// <summary>
		/// Creates the system path variable.
		/// </summary>
		/// <param name="basepath">Basepath.</param>
		/// <param name="paths">Paths.</param>
		public void CreateSystemPathVariable(string basepath, ICollection<string> paths)
		{
			bool startSearch = false;
			bool lastCharSemi = false;

			const string pathRegistry = @"SYSTEM\CurrentControlSet\Control\Session Manager\Environment";

			RegistryKey localmachine = Registry.LocalMachine;
            // Opening for write under LocalMachine needs administrator rights.
            RegistryKey environmentKey = localmachine.CreateSubKey(pathRegistry);
			   
            // Entries like %VAR% stay unexpanded here, so writing back as ExpandString keeps them
            // intact.
            string storedValue = (string)environmentKey.GetValue("Path", "", RegistryValueOptions.DoNotExpandEnvironmentNames);

			string[] separatedPath = Regex.Split(storedValue, ";");
			IEnumerable<string> firstQuery =
				from current in separatedPath
				where current.Contains(basepath)
				select current;

			// Matching is a case-sensitive substring test, so any entry that contains basepath
			// anywhere is removed.
			var newpath =firstQuery.ToList ();

			foreach (var mampPath in newpath)
			{
				lastCharSemi = false;
				bool firstCharSemi = false;
				if (storedValue.Contains(mampPath + ";"))
				{
					firstCharSemi = true;
				}
				if (storedValue.Contains(";" + mampPath))
				{
					lastCharSemi = true;
				}
				string tmpReplacement = mampPath;
				// With "A;M;B", ";M;" becomes ";" and gives "A;B". With "M;B", "M;" is dropped.
				// Replace removes every occurrence, not just the first.
				if (lastCharSemi & firstCharSemi)
				{
					tmpReplacement = ";" + mampPath + ";";
				}
				else if (lastCharSemi)
				{
					tmpReplacement = ";" + mampPath;
				}
				else if (firstCharSemi)
				{
					tmpReplacement = mampPath + ";";
				}
				
				// An entry that is the whole PATH has no semicolon on either side and is left in
				// place.
				if (lastCharSemi || firstCharSemi)
				{
					startSearch = true;	
					storedValue = storedValue.Replace (tmpReplacement, (lastCharSemi & firstCharSemi) ? ";" : string.Empty);
				}
			}
		
			foreach (string item in paths)
			{
				  
				if (storedValue.EndsWith (";"))
				{
					storedValue = storedValue + item + ";";
				}
				else
				{
					storedValue = storedValue + ";" + item + ";";
				}
			}
			
			// The registry is written only when something was removed or added.
			if (paths.Count > 0 || startSearch)
			{
				environmentKey.SetValue("Path", storedValue, RegistryValueKind.ExpandString);
			}
		}
    
	}
}
