using Infrastructure;
using Prism.Modularity;
using ModuleDynDNS.Views;
using Prism.Regions;
using ModuleDynDNS.ViewModels;
using System.ComponentModel.Composition;
using Prism.Mef.Modularity;

namespace ModuleDynDNS
{
    [ModuleExport(typeof(ModuleDynDNSModule))]
    public class ModuleDynDNSModule : IModule
    {
        IRegionManager _regionManager;

        [ImportingConstructor]
        public ModuleDynDNSModule(IRegionManager regionManager)
        {
            _regionManager = regionManager;
        }

        public void Initialize()
        {
            // Prism creates ViewDynDNS once ContentRegion exists, so this works whether or not the
            // shell has built that region yet.
            _regionManager.RegisterViewWithRegion(RegionNames.ContentRegion, typeof(ViewDynDNS));
        }
    }
}
