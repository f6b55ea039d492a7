using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace MAMPCore.Model
{
    /// <summary>
    /// Another name under which a host answers (table VirtualHostServerAlias). An edit is
    /// announced, so the host that holds the alias reports it as its own change.
    /// </summary>
    public class VirtualHostServerAlias : INotifyPropertyChanged
    {
        private string _serveralias;
        private bool _localnameresolution;
        private int _dnsprovider;

        public event PropertyChangedEventHandler PropertyChanged;

        [Key]
        public long id { get; set; }

        /// <summary>
        /// The id of the host (VirtualHosts.id).
        /// </summary>
        public long hostid { get; set; }

        public string serveralias
        {
            get { return _serveralias; }
            set { _serveralias = value; OnPropertyChanged("serveralias"); }
        }

        /// <summary>
        /// Whether the alias goes into the hosts file.
        /// </summary>
        public bool localnameresolution
        {
            get { return _localnameresolution; }
            set { _localnameresolution = value; OnPropertyChanged("localnameresolution"); }
        }

        /// <summary>
        /// The id of the dynamic DNS provider (DNSProviders.id), 0 for none.
        /// </summary>
        public int dnsprovider
        {
            get { return _dnsprovider; }
            set { _dnsprovider = value; OnPropertyChanged("dnsprovider"); }
        }

        public string GUID { get; set; }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
