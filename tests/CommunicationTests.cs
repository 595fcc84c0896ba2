/*
 * Drives the communication settings view model the way the Physical tab builds it. It checks the
 * model's IP validation, and checks that the chosen network redundancy is written to the SCL
 * object and read back from it. PhysicalTab hands the tab's LCCH lists to the view model and
 * subscribes the tab's SaveLCCHSettings to DataUpdated, so the tab saves its LCCH settings each
 * time the model reports an update. Errors land in the test message box registered before anything
 * else.
 */
using System.Collections.Generic;
using Components.Communication.Util;
using Components.IEC61850.Util;
using DR60Configurator.ViewModel;
using Xunit;
using CommunicationModel = Components.Communication.Model.Communication;
using CommunicationViewModel = Components.Communication.ViewModel.CommunicationViewModel;

namespace Tests
{
    [Collection("ui services")]
    public class CommunicationTests
    {
        /// <summary>
        /// The Physical tab as TabCommunicationUserControl joins it: Components.Communication's view model with the LCCH lists
        /// </summary>
        private static CommunicationViewModel PhysicalTab(TabCommunicationViewModel tab)
        {
            // The view model is built from the tab's current SCL object, so calling PhysicalTab
            // again after a save starts from the saved values.
            var communication = new CommunicationViewModel(tab.GetSCLObject(), tab.GetDefaultSCLObject(), tab.HasPRP, tab.HasFailover, false, "SUB02");
            communication.SetLCCH(NetworkRedundancyType.None, tab.NoNetworkRedundancyLCCHs());
            // Failover and PRP share one redundancy list, while None gets its own.
            foreach (var type in new List<NetworkRedundancyType> { NetworkRedundancyType.FailOver, NetworkRedundancyType.PRP })
                communication.SetLCCH(type, tab.Redundancy_LCCHs());
            // Every DataUpdated raised by the view model makes the tab save its LCCH settings.
            communication.DataUpdated += (s, e) => tab.SaveLCCHSettings();
            return communication;
        }

        [Fact]
        public void EthernetSettingsAreValidatedAndRedundancyIsSavedInThePrivateSection()
        {
            var box = TestMessageBox.Register();
            ViewModelTests.NewConfiguration(box);
            var tab = new TabCommunicationViewModel();
            var communication = PhysicalTab(tab);
            Assert.True(communication.IsNetworkRedundancyEnabled);

            communication.IpEthernet1 = "10.1.2.3";
            communication.NetworkMask1 = "255.255.255.0";
            communication.IpGateway1 = "10.1.3.1";
            communication.OkCommand.Execute(null);
            Assert.Equal(Components.Communication.Properties.Resources.The_default_gateway_is_not_on_the_same_network_that_is_defined_by_the_IP_Address_and_subnet_mask, Assert.Single(box.Errors));

            communication.IpGateway1 = "10.1.2.1";
            communication.NetworkRedundancy = (int)NetworkRedundancyType.PRP;
            communication.OkCommand.Execute(null);
            Assert.Single(box.Errors);

            // Redundancy is read back from the BSE logical device in the SCL object. A fresh view
            // model built from the same tab must then show the saved IP and PRP.
            var scl = tab.GetSCLObject();
            Assert.Equal(NetworkRedundancyType.PRP, CommunicationModel.GetNetworkRedundancy(SCLObjectManagerBase.GetLDevice("BSE", scl), scl));
            communication = PhysicalTab(tab);
            Assert.Equal("10.1.2.3", communication.IpEthernet1);
            Assert.Equal((int)NetworkRedundancyType.PRP, communication.NetworkRedundancy);

            // Switching to Failover on the rebuilt view model shows that a later save overwrites
            // the stored redundancy.
            communication.NetworkRedundancy = (int)NetworkRedundancyType.Failover;
            communication.OkCommand.Execute(null);
            Assert.Equal(NetworkRedundancyType.Failover, CommunicationModel.GetNetworkRedundancy(SCLObjectManagerBase.GetLDevice("BSE", scl), scl));
        }
    }
}
