// Stand-in for Dropbox.Api.Files error answers (the TError of ApiException<TError>): lookups say why a path was not found.
namespace Dropbox.Api.Files
{
    /// <summary>Why a path could not be read: not found, a folder where a file was wanted, or the reverse.</summary>
    public sealed class LookupError
    {
        private readonly string tag;

        internal LookupError(string tag)
        {
            this.tag = tag;
        }

        public bool IsNotFound { get { return tag == "not_found"; } }

        public bool IsNotFile { get { return tag == "not_file"; } }

        public bool IsNotFolder { get { return tag == "not_folder"; } }

        public bool IsMalformedPath { get { return tag == "malformed_path"; } }

        public override string ToString()
        {
            return tag;
        }
    }

    public sealed class GetMetadataError
    {
        internal GetMetadataError(LookupError lookup)
        {
            AsPath = new Path(lookup);
        }

        public bool IsPath { get { return true; } }

        public Path AsPath { get; private set; }

        public sealed class Path
        {
            internal Path(LookupError value)
            {
                Value = value;
            }

            public LookupError Value { get; private set; }
        }
    }

    public sealed class DownloadError
    {
        internal DownloadError(LookupError lookup)
        {
            AsPath = new Path(lookup);
        }

        public bool IsPath { get { return true; } }

        public Path AsPath { get; private set; }

        public sealed class Path
        {
            internal Path(LookupError value)
            {
                Value = value;
            }

            public LookupError Value { get; private set; }
        }
    }

    public sealed class ListFolderError
    {
        internal ListFolderError(LookupError lookup)
        {
            AsPath = new Path(lookup);
        }

        public bool IsPath { get { return true; } }

        public Path AsPath { get; private set; }

        public sealed class Path
        {
            internal Path(LookupError value)
            {
                Value = value;
            }

            public LookupError Value { get; private set; }
        }
    }

    /// <summary>A delete fails on a path not found (AsPathLookup) or on a rev that is not the file's (a write conflict).</summary>
    public sealed class DeleteError
    {
        internal DeleteError(LookupError lookup)
        {
            AsPathLookup = lookup == null ? null : new PathLookup(lookup);
        }

        public bool IsPathLookup { get { return AsPathLookup != null; } }

        public PathLookup AsPathLookup { get; private set; }

        public sealed class PathLookup
        {
            internal PathLookup(LookupError value)
            {
                Value = value;
            }

            public LookupError Value { get; private set; }
        }
    }

    /// <summary>An upload that would replace another file or a folder (a write conflict, see the exception's message).</summary>
    public sealed class UploadError
    {
        internal UploadError()
        {
        }
    }

    /// <summary>A move from a path not found, or onto a path that is taken (see the exception's message).</summary>
    public sealed class RelocationError
    {
        internal RelocationError()
        {
        }
    }
}
