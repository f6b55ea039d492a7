// Stand-in for Prism.Mef's bootstrapper: composes the catalogue into a container that also
// exports the event aggregator, region manager and module manager, makes and shows the shell,
// then initialises every exported module.
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Windows;
using Prism.Events;
using Prism.Modularity;
using Prism.Mvvm;
using Prism.Regions;

namespace Prism.Mef
{
    public abstract class MefBootstrapper
    {
        protected AggregateCatalog AggregateCatalog { get; set; }

        protected CompositionContainer Container { get; set; }

        protected DependencyObject Shell { get; set; }

        protected virtual void ConfigureAggregateCatalog()
        {
            AggregateCatalog = new AggregateCatalog();
        }

        protected abstract DependencyObject CreateShell();

        protected virtual void InitializeShell()
        {
        }

        public void Run()
        {
            ConfigureAggregateCatalog();
            Container = new CompositionContainer(AggregateCatalog);

            var moduleManager = new Modularity.MefModuleManager(() => Container.GetExportedValues<IModule>());
            var batch = new CompositionBatch();
            batch.AddExportedValue<IEventAggregator>(new EventAggregator());
            batch.AddExportedValue<IRegionManager>(new RegionManager(GetExportedValue));
            batch.AddExportedValue<IModuleManager>(moduleManager);
            batch.AddExportedValue(Container);
            Container.Compose(batch);
            ViewModelLocator.ViewModelFactory = GetExportedValue;

            Shell = CreateShell();
            if (Shell != null)
            {
                Application.Current.MainWindow = Shell as Window;
                InitializeShell();
            }
            moduleManager.Run();
        }

        // A type exported under its own contract comes from the container, any other is made plainly.
        private object GetExportedValue(Type type)
        {
            var export = Container.GetExports(type, null, null).FirstOrDefault();
            return export != null ? export.Value : Activator.CreateInstance(type);
        }
    }
}

namespace Prism.Mef.Modularity
{
    /// <summary>Exports a module class as an IModule for the bootstrapper to initialise.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class ModuleExportAttribute : ExportAttribute
    {
        public ModuleExportAttribute(Type moduleType) : base(typeof(IModule))
        {
        }
    }

    public class MefModuleManager : IModuleManager
    {
        private readonly Func<System.Collections.Generic.IEnumerable<IModule>> modules;

        public MefModuleManager(Func<System.Collections.Generic.IEnumerable<IModule>> modules) { this.modules = modules; }

        public void Run()
        {
            foreach (var module in modules()) module.Initialize();
        }
    }
}
