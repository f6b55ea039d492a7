/*
 * Configures Prism's MEF startup for the control panel. The base bootstrapper's run sequence calls
 * ConfigureAggregateCatalog to collect the assemblies whose exports the container can compose. It
 * then calls CreateShell to resolve the main view from that container, and InitializeShell to
 * display it. The shell and every module resolve only if their assemblies were added to the
 * catalog first. Each step writes log entries that trace how far startup got.
 */
using MAMPCore.Utility;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Windows;
using Prism.Mef;
using Prism.Modularity;
using ZENVOFEN.Properties;
using Infrastructure.Services;
using ZENVOFEN.Views;
using ModuleHosts;
using ModuleApache;
using ModuleMySQL;
using ModulePHP;
using ModulePython;
using ModulePerl;
using ModuleRuby;
using ModuleNginx;
using ModuleEditorSettings;
using ModulePorts;
using ModulesSMTP;
using ModuleDynDNS;
using ModuleMemcached;
using ModuleCloud;

namespace ZENVOFEN
{
    public class Bootstrapper : MefBootstrapper
    {
        
        /// <summary>
        /// The container is built from the aggregate catalog, so exactly one ControlPanel export
        /// must exist among the added assemblies. MEF throws if it finds none or several.
        /// </summary>
        protected override DependencyObject CreateShell()
        {
            SimpleLogger.Add2LogDirectly("CreateShell:  before");

            return this.Container.GetExportedValue<ControlPanel>();
        }

        /// <summary>
        /// Shows Application.MainWindow rather than the Shell property, so it relies on the shell
        /// already being the main window. WPF assigns that to the first Window created.
        /// </summary>
        protected override void InitializeShell()
        {

            SimpleLogger.Add2LogDirectly("InitializeShell:  before");
            App.Current.MainWindow.Show();

            SimpleLogger.Add2LogDirectly("InitializeShell:  after");
        }

        protected override void ConfigureAggregateCatalog()
        {
           SimpleLogger.Add2LogDirectly("ConfigureAggregateCatalog:  before");
            // Keeps whatever catalogs the base bootstrapper sets up, and appends the application's
            // own after them.
            base.ConfigureAggregateCatalog();
            SimpleLogger.Add2LogDirectly("Aggregatecatalog:  ConfigureAggregateCatalog");

            // Each AssemblyCatalog exposes every export in the assembly that contains the given
            // type. This one is the application's own assembly, where the shell is looked up.
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(Bootstrapper).Assembly));
            SimpleLogger.Add2LogDirectly("Aggregatecatalog:  Bootstrapper");
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(IModel).Assembly));
            SimpleLogger.Add2LogDirectly("Aggregatecatalog:  IModel");



            // Adds one catalog per module assembly. A module whose assembly is not added here is
            // never discovered, and adding the same assembly twice would duplicate its exports.
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(ModuleHostsModule).Assembly));

            SimpleLogger.Add2LogDirectly("Aggregatecatalog:  ModuleHostsModule");
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(ModuleApacheModule).Assembly));

            SimpleLogger.Add2LogDirectly("Aggregatecatalog:  ModuleApacheModule");
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(ModuleMySQLModule).Assembly));
            SimpleLogger.Add2LogDirectly("Aggregatecatalog:  ModuleMySQLModule");
           AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(ModulePHPModule).Assembly));
            SimpleLogger.Add2LogDirectly("Aggregatecatalog:  ModulePHPModule");
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(ModulePythonModule).Assembly));
            SimpleLogger.Add2LogDirectly("Aggregatecatalog:  ModulePythonModule");
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(ModulePerlModule).Assembly));
            SimpleLogger.Add2LogDirectly("Aggregatecatalog:  ModulePerlModule");
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(ModuleRubyModule).Assembly));
            SimpleLogger.Add2LogDirectly("Aggregatecatalog:  ModuleRubyModule");
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(ModuleNginxModule).Assembly));
            SimpleLogger.Add2LogDirectly("Aggregatecatalog:  ModuleNginxModule");
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(ModuleEditorSettingsModule).Assembly));
            SimpleLogger.Add2LogDirectly("Aggregatecatalog:  ModuleEditorSettingsModule");
           AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(ModulePortsModule).Assembly));
            SimpleLogger.Add2LogDirectly("Aggregatecatalog:  ModulePortsModule");
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(ModuleSMTPModule).Assembly));
            SimpleLogger.Add2LogDirectly("Aggregatecatalog:  ModuleSMTPModule");
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(ModuleDynDNSModule).Assembly));
            SimpleLogger.Add2LogDirectly("Aggregatecatalog:  ModuleDynDNSModule");
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(ModuleMemcachedModule).Assembly));
            SimpleLogger.Add2LogDirectly("Aggregatecatalog:  ModuleMemcachedModule");
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(ModuleCloudModule).Assembly));
            SimpleLogger.Add2LogDirectly("Aggregatecatalog:  ModuleCloudModule");
            // Marks that every catalog has been appended; the container is composed from them
            // afterwards.
            SimpleLogger.Add2LogDirectly("Aggregatecatalog:  finished");
        }
    }
}
