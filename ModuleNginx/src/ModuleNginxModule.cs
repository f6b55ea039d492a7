/*
 * A Prism module discovered through its MEF export; when Prism initializes it, it registers the
 * ViewNginx view type with the content region.
 */
using Infrastructure;
using Infrastructure.Services;
using Prism.Mef.Modularity;
using Prism.Modularity;
using Prism.Regions;
using System.ComponentModel.Composition;
using Prism;

using ModuleNginx.Views;

namespace ModuleNginx
{
    [ModuleExport(typeof(ModuleNginxModule))]
    public class ModuleNginxModule : IModule
    {
        private IRegionManager _regionManager;
    
        [ImportingConstructor]
        public ModuleNginxModule(IRegionManager regionManager)
        {
            this._regionManager = regionManager;
        }

        public void Initialize()
        {
            // Registering by type lets Prism create the view when the content region is shown,
            // rather than building it here.
            _regionManager.RegisterViewWithRegion(RegionNames.ContentRegion, typeof(Views.ViewNginx));
        }
    }
}
