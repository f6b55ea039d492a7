// Stand-in for Dropbox.Api.Files arguments: GetMetadataArg, CommitInfo and WriteMode (Add, Overwrite, Update).
using System;

namespace Dropbox.Api.Files
{
    public class GetMetadataArg
    {
        public GetMetadataArg(string path)
        {
            // A null path is kept here; Dropbox.Api's GetMetadataArg throws ArgumentNullException
            // for it.
            Path = path;
        }

        public string Path { get; private set; }
    }

    /// <summary>Where and how an upload is written.</summary>
    public class CommitInfo
    {
        public CommitInfo(string path, WriteMode mode = null, bool autorename = false, DateTime? clientModified = null, bool mute = false)
        {
            Path = path;
            Mode = mode ?? WriteMode.Add.Instance;
            Autorename = autorename;
            ClientModified = clientModified;
            Mute = mute;
        }

        public string Path { get; private set; }

        public WriteMode Mode { get; private set; }

        public bool Autorename { get; private set; }

        public DateTime? ClientModified { get; private set; }

        public bool Mute { get; private set; }
    }

    /// <summary>Add never replaces a different file, Overwrite always does, Update only the given rev.</summary>
    public class WriteMode
    {
        private WriteMode()
        {
        }

        public bool IsAdd { get { return this is Add; } }

        public bool IsOverwrite { get { return this is Overwrite; } }

        public bool IsUpdate { get { return this is Update; } }

        public Update AsUpdate { get { return this as Update; } }

        public sealed class Add : WriteMode
        {
            public static readonly Add Instance = new Add();

            private Add()
            {
            }
        }

        public sealed class Overwrite : WriteMode
        {
            public static readonly Overwrite Instance = new Overwrite();

            private Overwrite()
            {
            }
        }

        public sealed class Update : WriteMode
        {
            public Update(string value)
            {
                Value = value;
            }

            public string Value { get; private set; }
        }
    }
}
