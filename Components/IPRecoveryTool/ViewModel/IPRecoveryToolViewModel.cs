/*
 * Backs the device table. Column labels come from resources, boolean flags say which columns to
 * show, and Rows holds one RowNetworkViewModel per discovered device. SetData replaces the whole
 * table at once from a list such as the one ProcessMessages returns.
 */
using Components.Base.ViewModel;
using Components.IPRecoveryTool.Objects;
using Components.IPRecoveryTool.Properties;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Components.IPRecoveryTool.ViewModel
{
    public class IPRecoveryToolViewModel : ControlViewModelBase
    {
        #region Fields
        private ObservableCollection<RowNetworkViewModel> rows;
        #endregion

        #region Labels
        public string MacAddressLabel => Resources.Mac_Address;
        public string IpAddressLabel => Resources.IP_Address;
        public string NetworkMaskLabel => Resources.Network_Mask;
        public string BroadcastLabel => Resources.Broadcast;
        public string GatewayLabel => Resources.Gateway;
        #endregion

        #region Labels Visualization
        private bool macAddressVisibility = true;
        /// <summary>
        /// These visibility setters raise no PropertyChanged, unlike Rows.
        /// </summary>
        public bool MacAddressVisibility { get => macAddressVisibility; set => macAddressVisibility = value; }
        private bool ipAddressVisibility = true;
        public bool IpAddressVisibility { get => ipAddressVisibility; set => ipAddressVisibility = value; }
        private bool networkMaskVisibility = true;
        public bool NetworkMaskVisibility { get => networkMaskVisibility; set => networkMaskVisibility = value; }
        private bool broadcastVisibility = true;
        public bool BroadcastVisibility { get => broadcastVisibility; set => broadcastVisibility = value; }
        private bool gatewayVisibility = true;
        public bool GatewayVisibility { get => gatewayVisibility; set => gatewayVisibility = value; }
        #endregion

        #region Table data
        public ObservableCollection<RowNetworkViewModel> Rows
        {
            get => rows;
            set
            {
                // A null assignment is ignored, so Rows keeps its previous collection and raises
                // no change.
                if (value != null)
                {
                    rows = value;
                    RaisePropertyChanged("Rows");
                }
            }
        }
        #endregion

        #region Methods
        public void SetData(List<NetworkObject> data)
        {
            // A new collection is built rather than the old one cleared, and assigning it through
            // Rows raises PropertyChanged so the view rebinds; an empty list gives an empty table,
            // and a null list throws in the foreach.
            rows = new ObservableCollection<RowNetworkViewModel>();
            foreach (NetworkObject item in data)
            {
                rows.Add(new RowNetworkViewModel(item));
            }
            this.Rows = rows;
        }
        #endregion
    }
}
