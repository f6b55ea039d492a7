// The main app's Prism events: what the shared model, the modules and the control panel publish
// and subscribe to. Each payload is what the publishers pass and the subscribers take; an event
// without a payload is a plain PubSubEvent.
using Infrastructure.Model;
using Infrastructure.Utility;
using MAMPCore.Model;
using Prism.Events;

namespace Infrastructure.Aggregators
{
    /// <summary>
    /// Prism looks an event up by its class, so the publisher and the subscriber must name this
    /// exact class. A subscriber on a different class gets nothing, and publishing with no
    /// subscriber raises no error.
    /// </summary>
    public class AddAliasAggregator : PubSubEvent<VirtualHosts> { }

    /// <summary>
    /// The payload is object: subscribers cast it, and a wrong type shows up only at run time.
    /// </summary>
    public class AddAssetAggregator : PubSubEvent<object> { }

    public class AddCloudMetadataForHostAggregator : PubSubEvent<VirtualHosts> { }

    public class AddExtraAggregator : PubSubEvent<VirtualHosts> { }

    public class AddNewDatabaseAggregator : PubSubEvent<VirtualHosts> { }

    public class AddNewHostAggregator : PubSubEvent<VirtualHosts> { }

    /// <summary>
    /// Carries no payload; subscribers take no argument.
    /// </summary>
    public class CancelRemoteOperationAggregator : PubSubEvent { }

    /// <summary>
    /// ResolveNameOfHostOnCloud publishes this with the host exactly as passed.
    /// </summary>
    public class ChangeFileNameOnCloudAggregator : PubSubEvent<VirtualHosts> { }

    public class CheckNewHostServerActiveAggregator : PubSubEvent<VirtualHosts> { }

    public class ChooseDocumentRootAgreggator : PubSubEvent<VirtualHosts> { }

    public class ChooseEditorRootAggregator : PubSubEvent<VirtualHosts> { }

    public class CloudActiveChangedAggregator : PubSubEvent { }

    public class CloudCancelOperationAggregator : PubSubEvent { }

    public class CloudDeleteAgreggator : PubSubEvent<VirtualHosts> { }

    public class CloudEncryptionCloudChangedAggregator : PubSubEvent { }

    public class CloudEncryptionSetAggregator : PubSubEvent { }

    public class CloudLoadAgreggator : PubSubEvent<VirtualHosts> { }

    public class CloudLoadDesktopAgreggator : PubSubEvent<VirtualHosts> { }

    public class CloudNameChangeUpdatePropsAggregator : PubSubEvent<CloudChangeData> { }

    public class CloudNewHostMetadataUpdateAggregator : PubSubEvent<CloudChangeData> { }

    public class CloudSaveAgreggator : PubSubEvent<VirtualHosts> { }

    public class CloudSaveDesktopAgreggator : PubSubEvent<VirtualHosts> { }

    public class CloudWorkingVirtualHostAggregator : PubSubEvent { }

    public class DatabaseAddAggregator : PubSubEvent<Databases> { }

    public class DatabaseAddMapperAggregator : PubSubEvent<Databases> { }

    public class DatabaseRemoveAggregator : PubSubEvent<Databases> { }

    public class DetectRemoteHostAggregator : PubSubEvent<VirtualHosts> { }

    public class EditorZoomInAggregator : PubSubEvent { }

    public class EditorZoomOutAggregator : PubSubEvent { }

    public class EditorZoomResetAggregator : PubSubEvent { }

    public class EnableAllWarningsAggregator : PubSubEvent { }

    /// <summary>
    /// The model publishes this on every assignment to GeneralWorkingState, even when the value
    /// does not change.
    /// </summary>
    public class GeneralWorkingStateAggregator : PubSubEvent<bool> { }

    public class ImportRemoteHostAggregator : PubSubEvent<VirtualHosts> { }

    public class OpenBridatiaViewerStoresPagesAggregator : PubSubEvent { }

    public class OpenEmailUrlOnSystemAggreagtor : PubSubEvent<string> { }

    public class OpenExtraAdminInBrowserAggregator : PubSubEvent<PackageInstalled> { }

    public class OpenExtraInBrowserAggregator : PubSubEvent<PackageInstalled> { }

    public class OpenHostInBrowserAggregator : PubSubEvent<Browser> { }

    public class OpenHostInEditorAgreggator : PubSubEvent<VirtualHosts> { }

    public class OpenHostInWebBrowserAgreggator : PubSubEvent<VirtualHosts> { }

    public class OpenLogAggregator : PubSubEvent<LogOpenType> { }

    public class OpenMampViewerStoresPagesAggregator : PubSubEvent { }

    public class OpenPhpInfoAggregator : PubSubEvent<VirtualHosts> { }

    public class OpenUrlDefaultBrowserAggregator : PubSubEvent<string> { }

    public class OpenUrlInBrowserAggregator : PubSubEvent<string> { }

    public class OpenWithDefaultImageAppAggregator : PubSubEvent<object> { }

    public class OpenWithDefaultMovieAppAggregator : PubSubEvent<object> { }

    public class OpenWithDefaultPDFAppAggregator : PubSubEvent<object> { }

    public class OpenWithDefaultTextAppAggregator : PubSubEvent<object> { }

    public class OverviewOpenHostInEditorAggregator : PubSubEvent<VirtualHosts> { }

    public class ProcessModeInformationAggreagtor : PubSubEvent<ServersStartTypeChange> { }

    public class PublishRemoteHostAggregator : PubSubEvent<VirtualHosts> { }

    public class RecentHostsCollectionChangedAggregator : PubSubEvent { }

    /// <summary>
    /// SelectedRecentHost publishes this only for a non-null host.
    /// </summary>
    public class RecentVirtualHostSelectionChangedAggregator : PubSubEvent<RecentVirtualHost> { }

    public class RemoteCopyServerAggregator : PubSubEvent<VirtualHosts> { }

    public class RemoveAliasAggregator : PubSubEvent<VirtualHostServerAlias> { }

    public class RemoveAssetAgreggator : PubSubEvent<Assets> { }

    public class RemoveDatabaseAggregator : PubSubEvent<Databases> { }

    public class RemoveInstalledPackageAggregator : PubSubEvent<PackageInstalled> { }

    public class RemoveVirtualhostAgreggator : PubSubEvent<VirtualHosts> { }

    public class ResetLayoutsAggregator : PubSubEvent { }

    /// <summary>
    /// SelectedVirtualHost publishes this only once finishedInitializationForRecentHosts is true,
    /// and never with null.
    /// </summary>
    public class SelectHostInUIEventAggregator : PubSubEvent<VirtualHosts> { }

    /// <summary>
    /// The payload may be null; subscribers have to handle that case.
    /// </summary>
    public class SelectViewAggregator : PubSubEvent<SelectViewType?> { }

    public class SelectVirtualHostAggregator : PubSubEvent<VirtualHosts> { }

    public class SetLastTableSelectedStateAggregator : PubSubEvent<bool> { }

    public class ShowCloudChangeNameAggregator : PubSubEvent<VirtualHosts> { }

    public class ShowDocumentRootShellAggregator : PubSubEvent<VirtualHosts> { }

    public class ShowEditorRootAggregator : PubSubEvent<VirtualHosts> { }

    public class ShowTextInViewerAgreggator : PubSubEvent<string> { }

    /// <summary>
    /// The toggle payload is a bool?, so subscribers must handle null as well as true and false.
    /// </summary>
    public class ToggleApacheServerAggregator : PubSubEvent<bool?> { }

    public class ToggleDynDNSServerAggregator : PubSubEvent<bool?> { }

    public class ToggleMemcachedServerAggregator : PubSubEvent<bool?> { }

    public class ToggleMySQLServerAggregator : PubSubEvent<bool?> { }

    public class ToggleNginxServerAggregator : PubSubEvent<bool?> { }

    public class ToggleSMTPServerAggregator : PubSubEvent<bool?> { }

    public class ValidateRemoteCredentialsAggregator : PubSubEvent<VirtualHosts> { }
}
