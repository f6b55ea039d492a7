// Stand-in for Dropbox.Api.Files.Routes.FilesUserRoutes (client.Files): uploads, downloads, deletes, moves and lists in the local folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Dropbox.Api.Stone;

namespace Dropbox.Api.Files.Routes
{
    public class FilesUserRoutes
    {
        private const int LongpollStepMilliseconds = 200;

        internal FilesUserRoutes()
        {
        }

        public Task<FileMetadata> UploadAsync(CommitInfo commitInfo, Stream body)
        {
            if (commitInfo == null) throw new ArgumentNullException("commitInfo");
            if (body == null) throw new ArgumentNullException("body");
            var content = new MemoryStream();
            body.CopyTo(content);
            return Task.Run(() => Upload(commitInfo, content.ToArray()));
        }

        public Task<FileMetadata> UploadAsync(string path, WriteMode mode = null, bool autorename = false, DateTime? clientModified = null, bool mute = false, Stream body = null)
        {
            return UploadAsync(new CommitInfo(path, mode, autorename, clientModified, mute), body);
        }

        public Task<IDownloadResponse<FileMetadata>> DownloadAsync(string path, string rev = null)
        {
            return Task.Run(() =>
            {
                lock (LocalStore.Gate)
                {
                    string normalized = Lookup(path, e => new DownloadError(e));
                    Metadata metadata = LocalStore.MetadataOf(normalized);
                    if (metadata == null || (rev != null && metadata.IsFile && metadata.AsFile.Rev != rev))
                        throw Failure(new DownloadError(new LookupError("not_found")), "path/not_found/");
                    if (!metadata.IsFile)
                        throw Failure(new DownloadError(new LookupError("not_file")), "path/not_file/");
                    byte[] content = File.ReadAllBytes(LocalStore.LocalPath(normalized));
                    return (IDownloadResponse<FileMetadata>)new DownloadResponse<FileMetadata>(metadata.AsFile, content);
                }
            });
        }

        /// <summary>Deletes a file, or a folder with all it holds; parentRev, when given, must be the file's rev.</summary>
        public Task<DeleteResult> DeleteV2Async(string path, string parentRev = null)
        {
            return Task.Run(() =>
            {
                lock (LocalStore.Gate)
                {
                    string normalized = Lookup(path, e => new DeleteError(e));
                    Metadata metadata = LocalStore.MetadataOf(normalized);
                    if (metadata == null)
                        throw Failure(new DeleteError(new LookupError("not_found")), "path_lookup/not_found/");
                    if (parentRev != null && (!metadata.IsFile || metadata.AsFile.Rev != parentRev))
                        throw Failure(new DeleteError(null), "path_write/conflict/file/");
                    string local = LocalStore.LocalPath(normalized);
                    if (metadata.IsFile)
                        File.Delete(local);
                    else
                        Directory.Delete(local, true);
                    LocalStore.MoveIds(normalized, null);
                    return new DeleteResult(metadata);
                }
            });
        }

        public Task<Metadata> GetMetadataAsync(string path)
        {
            return GetMetadataAsync(new GetMetadataArg(path));
        }

        /// <summary>The root has no metadata, as on the service: it answers not found.</summary>
        public Task<Metadata> GetMetadataAsync(GetMetadataArg getMetadataArg)
        {
            return Task.Run(() =>
            {
                string normalized = Lookup(getMetadataArg.Path, e => new GetMetadataError(e));
                Metadata metadata = normalized.Length == 0 ? null : LocalStore.MetadataOf(normalized);
                if (metadata == null)
                    throw Failure(new GetMetadataError(new LookupError("not_found")), "path/not_found/");
                return metadata;
            });
        }

        /// <summary>Lists a folder ("" is the root) in one page: HasMore is always false.</summary>
        public Task<ListFolderResult> ListFolderAsync(string path, bool recursive = false)
        {
            return Task.Run(() =>
            {
                string normalized = Lookup(path, e => new ListFolderError(e));
                if (!Directory.Exists(LocalStore.LocalPath(normalized)))
                {
                    string tag = File.Exists(LocalStore.LocalPath(normalized)) ? "not_folder" : "not_found";
                    throw Failure(new ListFolderError(new LookupError(tag)), "path/" + tag + "/");
                }
                lock (LocalStore.Gate)
                {
                    return new ListFolderResult(LocalStore.Entries(normalized, recursive), LocalStore.Cursor(normalized, recursive), false);
                }
            });
        }

        /// <summary>What changed since the cursor: new or changed entries, and DeletedMetadata for those gone.</summary>
        public Task<ListFolderResult> ListFolderContinueAsync(string cursor)
        {
            return Task.Run(() =>
            {
                string folder;
                bool recursive;
                Dictionary<string, string> before;
                LocalStore.ParseCursor(cursor, out folder, out recursive, out before);
                lock (LocalStore.Gate)
                {
                    SortedDictionary<string, string> now = LocalStore.State(folder, recursive);
                    var changes = new List<Metadata>();
                    foreach (KeyValuePair<string, string> entry in now)
                    {
                        string rev;
                        if (!before.TryGetValue(entry.Key, out rev) || rev != entry.Value)
                            changes.Add(LocalStore.MetadataOf(entry.Key));
                    }
                    foreach (string gone in before.Keys.Where(p => !now.ContainsKey(p)))
                        changes.Add(new DeletedMetadata(LocalStore.NameOf(gone), gone.ToLowerInvariant(), gone));
                    return new ListFolderResult(changes, LocalStore.Cursor(folder, recursive), false);
                }
            });
        }

        /// <summary>Waits until the folder differs from the cursor's state (Changes true) or the timeout, in seconds, ends.</summary>
        public Task<ListFolderLongpollResult> ListFolderLongpollAsync(string cursor, ulong timeout = 30)
        {
            string folder;
            bool recursive;
            Dictionary<string, string> before;
            LocalStore.ParseCursor(cursor, out folder, out recursive, out before);
            return Task.Run(() =>
            {
                // Any timeout is taken, and zero waits one second; Dropbox.Api refuses values
                // outside 30 to 480.
                DateTime end = DateTime.UtcNow.AddSeconds(Math.Max(1, timeout));
                while (true)
                {
                    if (LocalStore.Cursor(folder, recursive) != cursor)
                        return new ListFolderLongpollResult(true);
                    if (DateTime.UtcNow >= end)
                        return new ListFolderLongpollResult(false);
                    // Unlike the service, which answers as soon as something changes, this checks
                    // every 200 ms, so a change can show up to 200 ms late.
                    Thread.Sleep(LongpollStepMilliseconds);
                }
            });
        }

        /// <summary>Moves or renames a file or folder; it keeps its id.</summary>
        public Task<RelocationResult> MoveV2Async(string fromPath, string toPath, bool allowSharedFolder = false, bool autorename = false)
        {
            return Task.Run(() =>
            {
                lock (LocalStore.Gate)
                {
                    string from = LocalStore.Normalize(fromPath);
                    string to = LocalStore.Normalize(toPath);
                    if (from == null || to == null || from.Length == 0 || to.Length == 0)
                        throw Failure(new RelocationError(), "from_lookup/malformed_path/");
                    if (LocalStore.MetadataOf(from) == null)
                        throw Failure(new RelocationError(), "from_lookup/not_found/");
                    if (LocalStore.MetadataOf(to) != null)
                    {
                        if (!autorename) throw Failure(new RelocationError(), "to/conflict/file/");
                        to = FreeName(to);
                    }
                    string source = LocalStore.LocalPath(from), target = LocalStore.LocalPath(to);
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    if (File.Exists(source))
                        File.Move(source, target);
                    else
                        Directory.Move(source, target);
                    LocalStore.MoveIds(from, to);
                    return new RelocationResult(LocalStore.MetadataOf(to));
                }
            });
        }

        private static FileMetadata Upload(CommitInfo commitInfo, byte[] content)
        {
            lock (LocalStore.Gate)
            {
                string path = LocalStore.Normalize(commitInfo.Path);
                if (path == null || path.Length == 0)
                    throw Failure(new UploadError(), "path/malformed_path/");
                Metadata existing = LocalStore.MetadataOf(path);
                bool replace = existing == null
                    || (existing.IsFile && commitInfo.Mode.IsOverwrite)
                    || (existing.IsFile && commitInfo.Mode.IsUpdate && existing.AsFile.Rev == commitInfo.Mode.AsUpdate.Value);
                if (existing != null && existing.IsFile && commitInfo.Mode.IsAdd
                    && existing.AsFile.Size == (ulong)content.Length
                    && content.SequenceEqual(File.ReadAllBytes(LocalStore.LocalPath(path))))
                    return existing.AsFile;
                if (!replace)
                {
                    if (!commitInfo.Autorename)
                        throw Failure(new UploadError(), "path/conflict/" + (existing != null && existing.IsFolder ? "folder/" : "file/"));
                    path = FreeName(path);
                    existing = null;
                }

                string local = LocalStore.LocalPath(path);
                Directory.CreateDirectory(Path.GetDirectoryName(local));
                DateTime previous = existing != null ? File.GetLastWriteTimeUtc(local) : DateTime.MinValue;
                string temporary = local + ".upload-" + Guid.NewGuid().ToString("N");
                File.WriteAllBytes(temporary, content);
                if (File.Exists(local)) File.Delete(local);
                File.Move(temporary, local);
                LocalStore.Touch(local, previous);
                return LocalStore.FileOf(path);
            }
        }

        /// <summary>"/a/b.zip" → "/a/b (1).zip", "/a/b (2).zip", ... the first that is free.</summary>
        private static string FreeName(string path)
        {
            string folder = path.Substring(0, path.LastIndexOf('/'));
            string name = LocalStore.NameOf(path);
            string stem = Path.GetFileNameWithoutExtension(name), extension = Path.GetExtension(name);
            for (int n = 1; ; n++)
            {
                string candidate = folder + "/" + stem + " (" + n + ")" + extension;
                if (LocalStore.MetadataOf(candidate) == null) return candidate;
            }
        }

        private static string Lookup<TError>(string path, Func<LookupError, TError> error)
        {
            string normalized = LocalStore.Normalize(path);
            if (normalized == null) throw Failure(error(new LookupError("malformed_path")), "path/malformed_path/");
            return normalized;
        }

        private static ApiException<TError> Failure<TError>(TError error, string tagPath)
        {
            return new ApiException<TError>(error, tagPath);
        }
    }
}
