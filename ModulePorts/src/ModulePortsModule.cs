/*
 * Exports a Prism module through MEF that takes the region manager by constructor injection and,
 * when Prism initializes it, registers the ports view with the shared content region.
 */
using System.ComponentModel.Composition;
using System.Windows;
using Infrastructure;
using ModulePorts.Views;
using Prism.Mef.Modularity;
using Prism.Modularity;
using Prism.Regions;

namespace ModulePorts
{
    [ModuleExport(typeof(ModulePortsModule))]
    public class ModulePortsModule : IModule
    {
        private IRegionManager _regionManager;

        [ImportingConstructor]
        public ModulePortsModule(IRegionManager regionManager)
        {
            _regionManager = regionManager;
        }

        #region IModule Members

        public void Initialize()
        {
            // Registering by type, not instance, lets the region create the view itself when it is
            // shown.
            _regionManager.RegisterViewWithRegion(RegionNames.ContentRegion, typeof(ViewPorts));
        }
        #endregion
    }
}
