/*
 * A Prism module found through its MEF export: the container injects the region manager, and
 * Initialize ties the editor settings view to the content region.
 */
using Prism.Modularity;
using Prism.Regions;
using System.Windows;
using Infrastructure;
using System.ComponentModel.Composition;
using Prism.Mef.Modularity;
using ModuleEditorSettings.Views;

namespace ModuleEditorSettings
{
    [ModuleExport(typeof(ModuleEditorSettingsModule))]
    public class ModuleEditorSettingsModule : IModule
    {
        private IRegionManager _regionManager;

        [ImportingConstructor]
        public ModuleEditorSettingsModule(IRegionManager regionManager)
        {
            _regionManager = regionManager;
        }

        public void Initialize()
        {
            // Registering a type rather than an instance lets the region resolve the view from the
            // container once the region exists.
            _regionManager.RegisterViewWithRegion(RegionNames.ContentRegion, typeof(ViewEditorSettings));
        }
    }
}
