using System.Threading;
using System.Threading.Tasks;

namespace MAMPCore.Helpers
{
    /// <summary>
    /// Tasks that complete after a delay.
    /// </summary>
    public static class TaskEx
    {
        /// <summary>
        /// A task that completes after the given milliseconds, or is cancelled with the token.
        /// </summary>
        public static Task Delay(int milliseconds, CancellationToken cancellationToken)
        {
            return Task.Delay(milliseconds, cancellationToken);
        }
    }
}
