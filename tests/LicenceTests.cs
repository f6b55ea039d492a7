using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using MAMPCore.Model;
using MAMPCore.Utility;
using Xunit;

namespace MAMP.Tests
{
    /// <summary>
    /// The main app's licence check (App.CheckDataForStartup): xdebugCacheModel.InitDataCache over
    /// the phpDataCaches rows of the user's settings database, read as App reads them, with row 1
    /// written as App writes it; and the serial check of EnterSerial (TextUIValidator).
    /// </summary>
    [Collection("settings database")]
    public sealed class LicenceTests : IDisposable
    {
        readonly string root = Path.Combine(Path.GetTempPath(), "mamplic-" + Guid.NewGuid().ToString("N"));
        readonly string oldConfigHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        readonly CultureInfo american = new CultureInfo("en-US");

        public LicenceTests()
        {
            Directory.CreateDirectory(root);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", root);
            AppDomain.CurrentDomain.SetData("DataDirectory", MAMPCore.Settings.Settings.GetCurrentUserMAMPFolder());
            MAMPCore.Settings.Settings.CurrentUserSqlLiteSettingsDBCheckAndCreate();
        }

        static void StoreLicenceText(string text)
        {
            using (var model = new Model())
            {
                model.phpDataCaches.Single(c => c.id == 1).text = text;
                model.SaveChanges();
            }
        }

        // The trial's start as App stores it when the trial goes on: the date in en-US, encoded.
        void StoreTrialStart(DateTime start)
        {
            StoreLicenceText(Conversions.basicconverttoenc(start.ToString(american)));
        }

        static List<phpcachesdatael> ReadRows()
        {
            using (var model = new Model())
            {
                return model.phpDataCaches.ToList();
            }
        }

        [Fact]
        public void ANewDatabaseStartsTheTrialAndTheStoredStartRunsIt()
        {
            var cache = new xdebugCacheModel();
            Assert.Equal(xdebugCacheModelTypes.Demo, cache.InitDataCache(ReadRows()));

            DateTime start = DateTime.Now.AddDays(-3);
            StoreTrialStart(start);
            Assert.Equal(xdebugCacheModelTypes.Activated, cache.InitDataCache(ReadRows()));
            // App shows the decoded text; About reads it as the trial's end date.
            DateTime end = DateTime.Parse(Conversions.basicconverttodec(cache.compressdata), american);
            Assert.Equal(start.AddDays(18).Date, end.Date);
        }

        [Fact]
        public void TheTrialRunsOutEighteenDaysAfterItsStart()
        {
            StoreTrialStart(DateTime.Now.AddDays(-17));
            Assert.Equal(xdebugCacheModelTypes.Activated, new xdebugCacheModel().InitDataCache(ReadRows()));

            StoreTrialStart(DateTime.Now.AddDays(-18).AddMinutes(-1));
            var cache = new xdebugCacheModel();
            Assert.Equal(xdebugCacheModelTypes.InvalidSerialWasEntered, cache.InitDataCache(ReadRows()));
            Assert.Null(cache.compressdata);
        }

        [Fact]
        public void DataThatIsNoStoredTrialStopsTheApp()
        {
            StoreLicenceText("not encoded %%");
            Assert.Equal(xdebugCacheModelTypes.InvalidData, new xdebugCacheModel().InitDataCache(ReadRows()));

            StoreLicenceText(Conversions.basicconverttoenc("no date"));
            Assert.Equal(xdebugCacheModelTypes.InvalidData, new xdebugCacheModel().InitDataCache(ReadRows()));

            // A start later than now is none that App wrote (App stores three days before now).
            StoreTrialStart(DateTime.Now.AddDays(30));
            Assert.Equal(xdebugCacheModelTypes.InvalidData, new xdebugCacheModel().InitDataCache(ReadRows()));

            Assert.Equal(xdebugCacheModelTypes.InvalidData, new xdebugCacheModel().InitDataCache(new List<phpcachesdatael>()));
        }

        [Fact]
        public void NoSerialPasses()
        {
            var validator = new TextUIValidator();
            foreach (string type in new[] { "A", "C", "PQWERTYNA", "AVBSNNHA" })
            {
                Assert.NotEqual("ok", validator.checktextcodewithres("MP-0000-0000-0000-" + type, type));
                Assert.NotEqual("ok", validator.checktextcodewithres("MP-", type));
            }

            // A serial in the licence row (EnterSerial's stored form) starts nothing.
            StoreLicenceText(Conversions.basicconverttoenc("MP-1234-5678-A"));
            Assert.Equal(xdebugCacheModelTypes.InvalidSerialFromProviders, new xdebugCacheModel().InitDataCache(ReadRows()));
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldConfigHome);
            try { Directory.Delete(root, true); } catch (Exception) { }
        }
    }
}
