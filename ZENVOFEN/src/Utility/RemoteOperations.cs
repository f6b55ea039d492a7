using System;
using System.Threading;

using Infrastructure.Services;
using Logger;
using MAMPCore.Model;

namespace ZENVOFEN.Utility
{
    /// <summary>
    /// Publishes a host to a remote server and imports one from it: the core's RemoteHostOperations
    /// with the app's MySQL settings and the host's databases.
    /// </summary>
    public class RemoteOperations : MAMPCore.Utility.RemoteHostOperations
    {
        public RemoteOperations(IModel data, LoggerToFile log, VirtualHosts host, Func<string, bool> executedDatabaseMapping,
            Action<bool, RemoteResult> postOperations, Func<string, bool> messageDetail, CancellationTokenSource cancelTokenSource,
            Func<string, bool> openDocument, Action<int, int, int, bool, bool> initProgress, Action<int, string, bool> progressChange,
            bool preserveTempFolders, Action<VirtualHosts, string> updatePublicUrl)
            : base(log, host, data.mysqlport, data.mysqlpassword, CloudOperations.GetHostDatabaseNames(data, host),
                  executedDatabaseMapping, postOperations, messageDetail, cancelTokenSource, openDocument, initProgress,
                  progressChange, preserveTempFolders, updatePublicUrl)
        {
        }
    }
}
