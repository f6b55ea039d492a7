using Prism.Events;
using ZENVOFEN.Model;

namespace ZENVOFEN.Aggregators
{
    /// <summary>
    /// An editor option changed; every workspace applies it to its open documents.
    /// </summary>
    public class ToggleEditorOptionsAggregator : PubSubEvent<ToggleEditorOption>
    {
    }
}
