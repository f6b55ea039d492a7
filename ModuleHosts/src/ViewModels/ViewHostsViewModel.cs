/*
 * Holds the host chosen for editing and relays host selections through an aggregator event. The
 * command publishes a host; this view model also subscribes to that event and assigns the host to
 * HostProperty, whose setter publishes it again and raises change notification.
 */
using MAMPCore.Model;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;

namespace ModuleHosts.ViewModels
{
    [Export(typeof(ViewHostsViewModel))]
    public class ViewHostsViewModel : BindableBase
    {
        private IEventAggregator myEventAggregator;
        private Infrastructure.Services.IModel _data;
        public Infrastructure.Services.IModel data
        {
            get { return _data; }
            set { _data = value; }
        }

        [ImportingConstructor]
        public ViewHostsViewModel(Infrastructure.Services.IModel data,IEventAggregator eventAggregator)
        {
            this.data = data;
            this.myEventAggregator = eventAggregator;
            // A generic command, so the bound command parameter arrives typed as the host to open.
            OpenHostsCommand = new DelegateCommand<VirtualHosts>(OpenHost);
            if(myEventAggregator !=null)
            {
            // The subscription is made only when an aggregator is supplied; every host published
            // on this event, by any publisher, becomes HostProperty.
            myEventAggregator.GetEvent<Infrastructure.Aggregators.OpenHostInEditorAgreggator>().Subscribe(x => HostProperty = x);}
        }

        private void OpenHost(VirtualHosts selectedhost)
        {
            // A null parameter, such as having no selection, publishes nothing.
            if (selectedhost != null)
            {
                System.Diagnostics.Debug.WriteLine(selectedhost.servername);
                myEventAggregator.GetEvent<Infrastructure.Aggregators.OpenHostInEditorAgreggator>().Publish(selectedhost);
            }
        }

        private VirtualHosts _hostProperty;
        public VirtualHosts HostProperty
        {
            get { return _hostProperty; }
            set
            {
                // This check ends the round trip: OpenHost publishes host A, the subscriber sets
                // A, which is new, so it is stored and published again; the subscriber then sets A
                // again, which now equals the stored value, so nothing more happens.
                if (value != _hostProperty)
                {
                    _hostProperty = value;
                    
                    myEventAggregator.GetEvent<Infrastructure.Aggregators.OpenHostInEditorAgreggator>().Publish(_hostProperty);
                    

                    // The name must match the property exactly, or bound views won't refresh.
                    OnPropertyChanged("HostProperty");
                    
                }
            }
        }

        
        ICommand _openHostsCommand;
        public ICommand OpenHostsCommand
        {
            get
            {
                return _openHostsCommand;
            }
            set
            {
                _openHostsCommand = value;
            }
        }
        
    }
}
