using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MAMPCore.Utility;

namespace MAMPCore.Model
{
    /// <summary>
    /// Reads the licence state from the stored licence row (phpcachesdatael, id 1).
    /// </summary>
    public class xdebugCacheModel
    {
        /// <summary>
        /// Days the trial runs from the start date that the app stores: the app stores the start
        /// as three days before the first launch and shows that start plus 18 days as the end.
        /// </summary>
        public const int TrialDays = 18;

        /// <summary>
        /// The status text for a running trial, in its stored form (Conversions.basicconverttoenc
        /// of the trial's end in en-US); the app decodes it into the text the About window shows.
        /// </summary>
        public string compressdata { get; set; }

        /// <summary>
        /// The licence state of the rows as the app reads them. Row 1 holds nothing on a new
        /// database (Demo: the app starts the trial and stores its start date), the stored trial
        /// start (Activated while the trial runs, with the end in compressdata;
        /// InvalidSerialWasEntered once it has run out), or a stored serial, which is never
        /// accepted (InvalidSerialFromProviders). A missing row, text that is no stored form, or
        /// a start later than now is InvalidData.
        /// </summary>
        public xdebugCacheModelTypes InitDataCache(List<phpcachesdatael> cacheData)
        {
            compressdata = null;

            phpcachesdatael row = cacheData == null ? null : cacheData.SingleOrDefault(c => c.id == 1);
            if (row == null)
            {
                return xdebugCacheModelTypes.InvalidData;
            }

            if (string.IsNullOrEmpty(row.text))
            {
                return xdebugCacheModelTypes.Demo;
            }

            string text = Conversions.basicconverttodec(row.text);
            if (string.IsNullOrEmpty(text))
            {
                return xdebugCacheModelTypes.InvalidData;
            }

            // EnterSerial stores every serial as "MP-" and the rest; there is no key to check one
            // with, so TextUIValidator refuses them all.
            if (text.StartsWith("MP-"))
            {
                return xdebugCacheModelTypes.InvalidSerialFromProviders;
            }

            CultureInfo american = new CultureInfo("en-US");
            DateTime trialStart;
            if (!DateTime.TryParse(text, american, DateTimeStyles.None, out trialStart))
            {
                return xdebugCacheModelTypes.InvalidData;
            }

            DateTime now = DateTime.Now;
            if (trialStart > now)
            {
                return xdebugCacheModelTypes.InvalidData;
            }

            DateTime trialEnd = trialStart.AddDays(TrialDays);
            if (now > trialEnd)
            {
                return xdebugCacheModelTypes.InvalidSerialWasEntered;
            }

            compressdata = Conversions.basicconverttoenc(trialEnd.ToString(american));
            return xdebugCacheModelTypes.Activated;
        }
    }
}
