// Stand-in for Dropbox.Api.Files metadata: Metadata and its kinds FileMetadata, FolderMetadata, DeletedMetadata.
namespace Dropbox.Api.Files
{
    public abstract class Metadata
    {
        protected Metadata(string name, string pathLower, string pathDisplay)
        {
            Name = name;
            PathLower = pathLower;
            PathDisplay = pathDisplay;
        }

        public string Name { get; private set; }

        public string PathLower { get; private set; }

        public string PathDisplay { get; private set; }

        public bool IsFile { get { return this is FileMetadata; } }

        public FileMetadata AsFile { get { return this as FileMetadata; } }

        public bool IsFolder { get { return this is FolderMetadata; } }

        public FolderMetadata AsFolder { get { return this as FolderMetadata; } }

        public bool IsDeleted { get { return this is DeletedMetadata; } }

        public DeletedMetadata AsDeleted { get { return this as DeletedMetadata; } }
    }

    /// <summary>A file: Rev changes with every upload, ContentHash is Dropbox's content hash of its bytes.</summary>
    public class FileMetadata : Metadata
    {
        public FileMetadata(string name, string id, string rev, ulong size, string pathLower = null, string pathDisplay = null, string contentHash = null)
            : base(name, pathLower, pathDisplay)
        {
            // Nothing is checked here; Dropbox.Api's FileMetadata throws ArgumentNullException for
            // a null name, id or rev.
            Id = id;
            Rev = rev;
            Size = size;
            ContentHash = contentHash;
        }

        public string Id { get; private set; }

        public string Rev { get; private set; }

        public ulong Size { get; private set; }

        public string ContentHash { get; private set; }
    }

    public class FolderMetadata : Metadata
    {
        public FolderMetadata(string name, string id, string pathLower = null, string pathDisplay = null)
            : base(name, pathLower, pathDisplay)
        {
            Id = id;
        }

        public string Id { get; private set; }
    }

    /// <summary>An entry that is gone, as listed by ListFolderContinueAsync.</summary>
    public class DeletedMetadata : Metadata
    {
        public DeletedMetadata(string name, string pathLower = null, string pathDisplay = null)
            : base(name, pathLower, pathDisplay)
        {
        }
    }
}
