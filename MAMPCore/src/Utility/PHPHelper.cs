/*
 * Finds which cache extensions a PHP version ships by checking for their DLLs in that version's
 * ext folder. GetCachesAvailableForPHPVersion holds the file checks, and both list methods only
 * reshape its flags. The order is always apc, apcu, eAccelerator, xCache, OPcache.
 */
using MAMPCore.Model;
using System.Collections.Generic;

namespace MAMPCore.Utility
{
    public class PHPHelper
    {
        public PHPHelper() { }

        /// <summary>
        /// Lists only the caches that are present. For example, an ext folder holding php_apcu.dll
        /// and php_opcache.dll gives apcu and OPcache.
        /// </summary>
        public List<string> GetCacheNamesForPHPVersion(string phpver)
        {
            List<string> result = new List<string>();
            AvailableCacheTypes availableCaches = GetCachesAvailableForPHPVersion(phpver);
            if (availableCaches.apc)
            {
                result.Add("apc");
            }
            if (availableCaches.apcu)
            {
                result.Add("apcu");
            }
            if (availableCaches.eAccelerator)
            {
                result.Add("eAccelerator");
            }
            if (availableCaches.xCache)
            {
                result.Add("xCache");
            }
            if (availableCaches.OPcache)
            {
                result.Add("OPcache");
            }
            return result;
        }

        //add items are false usually so the options are left to false for enabled.
        public List<PHPCaches> GetCacheNamesForPHPVersionEx(string phpver)
        {
            // Always returns all five entries in the fixed order, with IsEnabled set from whether
            // the DLL is present, so callers can bind every option and show absent caches as off.
            List<PHPCaches> result = new List<PHPCaches>();
            AvailableCacheTypes availableCaches = GetCachesAvailableForPHPVersion(phpver);
            if (availableCaches.apc)
            {
                result.Add(new PHPCaches { name = "apc", IsEnabled = true });
            }
            else
            {
                result.Add(new PHPCaches { name = "apc", IsEnabled = false });
            }
            if (availableCaches.apcu)
            {
                result.Add(new PHPCaches { name = "apcu", IsEnabled = true });
            }
            else
            {
                result.Add(new PHPCaches { name = "apcu", IsEnabled = false });
            }
            if (availableCaches.eAccelerator)
            {
                result.Add(new PHPCaches { name = "eAccelerator", IsEnabled = true });
            }
            else
            {
                result.Add(new PHPCaches { name = "eAccelerator", IsEnabled = false });
            }
            if (availableCaches.xCache)
            {
                result.Add(new PHPCaches { name = "xCache", IsEnabled = true });
            }
            else
            {
                result.Add(new PHPCaches { name = "xCache", IsEnabled = false });
            }
            if (availableCaches.OPcache)
            {
                result.Add(new PHPCaches { name = "OPcache", IsEnabled = true });
            }
            else
            {
                result.Add(new PHPCaches { name = "OPcache", IsEnabled = false });
            }
            return result;
        }

        /// <summary>
        /// Each flag starts false and is set on its own when the matching DLL file exists in
        /// bin\php\&lt;phpver&gt;\ext, so an unknown version or a missing folder yields all false.
        /// </summary>
        public AvailableCacheTypes GetCachesAvailableForPHPVersion(string phpver)
        {
            AvailableCacheTypes result = new AvailableCacheTypes();
            // The path ends in a backslash so the DLL names can be appended directly.
            string phppath = FileManager.ClearExcessBackSlashes(Settings.GetBaseMampPath() + "bin\\php\\" + phpver + "\\ext\\");
            result.apc = false;
            result.apcu = false;
            result.eAccelerator = false;
            result.xCache = false;
            result.OPcache = false;

            SimpleLogger.Add2LogDirectly("Checking available caches for phpversion: " + phpver);

            if (FileManager.FileExists(phppath + "php_apc.dll"))
            {
                SimpleLogger.Add2LogDirectly("php_apc.dll is present.");
                result.apc = true;
            }
                
            if (FileManager.FileExists(phppath + "php_apcu.dll"))
            {
                SimpleLogger.Add2LogDirectly("php_apcu.dll is present.");
                result.apcu = true;
            }
                
            if (FileManager.FileExists(phppath + "php_eaccelerator.dll"))
            {
                SimpleLogger.Add2LogDirectly("php_eaccelerator.dll is present.");
                result.eAccelerator = true;
            }
                
            if (FileManager.FileExists(phppath + "php_xcache.dll"))
            {
                SimpleLogger.Add2LogDirectly("php_xcache.dll is present.");
                result.xCache = true;
            }
                
            if (FileManager.FileExists(phppath + "php_opcache.dll"))
            {
                SimpleLogger.Add2LogDirectly("php_opcache.dll is present.");
                result.OPcache = true;
            }

            SimpleLogger.Add2LogDirectly("Finished Checking available caches.");

            return result;
        }        
    }
}
