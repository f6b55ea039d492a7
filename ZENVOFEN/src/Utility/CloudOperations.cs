using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Dropbox.Api.Files;
using Infrastructure.Aggregators;
using Infrastructure.Services;
using Infrastructure.Utility;
using Logger;
using MAMPCore.Model;
using Prism.Events;

namespace ZENVOFEN.Utility
{
    /// <summary>
    /// Saves hosts to the cloud (Dropbox), loads, renames and deletes them there: the core's
    /// CloudOperations over the app's settings, with the app's events for what it finds.
    /// </summary>
    public class CloudOperations : MAMPCore.Utility.CloudOperations
    {
        private readonly IModel dataMAMP;

        private readonly IEventAggregator eventAggregator;

        private readonly Action<bool> changeActivateCloudOnUI;

        /// <summary>
        /// The handlers may be null. A host renamed on the cloud is published for its properties
        /// (CloudNameChangeUpdatePropsAggregator) unless hanlderUpdateVirtualHostProperty is set.
        /// </summary>
        public CloudOperations(LoggerToFile log, IModel data, VirtualHosts host, Action<bool> cloudLayerChangeState,
            Action<string, VirtualHosts> cloudLayerSetMessage, Action<int, VirtualHosts> progressInit,
            Action<int, VirtualHosts> progressChange, Action postMessage, Action<VirtualHosts, Metadata, int> saveMetaData,
            Action<List<HostCloudChange>> messageCloudChanges, IEventAggregator eventAggregator,
            Action<bool> changeActivateCloudOnUI = null, CancellationTokenSource cancelTokenSource = null)
            : base(log, new ModelCloudData(data), host, cloudLayerChangeState, cloudLayerSetMessage, progressInit,
                  progressChange, postMessage, saveMetaData, messageCloudChanges, cancelTokenSource)
        {
            this.dataMAMP = data;
            this.eventAggregator = eventAggregator;
            this.changeActivateCloudOnUI = changeActivateCloudOnUI;
            this.hanlderUpdateVirtualHostProperty = PublishNameOnCloud;
        }

        /// <summary>
        /// The name of the host's copy of the kind the settings choose (encrypted or not).
        /// </summary>
        public string GetCloudFileName(IModel data, VirtualHosts host)
        {
            return data.IsCloudEncrypted ? GetCloudFileNameEncrypted(host) : GetCloudFileNameNormal(host);
        }

        /// <summary>
        /// Logs in; a failed login turns the cloud off on the UI.
        /// </summary>
        public override async Task<string> LogToDropBox()
        {
            string token = await base.LogToDropBox();
            if (string.IsNullOrEmpty(token) && changeActivateCloudOnUI != null)
            {
                changeActivateCloudOnUI(false);
            }
            return token;
        }

        /// <summary>
        /// Looks for a copy of a new host on the cloud (a host saved from another computer under
        /// this name): when there is one, its file id is published for the host.
        /// </summary>
        public async Task<Metadata> CloudCheckForSpecificHostMetaData(VirtualHosts host, bool newHost)
        {
            Metadata metadata = await DoesFileExists("/" + GetCloudFileName(dataMAMP, host));
            if (metadata != null && metadata.IsFile && newHost && eventAggregator != null)
            {
                eventAggregator.GetEvent<CloudNewHostMetadataUpdateAggregator>().Publish(
                    new CloudChangeData { host = host, cloudFileId = metadata.AsFile.Id });
            }
            return metadata;
        }

        private void PublishNameOnCloud(VirtualHosts host, string newName)
        {
            if (eventAggregator != null)
            {
                eventAggregator.GetEvent<CloudNameChangeUpdatePropsAggregator>().Publish(
                    new CloudChangeData { host = host, newName = newName });
            }
        }

        /// <summary>
        /// The app's settings as the core's cloud work reads them.
        /// </summary>
        private class ModelCloudData : MAMPCore.Utility.ICloudData
        {
            private readonly IModel data;

            public ModelCloudData(IModel data)
            {
                this.data = data;
            }

            public bool IsCloudActive => data.ActivateCloud;

            public bool IsUploading => data.IsCloudWorking;

            public bool IsCloudEncrypted => data.IsCloudEncrypted;

            public string CloudEncryptionKey => data.CloudEncryptionKey;

            public IEnumerable<VirtualHosts> HostsCollection => data.HostsCollection;

            /// <summary>
            /// The databases of the host and those mapped to it.
            /// </summary>
            public List<string> GetHostDatabaseNames(VirtualHosts host)
            {
                return CloudOperations.GetHostDatabaseNames(data, host);
            }
        }

        /// <summary>
        /// The names of the host's databases and of those mapped to it.
        /// </summary>
        internal static List<string> GetHostDatabaseNames(IModel data, VirtualHosts host)
        {
            var mapped = data.DatabasesMapperCollection.Where(x => x.guid_virtualhost == host.GUID).Select(x => x.guid_database).ToList();
            return data.DatabasesCollection
                .Where(x => x.virtualhostguid == host.GUID || mapped.Contains(x.GUID))
                .Select(x => x.name).Where(x => !string.IsNullOrEmpty(x)).Distinct().ToList();
        }
    }
}
