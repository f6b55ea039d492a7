using Prism.Events;
using ZENVOFEN.Model;

namespace ZENVOFEN.Aggregators
{
    /// <summary>
    /// The file tree renamed a file or folder; open tabs follow the new path.
    /// </summary>
    public class NotifyRenameFileObjectAggregator : PubSubEvent<NotifyFileObjectRename>
    {
    }
}
