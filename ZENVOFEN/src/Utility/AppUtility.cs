/*
 * Reports whether a list of cache entries counts as bought: a new xdebugCacheModel's InitDataCache
 * classifies the list, and only the BOUGHT type yields true.
 */
using System.Collections.Generic;
using MAMPCore.Model;
using System.Windows;
using System.Windows.Controls;

namespace ZENVOFEN.Utility
{
    public class AppUtility
    {
        public static bool IsBought(List<phpcachesdatael> datalist)
        {
            xdebugCacheModel model = new xdebugCacheModel();
            xdebugCacheModelTypes istype = model.InitDataCache(datalist);

            if(istype == xdebugCacheModelTypes.BOUGHT)
            {
               return true;
            }

            return false;
        }
    }
}
