// Stand-in for CefSharp.TaskExtensions: completing a task without running its continuations on the calling (CEF) thread.
using System.Threading.Tasks;

namespace CefSharp
{
    public static class TaskExtensions
    {
        public static void TrySetResultAsync<TResult>(this TaskCompletionSource<TResult> taskCompletionSource, TResult result)
        {
            Task.Run(() => taskCompletionSource.TrySetResult(result));
        }
    }
}
