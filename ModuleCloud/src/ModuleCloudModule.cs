/*
 * Plugs the cloud screen into the shell: MEF exports the module and injects the shared region
 * manager, then Prism calls Initialize.
 */
using ModuleCloud.Views;
using Prism.Modularity;
using Prism.Mef.Modularity;
using Prism.Regions;
using System.ComponentModel.Composition;
using Infrastructure;

namespace ModuleCloud {

    [ModuleExport(typeof(ModuleCloudModule))]
    public class ModuleCloudModule : IModule {
        private IRegionManager _regionManager;

        [ImportingConstructor]
        public ModuleCloudModule(IRegionManager regionManager) {
            _regionManager = regionManager;
        }

        /// <summary>
        /// Registration is by view type, so the region itself creates ViewCloud when the region is
        /// built.
        /// </summary>
        public void Initialize() {
            // Register view to region
            this._regionManager.RegisterViewWithRegion(RegionNames.ContentRegion, typeof(ViewCloud));
        }

    }
}
