/*
 * Compares two configuration models setting by setting and keeps validation errors for data
 * binding. CheckDuplicateVirtualHosts scans HostsCollection for repeated host entries.
 * Equals(object) narrows its argument to IModel and passes it to the typed Equals, which is one
 * long conjunction over the settings. GetErrors, HasErrors, SetErrors and ClearErrors share the
 * errors map, and SetErrors and ClearErrors raise ErrorsChanged after each change. SetErrorObject
 * and ClearErrorsObject keep a separate errorObjects map and copy its size into NotifyErrors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Conventions;
using System.Linq;
using MAMPCore.Helpers;
using MAMPCore.Model;

namespace Infrastructure.Services
{
    public partial class Model : DbContext, INotifyPropertyChanged, IDataErrorInfo, IEquatable<IModel>, IModel, INotifyDataErrorInfo
    {
        /// <summary>
        /// Signature for a parameterless callback that produces a string.
        /// </summary>
        public delegate string UIDelegateText();

        /// <summary>
        /// Finds host entries that occur more than once and returns their server names, one name
        /// per repeated group however many copies the group holds.
        /// </summary>
        public ICollection<string> CheckDuplicateVirtualHosts()
        {
            var groups = (from i in HostsCollection
                          group i by new { i.servername, i.hostip, i.sslenabled } into g
                          where g.Count() > 1
                          select new { g.Key.servername, g.Key.hostip, count = g.Count() }).ToList();

            // An empty list means no duplicates were found, which includes the case of an empty
            // HostsCollection.
            ICollection<string> duplicates = new List<string>();

            foreach (var group in groups)
            {
                duplicates.Add(group.servername);
            }

            return duplicates;
        }


        /// <summary>
        /// Compare to another model.
        /// </summary>
        /// <param name="modeldata"></param>
        /// <returns></returns>
        public bool Equals(IModel modeldata)
        {

            // state is not checked here since we use the model for checking if we need too update underlaying services. State does that not count here

            if (apacheport == modeldata.apacheport &&
                mysqlport == modeldata.mysqlport && mysqlpassword == modeldata.mysqlpassword &&
                sslport == modeldata.sslport &&
                smtpRelayPort == modeldata.smtpRelayPort &&
                memcachePort == modeldata.memcachePort &&
                DocumentRoot == modeldata.DocumentRoot &&
                SystemStartApacheMySQL == modeldata.SystemStartApacheMySQL && StartWhenMAMPStart == modeldata.StartWhenMAMPStart && StopWhenMAMPStop == modeldata.StopWhenMAMPStop && OpenStartPageOnMAMPStart == modeldata.OpenStartPageOnMAMPStart && ClearLogsOnStartup == modeldata.ClearLogsOnStartup && TrayStartOnSystemStart == modeldata.TrayStartOnSystemStart &&
                logfilesdir == modeldata.logfilesdir && StartPageForMAMP == modeldata.StartPageForMAMP &&
                DynDNSUserName == modeldata.DynDNSUserName && DynDnsPassword == modeldata.DynDnsPassword && EasyDynDnsUsername == modeldata.EasyDynDnsUsername && EasyDynDnsPassword == modeldata.EasyDynDnsPassword && NoIpUsername == modeldata.NoIpUsername && NoIpPassword == modeldata.NoIpPassword && DnsOMaticUsername == modeldata.DnsOMaticUsername && DnsOMaticPassword == modeldata.DnsOMaticPassword &&
                servername == modeldata.servername && serveradmin == modeldata.serveradmin &&
                IsFCGIModeEnabled == modeldata.IsFCGIModeEnabled &&
                localmysqlonly == modeldata.localmysqlonly &&
                PhpCacheSelected == modeldata.PhpCacheSelected && PhpVersionSelected == modeldata.PhpVersionSelected && PhpErrorLog_startuperrors == modeldata.PhpErrorLog_startuperrors && PHPAllErrorsAndWarnings == modeldata.PHPAllErrorsAndWarnings && PHPDispalyErrors == modeldata.PHPDispalyErrors && PHPDispalyWarnings == modeldata.PHPDispalyWarnings && PHPDispalyNoticies == modeldata.PHPDispalyNoticies && PHPDispalyOther == modeldata.PHPDispalyOther && PHPEnterOther == modeldata.PHPEnterOther &&  PHPDisplayTo == modeldata.PHPDisplayTo && PHPLogTo == modeldata.PHPLogTo && logfilesPHP == modeldata.logfilesPHP &&
                mysqlerrorloglocation == modeldata.mysqlerrorloglocation &&
                dnsservicelogfile == modeldata.dnsservicelogfile &&
                DnsStartType == modeldata.DnsStartType && DnsUpdateInterval == modeldata.DnsUpdateInterval &&
                smtpdomain == modeldata.smtpdomain && smtpport == modeldata.smtpport && authenticationsmtp == modeldata.authenticationsmtp && usernamesmtp == modeldata.usernamesmtp && passwordsmtp == modeldata.passwordsmtp && sslsmtp == modeldata.sslsmtp && smtplogfile == modeldata.smtplogfile &&
                AskToUpdate == modeldata.AskToUpdate &&
                IsXDebugEnabled == modeldata.IsXDebugEnabled &&
                InvalidDocumentRoot == modeldata.InvalidDocumentRoot && InvalidIPAddress == modeldata.InvalidIPAddress && IgnoreMAMPServers == modeldata.IgnoreMAMPServers &&
                PhpVersionSelectedText == modeldata.PhpVersionSelectedText && PhpCacheSelectedText == modeldata.PhpCacheSelectedText && WarningTemplateEdit == modeldata.WarningTemplateEdit &&
                ServiceRunId == modeldata.ServiceRunId && IsSysPathEnabled == modeldata.IsSysPathEnabled && ServiceProcessType == modeldata.ServiceProcessType &&
                IsSMTPEnabled == modeldata.IsSMTPEnabled &&
                ActivateApache == modeldata.ActivateApache &&
                ActivateNginx == modeldata.ActivateNginx &&
                ActivateMySQL == modeldata.ActivateMySQL &&
                ActivateDynDNS == modeldata.ActivateDynDNS &&
                ActivateMemcached == modeldata.ActivateMemcached &&
                ActivateCloud == modeldata.ActivateCloud &&
                MySQLDBVersion == modeldata.MySQLDBVersion &&
                NginxPort == modeldata.NginxPort &&
                NginxSSLport == modeldata.NginxSSLport &&
                EditorSaveAuto == modeldata.EditorSaveAuto &&
                EditorShowInv == modeldata.EditorShowInv &&
                EditorLineNum == modeldata.EditorLineNum &&
                EditorMatchBrac == modeldata.EditorMatchBrac &&
                EditorCodeFold == modeldata.EditorCodeFold &&
                EditorPageGuide == modeldata.EditorPageGuide &&
                EditorPageGuideColumn == modeldata.EditorPageGuideColumn &&
                EditorTabWidth == modeldata.EditorTabWidth &&
                EditorIndentWidth == modeldata.EditorIndentWidth &&
                EditorIdentSpaces == modeldata.EditorIdentSpaces &&
                EditorTabStops == modeldata.EditorTabStops &&
                EditorIndentNewLinesSame == modeldata.EditorIndentNewLinesSame &&
                EditorWrapLine == modeldata.EditorWrapLine &&
                EditorHighlightCurrentLine == modeldata.EditorHighlightCurrentLine &&
                EditorEnableRectangularSelection == modeldata.EditorEnableRectangularSelection &&
                EditorEnableTextDragDrop == modeldata.EditorEnableTextDragDrop &&
                EditorOpenIndex == modeldata.EditorOpenIndex &&
                EditorOpenIndexFileNames == modeldata.EditorOpenIndexFileNames &&
                CreateIndexFileRoot == modeldata.CreateIndexFileRoot &&
                NginxLogFile == modeldata.NginxLogFile &&
                PythonPathEnabled == modeldata.PythonPathEnabled &&
                PerlPathEnabled == modeldata.PerlPathEnabled &&
                RubyPathEnabled == modeldata.RubyPathEnabled &&
                memcacheMemoryType == modeldata.memcacheMemoryType &&
                memcacheLogType == modeldata.memcacheLogType &&
                logmemcache == modeldata.logmemcache &&
                NginxRelayProxy == modeldata.NginxRelayProxy &&
                ImagickEnabled == modeldata.ImagickEnabled &&
                TidyEnabled == modeldata.TidyEnabled &&
                OAuthEnabled == modeldata.OAuthEnabled &&

                DefTextApp == modeldata.DefTextApp &&
                DefTextAppDerivedName == modeldata.DefTextAppDerivedName &&
                DefTextAppPath == modeldata.DefTextAppPath &&

                DefImageApp == modeldata.DefImageApp &&
                DefImageAppDerivedName == modeldata.DefImageAppDerivedName &&
                DefImageAppPath == modeldata.DefImageAppPath &&

                DefPDFApp == modeldata.DefPDFApp &&
                DefPDFAppDerivedName == modeldata.DefPDFAppDerivedName &&
                DefPDFAppPath == modeldata.DefPDFAppPath &&



                DefMovieApp == modeldata.DefMovieApp &&
                DefMovieAppDerivedName == modeldata.DefMovieAppDerivedName &&
                DefMovieAppPath == modeldata.DefMovieAppPath &&
                DefMovieAppPath == modeldata.DefMovieAppPath &&
                DefMovieAppPath == modeldata.DefMovieAppPath &&
                DefMovieAppPath == modeldata.DefMovieAppPath &&
                DefMovieAppPath == modeldata.DefMovieAppPath &&
                

                IsCloudEncrypted == modeldata.IsCloudEncrypted &&
                CloudEncryptionKey == modeldata.CloudEncryptionKey &&
                IsCloudKeyOnDesktop == modeldata.IsCloudKeyOnDesktop &&
                IsCloudPreventSleep == modeldata.IsCloudPreventSleep &&
                DisableWarningGroupStart == modeldata.DisableWarningGroupStart && DisableCloudNewWarning == modeldata.DisableCloudNewWarning
                )
            {
                // The result is true only when every listed setting matches, so one changed value
                // such as apacheport makes the models unequal. The first comparison reads
                // modeldata's members directly, so modeldata must not be null; Equals(object)
                // checks for null before calling here.
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// This overload is reached through object-typed comparisons, for example from collections
        /// or object.Equals.
        /// </summary>
        public override bool Equals(object obj)
        {
            // The as cast yields null for null and for any object that does not implement IModel,
            // so both cases end up in the false branch below.
            var otherModel = obj as IModel;
            if (otherModel == null)
                return false;


            // The typed overload decides equality from settings alone, so two different IModel
            // instances with matching settings are equal.
            return Equals(otherModel);
        }

        #region IDataErrorInfo

        /// <summary>
        /// SetErrors and ClearErrors raise this with the affected property name, and binding
        /// clients then call GetErrors for that name.
        /// </summary>
        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        /// <summary>
        /// The get error logic.
        /// </summary>
        /// <param name="propertyName">
        /// The property name.
        /// </param>
        /// <returns>
        /// The <see cref="IEnumerable"/>.
        /// </returns>
        public IEnumerable GetErrors(string propertyName)
        {
            // A null or empty name asks for the errors of the whole object.
            if (string.IsNullOrEmpty(propertyName))
            {
                // Returns every stored value. Each item is one property's list of messages, not a
                // single message string, so callers must expect nested lists.
                return errors.Values;
            }
            else
            {
                if (errors.ContainsKey(propertyName))
                {
                    return errors[propertyName];
                }
                else
                {
                    // An unknown property gives null rather than an empty sequence, so callers
                    // must check for null before enumerating.
                    return null;
                }
            }

        }


        #region IDataError implementation ##################################################################
        public bool HasErrors
        {
            // This counts keys, not messages. A property stored with an empty list still makes
            // HasErrors true until ClearErrors removes it.
            get { return errors.Count > 0; }
        }

        /// <summary>
        ///  Set errors and notify the UI of the error if any errors has been detected
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="propertyErrors"></param>
        private void SetErrors(string propertyName, List<string> propertyErrors)
        {
            // Removing the key first lets Add replace an earlier list for the same property
            // instead of meeting an existing key.
            errors.Remove(propertyName);
            // The caller's list is stored as given, so later changes the caller makes to that list
            // are visible through GetErrors.
            errors.Add(propertyName, propertyErrors);

            // The event fires even when propertyErrors is empty. The null check skips raising it
            // when there are no subscribers.
            if (ErrorsChanged != null)
                ErrorsChanged(this, new DataErrorsChangedEventArgs(propertyName));

        }


        private void ClearErrors(string propertyName)
        {
            // Removing a property that has no entry changes nothing, but the notification below is
            // still raised for that name.
            errors.Remove(propertyName);

            // Subscribers are told about the change so bound controls can drop their error display
            // for this property.
            if (ErrorsChanged != null)
                ErrorsChanged(this, new DataErrorsChangedEventArgs(propertyName));
        }


        /// <summary>
        /// Set errorObjects
        /// </summary>
        /// <param name="property"></param>
        /// <param name="propertyErrors"></param>
        private void SetErrorObject(object property, List<string> propertyErrors)
        {
            // Uses the same replace-by-key pattern as SetErrors, but keyed by an object instead of
            // a property name and tracked in a separate map that HasErrors does not read.
            errorObjects.Remove(property);
            errorObjects.Add(property, propertyErrors);

            // NotifyErrors always mirrors the number of objects with entries. For example, storing
            // errors for two objects gives 2, and clearing one of them gives 1.
            NotifyErrors = errorObjects.Count;

        }

        private void ClearErrorsObject(object property)
        {
            // Clearing an object that has no entry leaves the map unchanged, and the count below
            // is written again with the same value.
            errorObjects.Remove(property);

            NotifyErrors = errorObjects.Count;
        }



        #endregion ###################

        #endregion

    }
}
