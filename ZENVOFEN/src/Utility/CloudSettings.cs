/*
 * Keeps cloud access values in static properties shared across the whole process; Reset sets
 * AccessToken and Uid to null, while targetFolder keeps whatever value it was last given.
 */
using System;

using Dropbox.Api.Files;
using Infrastructure;
using Logger;
using Logger.Factory;
using MahApps.Metro.Controls;
using MAMPCore;
using Microsoft.Win32;
using Newtonsoft.Json;
using MAMPCore.Utility;
using Prism.Events;
using Infrastructure.Aggregators;
using Infrastructure.Services;

namespace ZENVOFEN.Utility
{
    public class CloudSettings
    {

        public static void Reset() {
            AccessToken = null;
            Uid = null;
        }

        public static void Save() {
          
        }

        public static String AccessToken { get; set; }
        public static String Uid { get; set; }
        public static String targetFolder { get; set; }
    }


}
