/*
 * Gives the control panel two commands. One raises an interaction request that asks the view to
 * show the hosts overview. The other looks up a host by server name in the shared model and asks
 * the window manager to open an editor window for it on a port chosen from the host's settings.
 * MEF supplies the model and the window manager through the importing constructor. The event
 * aggregator is a field import, so MEF fills it only after construction, and it is passed on to
 * each editor window.
 */
using Infrastructure.Services;
using MAMPCore.Utility;
using ZENVOFEN.Services;
using Prism.Commands;
using Prism.Events;
using Prism.Interactivity.InteractionRequest;
using Prism.Mvvm;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using System.Xml.Serialization;

namespace ZENVOFEN.ViewModels
{
    [Export(typeof(ControlPanelViewModel))]
	public partial class ControlPanelViewModel : BindableBase
	{
		#region Fields

		private readonly ICommand openHostsOverViewCommand;

		private readonly ICommand openEditorWindow;

        private IWindowManager manager;

        /// <summary>
        /// Filled by MEF after the constructor has run, so it is still null inside the constructor
        /// and is only read when a command executes.
        /// </summary>
        [Import]
        private IEventAggregator eventAggregator;

		#endregion Fields


		#region Properties

		public IModel otherdata { get; set; }
		
		public InteractionRequest<INotification> HostsOverviewViewRequest { get; private set; }

        #endregion


        #region Commands


        public ICommand OpenHostsOverViewCommand { get { return openHostsOverViewCommand; } }

		public ICommand OpenEditorWindow { get { return openEditorWindow; } }


        #endregion

        #region Constructors

        [ImportingConstructor]
		public ControlPanelViewModel(IModel data, IWindowManager manager)
		{
			otherdata = data;

			this.manager = manager;

			// The view's interaction trigger listens to this request and receives each
			// Notification raised through it.
			HostsOverviewViewRequest = new InteractionRequest<INotification>();

			openHostsOverViewCommand = new DelegateCommand(RaiseHostsOverviewRequest);

            // The generic command takes the host's server name as its command parameter.
            openEditorWindow = new DelegateCommand<string>(RaiseOpenEditorWindow);
            

		}

		#endregion Constructors


		#region Private methods

		void RaiseHostsOverviewRequest()
		{
			HostsOverviewViewRequest.Raise(new Notification { Content = "HostsOverview", Title = "Hosts Overview"});
		}

		/// <summary>
		/// Opens the editor of the host of that name, on the port its web server serves it on (as
		/// the control panel's editor button does).
		/// </summary>
		void RaiseOpenEditorWindow(string servername)
		{
			// If several hosts share the name, the first one in the collection is used.
			var host = otherdata.HostsCollection.FirstOrDefault(x => x.servername == servername);
			// An unknown server name opens nothing.
			if (host == null) return;
			// Apache hosts use sslport or apacheport. For nginx hosts the branch below overrides
			// this with the nginx ports; for example, an nginx host with SSL ends up on
			// NginxSSLport.
			int port = host.sslenabled ? otherdata.sslport : otherdata.apacheport;
			if (host.nginxserver)
			{
				port = host.sslenabled ? otherdata.NginxSSLport : otherdata.NginxPort;
			}
			manager.CreateWindow(typeof(Views.ViewEditor), host, port, eventAggregator);
		}

		#endregion Private methods
    }
}
