/*
 * Checks and grants file system access for one account on a fixed set of folders under the install
 * path and on the app's config file. CheckFileSystemRights only tests each target through
 * AreRightsGranted and reports whether all passed. CheckAndSetACL first gathers the folders
 * lacking FullControl into rightsForAccess, then adds inheritable Allow rules to each, and lastly
 * grants Modify on the config file. It stops at the first failure and names that path in a
 * FileSystemAccessRightsData. Paths are built by plain concatenation, so both base paths need a
 * trailing separator: C:\app and logs give C:\applogs.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using MAMPCore.Utility;

namespace MAMPCore.Helpers
{
    /// <summary>
    /// class for FileACL methods
    /// </summary>
    public class FileSystemAccessRights
    {
        /// <summary>
        /// Folders that CheckAndSetACL found lacking rights, keyed by path. Entries stay for the
        /// life of the instance, so a second CheckAndSetACL that finds the same folder still
        /// lacking would Add a duplicate key, which Dictionary rejects with an exception.
        /// </summary>
        IDictionary<string, FileSystemRights> rightsForAccess;
        string mampPath;
        /// <summary>
        /// Base for the config file only; equals mampPath unless the three-argument constructor
        /// replaces it.
        /// </summary>
        string mampproPath;
        private string NtAccountName;

        public FileSystemAccessRights(string path, string NtAccountName)
        {
            rightsForAccess = new Dictionary<string, FileSystemRights>();
            mampPath = path;
            mampproPath = path;
            this.NtAccountName = NtAccountName;
        }

        /// <summary>
        /// With MAMP PRO's own folder (Settings.GetBaseMAMPPROFolder), where the app's config file
        /// lies; the other folders are those of the install path.
        /// </summary>
        public FileSystemAccessRights(string path, string mampproPath, string NtAccountName) : this(path, NtAccountName)
        {
            this.mampproPath = mampproPath;
        }
        /// <summary>
        /// Checks premission on MAMP main directory
        /// </summary>
        public bool CheckFileSystemRights()
        {
            // Every target is tested even after a failure, so the result is true only if all nine
            // checks pass.
            bool result = true;
            string dir = mampPath + "logs";
            if (!IsRightsAvailable(dir, NtAccountName, FileSystemRights.FullControl))
            {
                result = false;
            }
            dir = mampPath + @"bin\mamp";
            if (!IsRightsAvailable(dir, NtAccountName, FileSystemRights.FullControl))
            {
                result = false;
            }
            dir = mampPath + @"bin\phpMyAdmin";
            if (!IsRightsAvailable(dir, NtAccountName, FileSystemRights.FullControl))
            {
                result = false;
            }
            dir = mampPath + "cgi-bin";
            if (!IsRightsAvailable(dir, NtAccountName, FileSystemRights.FullControl))
            {
                result = false;
            }
            dir = mampPath + "conf";
            if (!IsRightsAvailable(dir, NtAccountName, FileSystemRights.FullControl))
            {
                result = false;
            }
            dir = mampPath + "htdocs";
            if (!IsRightsAvailable(dir, NtAccountName, FileSystemRights.FullControl))
            {
                result = false;
            }
            dir = mampPath + @"bin\apache\logs";
            if (!IsRightsAvailable(dir, NtAccountName, FileSystemRights.FullControl))
            {
                result = false;
            }
            dir = mampPath + "db";
            if (!IsRightsAvailable(dir, NtAccountName, FileSystemRights.FullControl))
            {
                result = false;
            }
            // The config file is looked up under mampproPath and needs only Modify, not
            // FullControl.
            dir = mampproPath + "MAMP.exe.config";
            if (!IsRightsAvailableForFile(dir, NtAccountName, FileSystemRights.Modify))
            {
                result = false;
            }
            return result;
        }

        public FileSystemAccessRightsData CheckAndSetACL()
        {
            // Same as passing true, so htdocs is included.
            return CheckAndSetACL(true);
        }

        public FileSystemAccessRightsData CheckAndSetACL(bool sethtdocs)
        {
            // Folders are only gathered here; no ACL is written until every check is done.
            string dir = mampPath + "logs";
            if (!IsRightsAvailable(dir, NtAccountName, FileSystemRights.FullControl))
            {
                rightsForAccess.Add(dir, FileSystemRights.FullControl);
            }
            dir = mampPath + @"bin\mamp";
            if (!IsRightsAvailable(dir, NtAccountName, FileSystemRights.FullControl))
            {
                rightsForAccess.Add(dir, FileSystemRights.FullControl);
            }
            dir = mampPath + @"bin\phpMyAdmin";
            if (!IsRightsAvailable(dir, NtAccountName, FileSystemRights.FullControl))
            {
                rightsForAccess.Add(dir, FileSystemRights.FullControl);
            }
            dir = mampPath + "cgi-bin";
            if (!IsRightsAvailable(dir, NtAccountName, FileSystemRights.FullControl))
            {
                rightsForAccess.Add(dir, FileSystemRights.FullControl);
            }
            dir = mampPath + "conf";
            if (!IsRightsAvailable(dir, NtAccountName, FileSystemRights.FullControl))
            {
                rightsForAccess.Add(dir, FileSystemRights.FullControl);
            }
            // htdocs is added only when sethtdocs is true.
            dir = mampPath + "htdocs";
            // && short-circuits, so with sethtdocs false the htdocs ACL is not even read.
            if (sethtdocs && !IsRightsAvailable(dir, NtAccountName, FileSystemRights.FullControl))
            {
                rightsForAccess.Add(dir, FileSystemRights.FullControl);
            }
            dir = mampPath + @"bin\apache\logs";
            if (!IsRightsAvailable(dir, NtAccountName, FileSystemRights.FullControl))
            {
                rightsForAccess.Add(dir, FileSystemRights.FullControl);
            }
            dir = mampPath + "db";
            if (!IsRightsAvailable(dir, NtAccountName, FileSystemRights.FullControl))
            {
                rightsForAccess.Add(dir, FileSystemRights.FullControl);
            }

            // Each folder gets rules inherited by subfolders and files. The first failure returns
            // at once: folders already handled keep their new rules, while the rest and the config
            // file stay unchanged.
            foreach (KeyValuePair<string, FileSystemRights> entry in rightsForAccess)
            {
                SimpleLogger.Add2LogDirectly("Setting access rights:" + entry.Key);
                if (!SetDirectoryACL(entry.Key, NtAccountName,
                    entry.Value,
                    AccessControlType.Allow, true))
                {
                    FileSystemAccessRightsData result = new FileSystemAccessRightsData()
                    {
                        IsSuccess = false,
                        name = entry.Key
                    };
                    return result;
                }
            }

            // Reached only when every gathered folder succeeded; the file is checked and set here
            // rather than gathered, as it takes SetFileACL.
            dir = mampproPath + "MAMP.exe.config";
            if (!IsRightsAvailableForFile(dir, NtAccountName, FileSystemRights.Modify))
            {
                SimpleLogger.Add2LogDirectly("Setting access rights:" + dir);
                if (!SetFileACL(dir, NtAccountName, FileSystemRights.Modify, AccessControlType.Allow))
                {
                    FileSystemAccessRightsData result = new FileSystemAccessRightsData()
                    {
                        IsSuccess = false,
                        name = dir
                    };
                    return result;
                }
            }
            // name stays null on success.
            return new FileSystemAccessRightsData() { IsSuccess = true };
        }


        /// <summary>
        /// Checks the rights of the desired directory
        /// </summary>
        /// <param name="path"> Directory path</param>
        /// <param name="NtAccountName"> which rights the checking should apply on</param>
        /// <param name="rights"> with which right</param>
        private bool IsRightsAvailable(string path, string NtAccountName, FileSystemRights rights)
        {
            // Any exception, such as a missing folder or an ACL that cannot be read, counts as no
            // rights: CheckFileSystemRights then fails and CheckAndSetACL tries to set the rights.
            try
            {
                var directoryInfo = new DirectoryInfo(path);

                var directorySecurity = directoryInfo.GetAccessControl(AccessControlSections.All);
                // Explicit and inherited rules are both read, with identities translated to
                // account names so they can be compared as text.
                var rules = directorySecurity.GetAccessRules(true, true, typeof(NTAccount));
                return AreRightsGranted(rules, NtAccountName, rights);
            }
            catch (Exception) { }
            return false;
        }

        /// <summary>
        /// The account's Allow rules are combined and must hold every requested bit. A Deny rule
        /// on any requested bit fails the test.
        /// </summary>
        private static bool AreRightsGranted(AuthorizationRuleCollection rules, string NtAccountName, FileSystemRights rights)
        {
            FileSystemRights allowed = 0;
            foreach (FileSystemAccessRule rule in rules)
            {
                // Only rules naming the account itself, compared without case, count; rules for
                // groups it belongs to are ignored.
                if (rule.IdentityReference.Value.Equals(NtAccountName, StringComparison.CurrentCultureIgnoreCase))
                {
                    if (rule.AccessControlType == AccessControlType.Deny)
                    {
                        // Any overlap fails, e.g. a Deny Delete rule against a FullControl
                        // request.
                        if ((rule.FileSystemRights & rights) != 0)
                            return false;
                    }
                    else
                        allowed |= rule.FileSystemRights;
                }
            }
            // Example: Allow rules for Read and Write give allowed = Read | Write; a Modify
            // request then fails for lack of its Delete and execute bits.
            return (allowed & rights) == rights;
        }
        /// <summary>
        /// Sets ACL on directory and children
        /// </summary>
        public bool SetDirectoryACL(string FileName, string Account, FileSystemRights Rights, AccessControlType ControlType, bool PropagateToChilds)
        {
            try
            {
                DirectoryInfo DirInfo = new DirectoryInfo(FileName);
                DirectorySecurity DirSecurity = DirInfo.GetAccessControl();
                if (PropagateToChilds)
                {
                    // With PropagationFlags.None these two rules apply to the folder itself and
                    // are inherited by subfolders and by files at every depth.
                    DirSecurity.AddAccessRule(new FileSystemAccessRule(Account, Rights, InheritanceFlags.ContainerInherit, PropagationFlags.None, ControlType));
                    DirSecurity.AddAccessRule(new FileSystemAccessRule(Account, Rights, InheritanceFlags.ObjectInherit, PropagationFlags.None, ControlType));
                }
                else
                {
                    // Without propagation the rule covers the folder only.
                    DirSecurity.AddAccessRule(new FileSystemAccessRule(Account, Rights, ControlType));
                }
                // Nothing reaches the disk before SetAccessControl; any exception from reading or
                // writing returns false without rethrowing.
                DirInfo.SetAccessControl(DirSecurity);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Checks the rights of the desired file
        /// </summary>
        /// <param name="path"> File path</param>
        /// <param name="NtAccountName"> which rights the checking should apply on</param>
        /// <param name="rights"> with which right</param>
        public bool IsRightsAvailableForFile(string path, string NtAccountName, FileSystemRights rights)
        {
            try
            {
                var fileInfo = new FileInfo(path);

                var fileSecurity = fileInfo.GetAccessControl(AccessControlSections.All);
                var rules = fileSecurity.GetAccessRules(true, true, typeof(NTAccount));

                // Same test as the directory check, including its treatment of Deny rules.
                return AreRightsGranted(rules, NtAccountName, rights);
            }
            catch (Exception) { }
            // A missing file or unreadable ACL gives false, so CheckAndSetACL tries SetFileACL,
            // which fails for a missing file and names it.
            return false;
        }
        /// <summary>
        /// Sets ACL on the desired file
        /// </summary>
        public static bool SetFileACL(string FileName, string Account, FileSystemRights Rights, AccessControlType ControlType)
        {
            try
            {
                FileInfo FileInfo = new FileInfo(FileName);
                FileSecurity FileSecurity = FileInfo.GetAccessControl();

                // A plain rule with no inheritance flags, which is all a file can use.
                FileSecurity.AddAccessRule(new FileSystemAccessRule(Account, Rights, ControlType));
                FileInfo.SetAccessControl(FileSecurity);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    /// <summary>
    /// class for returning the result of setting access rights
    /// </summary>
    public class FileSystemAccessRightsData
    {
        /// <summary>
        /// Default false, so a new instance reads as failed until IsSuccess is set.
        /// </summary>
        private bool _IsSucccess;
        public bool IsSuccess
        {
            get
            {
                return _IsSucccess;
            }
            set { _IsSucccess = value; }
        }

        private string _name;
        /// <summary>
        /// Path of the folder or file whose ACL could not be set; null when IsSuccess is true.
        /// </summary>
        public string name
        {
            get
            {
                return _name;
            }
            set { _name = value; }
        }
    }
}
