/*
 * Wraps one NetworkObject as a table row and reads and writes its five strings directly, so edits
 * through the row change the object passed to the constructor.
 */
using Components.Base.ViewModel;
using Components.IPRecoveryTool.Objects;

namespace Components.IPRecoveryTool.ViewModel
{
    public class RowNetworkViewModel : ControlViewModelBase
    {
        #region Fields
        private NetworkObject Data;
        #endregion

        #region Properties
        public string MacAddress
        {
            // Getters read straight from Data, so the row shows whatever the NetworkObject
            // currently holds.
            get => Data.MacAddress;
            set
            {
                // Each setter writes and raises PropertyChanged only when the value differs by
                // string equality; the other four properties follow the same pattern.
                if(value != Data.MacAddress)
                {
                    Data.MacAddress = value;
                    RaisePropertyChanged("MacAddress");
                }
            }
        }

        public string IpAddress
        {
            get => Data.IpAddress;
            set
            {
                if (value != Data.IpAddress)
                {
                    Data.IpAddress = value;
                    RaisePropertyChanged("IpAddress");
                }
            }
        }

        public string NetworkMask
        {
            get => Data.NetworkMask;
            set
            {
                if (value != Data.NetworkMask)
                {
                    Data.NetworkMask = value;
                    RaisePropertyChanged("NetworkMask");
                }
            }
        }

        public string Broadcast
        {
            get => Data.Broadcast;
            set
            {
                if (value != Data.Broadcast)
                {
                    Data.Broadcast = value;
                    RaisePropertyChanged("Broadcast");
                }
            }
        }

        public string Gateway
        {
            get => Data.Gateway;
            set
            {
                if (value != Data.Gateway)
                {
                    Data.Gateway = value;
                    RaisePropertyChanged("Gateway");
                }
            }
        }
        #endregion

        #region Constructor
        public RowNetworkViewModel(NetworkObject data)
        {
            // The object is kept by reference, not copied; a null data makes every getter throw.
            this.Data = data;
        }
        #endregion

    }
}
