// Stand-in for Dropbox.Api.Files results: DeleteResult, RelocationResult, ListFolderResult, ListFolderLongpollResult.
using System.Collections.Generic;

namespace Dropbox.Api.Files
{
    public class DeleteResult
    {
        public DeleteResult(Metadata metadata)
        {
            Metadata = metadata;
        }

        public Metadata Metadata { get; private set; }
    }

    public class RelocationResult
    {
        public RelocationResult(Metadata metadata)
        {
            Metadata = metadata;
        }

        public Metadata Metadata { get; private set; }
    }

    /// <summary>A folder's entries; Cursor marks this state for ListFolderContinueAsync and the long poll.</summary>
    public class ListFolderResult
    {
        public ListFolderResult(IList<Metadata> entries, string cursor, bool hasMore)
        {
            // A null entries list or cursor is kept; Dropbox.Api's ListFolderResult throws
            // ArgumentNullException for it.
            Entries = entries;
            Cursor = cursor;
            HasMore = hasMore;
        }

        public IList<Metadata> Entries { get; private set; }

        public string Cursor { get; private set; }

        public bool HasMore { get; private set; }
    }

    public class ListFolderLongpollResult
    {
        public ListFolderLongpollResult(bool changes, ulong? backoff = null)
        {
            Changes = changes;
            Backoff = backoff;
        }

        public bool Changes { get; private set; }

        public ulong? Backoff { get; private set; }
    }
}
