// Stand-in for the Dropbox service's storage: the account's files as plain files under one local folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Dropbox.Api.Files;

namespace Dropbox.Api
{
    /// <summary>
    /// The account's root is the folder DROPBOX_STANDIN_ROOT names, else ~/DropboxStandIn (made when
    /// missing). Dropbox path "/a/b.zip" is the file a/b.zip under it, "" the root itself. A file's rev
    /// is its last write time in milliseconds (hex); each upload moves that time on by at least 1 ms.
    /// The stand-in's own records (the entries' ids, the access tokens it gave) lie in the folder
    /// MetaFolder under the root, which is no entry of the account.
    /// </summary>
    internal static class LocalStore
    {
        internal const string RootVariable = "DROPBOX_STANDIN_ROOT";

        internal const string MetaFolder = ".dropbox.standin";

        private const int HashBlockSize = 4 * 1024 * 1024;

        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>Held while the folder is read or changed, so each call sees or makes one whole step.</summary>
        internal static readonly object Gate = new object();

        internal static string Root
        {
            get
            {
                string root = Environment.GetEnvironmentVariable(RootVariable);
                if (string.IsNullOrEmpty(root))
                    root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "DropboxStandIn");
                Directory.CreateDirectory(root);
                return root;
            }
        }

        /// <summary>"/A/b/" → "/A/b", "/" → "". Null when the path is malformed.</summary>
        internal static string Normalize(string path)
        {
            path = (path ?? string.Empty).Trim();
            if (path.Length == 0 || path == "/") return string.Empty;
            if (path[0] != '/') return null;
            string[] parts = path.TrimEnd('/').Substring(1).Split('/');
            if (parts[0] == MetaFolder || parts.Any(p => p.Length == 0 || p == "." || p == ".." || p.IndexOf('\\') >= 0)) return null;
            return "/" + string.Join("/", parts);
        }

        internal static string LocalPath(string normalizedPath)
        {
            string local = Root;
            if (normalizedPath.Length == 0) return local;
            foreach (string part in normalizedPath.Substring(1).Split('/'))
                local = Path.Combine(local, part);
            return local;
        }

        /// <summary>The metadata of an entry, or null when there is none.</summary>
        internal static Metadata MetadataOf(string normalizedPath)
        {
            lock (Gate)
            {
                string local = LocalPath(normalizedPath);
                if (normalizedPath.Length > 0 && File.Exists(local)) return FileOf(normalizedPath);
                if (normalizedPath.Length > 0 && Directory.Exists(local))
                    return new FolderMetadata(NameOf(normalizedPath), IdOf(normalizedPath), normalizedPath.ToLowerInvariant(), normalizedPath);
                return null;
            }
        }

        internal static FileMetadata FileOf(string normalizedPath)
        {
            var info = new FileInfo(LocalPath(normalizedPath));
            return new FileMetadata(NameOf(normalizedPath), IdOf(normalizedPath), RevOf(info), (ulong)info.Length,
                normalizedPath.ToLowerInvariant(), normalizedPath, ContentHash(info.FullName));
        }

        /// <summary>The entries of a folder (and of its subfolders when recursive), sorted by path.</summary>
        internal static List<Metadata> Entries(string normalizedFolder, bool recursive)
        {
            lock (Gate)
            {
                return State(normalizedFolder, recursive).Keys.Select(MetadataOf).Where(m => m != null).ToList();
            }
        }

        /// <summary>Each entry's path and rev ("/" for a folder), without reading the files; empty when the folder is gone.</summary>
        internal static SortedDictionary<string, string> State(string normalizedFolder, bool recursive)
        {
            lock (Gate)
            {
                var state = new SortedDictionary<string, string>(StringComparer.Ordinal);
                string local = LocalPath(normalizedFolder);
                if (!Directory.Exists(local)) return state;
                var option = recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
                string meta = Path.Combine(Root, MetaFolder);
                foreach (string entry in Directory.EnumerateFileSystemEntries(local, "*", option))
                {
                    if (entry == meta || entry.StartsWith(meta + Path.DirectorySeparatorChar)) continue;
                    string relative = entry.Substring(local.Length).Replace(Path.DirectorySeparatorChar, '/').TrimStart('/');
                    state[normalizedFolder + "/" + relative] = File.Exists(entry) ? RevOf(new FileInfo(entry)) : "/";
                }
                return state;
            }
        }

        /// <summary>A cursor holds the folder, the recursive flag and each entry's path and rev at that time.</summary>
        internal static string Cursor(string normalizedFolder, bool recursive)
        {
            var text = new StringBuilder();
            text.Append(recursive ? "1" : "0").Append('\n').Append(normalizedFolder).Append('\n');
            foreach (KeyValuePair<string, string> entry in State(normalizedFolder, recursive))
                text.Append(entry.Key).Append('\t').Append(entry.Value).Append('\n');
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text.ToString()));
        }

        internal static void ParseCursor(string cursor, out string normalizedFolder, out bool recursive, out Dictionary<string, string> revs)
        {
            string[] lines;
            try
            {
                lines = Encoding.UTF8.GetString(Convert.FromBase64String(cursor ?? string.Empty)).Split('\n');
            }
            catch (FormatException)
            {
                lines = new string[0];
            }
            if (lines.Length < 2) throw new ArgumentException("Invalid cursor.", "cursor");
            recursive = lines[0] == "1";
            normalizedFolder = lines[1];
            revs = new Dictionary<string, string>(StringComparer.Ordinal);
            foreach (string line in lines.Skip(2).Where(l => l.Length > 0))
            {
                int tab = line.LastIndexOf('\t');
                revs[line.Substring(0, tab)] = line.Substring(tab + 1);
            }
        }

        /// <summary>Sets the file's write time past its previous one, so its rev changes.</summary>
        internal static void Touch(string localFile, DateTime previousWriteUtc)
        {
            DateTime now = DateTime.UtcNow;
            DateTime next = previousWriteUtc.AddMilliseconds(1);
            DateTime stamp = now > next ? now : next;
            File.SetLastWriteTimeUtc(localFile, Epoch.AddMilliseconds(Math.Floor((stamp - Epoch).TotalMilliseconds)));
        }

        internal static string RevOf(FileInfo info)
        {
            long milliseconds = (long)Math.Floor((info.LastWriteTimeUtc - Epoch).TotalMilliseconds);
            return milliseconds.ToString("x").PadLeft(9, '0');
        }

        /// <summary>Dropbox's content hash: SHA-256 over the SHA-256 digests of each 4 MiB block, in lower-case hex.</summary>
        internal static string ContentHash(string localFile)
        {
            using (var outer = SHA256.Create())
            using (var stream = File.OpenRead(localFile))
            {
                var block = new byte[HashBlockSize];
                var digests = new MemoryStream();
                int filled;
                while ((filled = ReadBlock(stream, block)) > 0)
                {
                    using (var inner = SHA256.Create())
                    {
                        byte[] digest = inner.ComputeHash(block, 0, filled);
                        digests.Write(digest, 0, digest.Length);
                    }
                }
                return string.Concat(outer.ComputeHash(digests.ToArray()).Select(b => b.ToString("x2")));
            }
        }

        internal static string NameOf(string normalizedPath)
        {
            return normalizedPath.Substring(normalizedPath.LastIndexOf('/') + 1);
        }

        /// <summary>
        /// An entry's id, given when the entry is first seen and kept in the records (file "ids": the
        /// path in lower case, a tab, the id), so it stays across uploads, moves and renames.
        /// </summary>
        private static string IdOf(string normalizedPath)
        {
            string key = normalizedPath.ToLowerInvariant();
            Dictionary<string, string> ids = ReadIds();
            string id;
            if (!ids.TryGetValue(key, out id))
            {
                id = "id:" + Convert.ToBase64String(Guid.NewGuid().ToByteArray(), 0, 12).Replace('+', '-').Replace('/', '_');
                ids[key] = id;
                WriteIds(ids);
            }
            return id;
        }

        /// <summary>The ids of an entry and of all under it go with it to its new path; to null drops them (a delete).</summary>
        internal static void MoveIds(string from, string to)
        {
            lock (Gate)
            {
                string key = from.ToLowerInvariant();
                Dictionary<string, string> ids = ReadIds();
                var moved = ids.Where(p => p.Key == key || p.Key.StartsWith(key + "/", StringComparison.Ordinal)).ToList();
                foreach (KeyValuePair<string, string> entry in moved)
                    ids.Remove(entry.Key);
                if (to != null)
                    foreach (KeyValuePair<string, string> entry in moved)
                        ids[to.ToLowerInvariant() + entry.Key.Substring(key.Length)] = entry.Value;
                WriteIds(ids);
            }
        }

        /// <summary>The local account's id, as the account check names it.</summary>
        internal static string AccountId
        {
            get { return "dbid:local-" + Environment.UserName; }
        }

        /// <summary>A new access token of the local account, recorded in the file "tokens".</summary>
        internal static string IssueToken()
        {
            lock (Gate)
            {
                string token = "standin." + Guid.NewGuid().ToString("N");
                File.AppendAllText(MetaFile("tokens"), token + "\n");
                return token;
            }
        }

        /// <summary>Whether the token is one that IssueToken gave.</summary>
        internal static bool IsIssued(string token)
        {
            lock (Gate)
            {
                string file = MetaFile("tokens");
                return File.Exists(file) && File.ReadAllLines(file).Contains(token);
            }
        }

        private static string MetaFile(string name)
        {
            string folder = Path.Combine(Root, MetaFolder);
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, name);
        }

        private static Dictionary<string, string> ReadIds()
        {
            var ids = new Dictionary<string, string>(StringComparer.Ordinal);
            string file = MetaFile("ids");
            if (File.Exists(file))
            {
                foreach (string line in File.ReadAllLines(file))
                {
                    int tab = line.LastIndexOf('\t');
                    if (tab > 0) ids[line.Substring(0, tab)] = line.Substring(tab + 1);
                }
            }
            return ids;
        }

        private static void WriteIds(Dictionary<string, string> ids)
        {
            File.WriteAllLines(MetaFile("ids"), ids.Select(p => p.Key + "\t" + p.Value));
        }

        private static int ReadBlock(Stream stream, byte[] block)
        {
            int filled = 0, read;
            while (filled < block.Length && (read = stream.Read(block, filled, block.Length - filled)) > 0)
                filled += read;
            return filled;
        }
    }
}
