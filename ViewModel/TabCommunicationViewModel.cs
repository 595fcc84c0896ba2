/*
 * Backs the communication tab by giving child views access to the active configuration, freshly
 * loaded default configurations, DNP3 and external-reference settings, and version-dependent
 * feature flags. CheckConfiguration adjusts the rest of the configuration to the current
 * redundancy type. In Failover it moves a PTP time source to the internal clock. In Failover or
 * PRP it moves the first eth1 sampled-value stream to eth0, informing the user each time. GetLCCHs
 * builds the LCCH nodes for a given redundancy type in a scratch copy of the default
 * configuration.
 */
using Components.Base.ViewModel;
using Components.Communication.Model;
using Components.Communication.Util;
using Components.DNP3.Model;
using Components.GOOSE.Model;
using Components.IEC61850.Util;
using DR60Configurator.Model;
using DR60Configurator.Util;
using DR60Configurator.Util.Properties;
using IEC61850.SCL;
using OpenSCL;
using Services;
using Constants = DR60Configurator.Util.Constants;
using Communication = Components.Communication.Model.Communication;

namespace DR60Configurator.ViewModel
{
    public class TabCommunicationViewModel : ControlViewModelBase
    {
        public string CommunicationLabel { get { return Resources.Communication; } }
        public string PhysicalLabel { get { return Resources.Physical; } }
        public string DatasetsLabel { get { return Resources.Datasets; } }
        public string GOOSEPublisherLabel { get { return Resources.GOOSE_Publisher; } }
        public string GOOSESubscriberLabel { get { return Resources.GOOSE_Subscriber; } }
        public string ReportsLabel { get { return Resources.Reports; } }
        public string PMUCommunicationLabel { get { return Resources.PMU_Communication; } }
        public string DNP3Label { get { return Components.LanguageResources.Properties.Resources.DNP3; } }

        public tLDevice GetDevice(string ldInst)
        {
            // Returns null when no configuration is loaded instead of dereferencing it.
            if (Parameters.ActiveConfiguration == null)
                return null;
            return Parameters.ActiveConfiguration.GetLDevice(ldInst);
        }
        public tServiceConfReportControl GetConfReportControl()
        {
            return Parameters.DefaultConfiguration.ConfReportControl();
        }

        public tLN[] NoNetworkRedundancyLCCHs()
        {
            // default(NetworkRedundancyType) is the enum's zero value.
            return GetLCCHs(default(NetworkRedundancyType));
        }

        public tLN[] Redundancy_LCCHs()
        {
            return GetLCCHs(NetworkRedundancyType.Failover);
        }

        public Object GetSCLObject()
        {
            return Parameters.ActiveConfiguration.SCLObject;
        }

        public Object GetDefaultSCLObject()
        {
            // Each call parses the default ICD file again, so every caller gets its own object to
            // modify.
            Configuration config = new Configuration(Constants.DEFAULT_ICD_FILE);
            return config.SCLObject;
        }

        public DNP3Configuration GetDnp3Configuration()
        {
            return Parameters.ActiveDNP3Config;
        }

        public ExternalReference GetExternalReference()
        {
            return Parameters.ActiveExternalReferences;
        }

        public bool SupportSubNetworkName()
        {
            return Parameters.ActiveDriver.SupportSubNetworkName;
        }

        public int AllowedDatasetMaxAttributes { get { return Parameters.DefaultConfiguration.AllowedDatasetMaxAttributes; } }

        public int AllowedDatasetMaxNumber { get { return Parameters.DefaultConfiguration.AllowedDatasetMaxNumber; } }

        public void UpdateStatus()
        {
            // Only flags the configuration as needing a save; nothing is written here.
            Parameters.MustSave = true;
        }

        public void RaisePropertiesChanged()
        {
            // Lets callers refresh the PMU tab visibility after the state read by
            // PMU.IsEnabledByCortec may have changed.
            RaisePropertyChanged("IsPMUCommunicationTabVisible");
        }

        public bool IsPMUCommunicationTabVisible
        {
            get
            {
                return PMU.IsEnabledByCortec();
            }
        }

        public bool HasPRP
        {
            get
            {
                // Decimal comparison: version 2.3 gives false and 2.4 gives true, while
                // HasFailover below is already true for anything above 2.2.
                return Parameters.ConfigVersion > 2.3m;
            }
        }

        public bool HasFailover
        {
            get
            {
                return Parameters.ConfigVersion > 2.2m;
            }
        }

        public void SaveLCCHSettings()
        {
            // The redundancy type is read from the BSE device of the active SCL object, and the
            // driver writes matching LCCH settings into that object, with a freshly loaded default
            // as the second argument.
            Object currentObject = GetSCLObject();
            IEC61850.SCL.tLDevice bseDevice = SCLObjectManagerBase.GetLDevice("BSE", currentObject);
            NetworkRedundancyType type = Communication.GetNetworkRedundancy(bseDevice, currentObject);
            Parameters.ActiveDriver.SaveLCCHSettings(currentObject, GetDefaultSCLObject(), type);
        }

        public void CheckConfiguration()
        {
            IEC61850.SCL.tLDevice bseDevice = SCLObjectManagerBase.GetLDevice("BSE", Parameters.ActiveConfiguration.SCLObject);
            NetworkRedundancyType type = Communication.GetNetworkRedundancy(bseDevice, Parameters.ActiveConfiguration.SCLObject);

            // The time source is checked through a separate Synchronization instance and saved
            // directly; the message only reports the change afterwards.
            if (type == Components.Communication.Util.NetworkRedundancyType.Failover)
            {
                Synchronization sync = new Synchronization();
                sync.LoadTimeSource();
                if(sync.TimeSource == (int)Parameters.TimeProtocolType.PTP)
                {
                    sync.TimeSource = (int)Parameters.TimeProtocolType.INTERNAL_CLOCK;
                    sync.SaveTimeSource();
                    GetService<IMessageBoxService>().ShowInfoMessage(string.Format("{0}\n{1}", Resources.The_synchronization_time_source_will_be_changed_to_Internal_Clock, Resources.Please_check_the_synchronization_configuration));
                }

                // IsMulticastStream also rewrites the stream's interface, so this message reports
                // a change already made.
                if (IsMulticastStream(bseDevice))
                {
                    GetService<IMessageBoxService>().ShowInfoMessage(string.Format("{0}\n{1}", Components.LanguageResources.Properties.Resources.In_Failover_mode_a_multicast_stream_of_PMU_uses_the_active_Ethernet_port, Components.LanguageResources.Properties.Resources.The_PMU_configuration_was_updated));
                }
            }
            else if (type == Components.Communication.Util.NetworkRedundancyType.PRP)
            {
                // PRP runs the same rewrite and differs from Failover only in its message.
                if (IsMulticastStream(bseDevice))
                {
                    GetService<IMessageBoxService>().ShowInfoMessage(string.Format("{0}\n{1}", Components.LanguageResources.Properties.Resources.In_PRP_mode_a_multicast_stream_of_PMU_uses_both_Ethernet_ports, Components.LanguageResources.Properties.Resources.The_PMU_configuration_was_updated));
                }
            }
        }
        private bool IsMulticastStream(IEC61850.SCL.tLDevice bseDevice)
        {
            // Scans the sampled-value controls of the BSE LN0. The first whose interface is eth1,
            // compared through ToLower, is switched to eth0 and true is returned at once, so at
            // most one control changes per call.
            if ((bseDevice.LN0 != null) && (((IEC61850.SCL.tLN0)bseDevice.LN0).SampledValueControl != null))
            {
                foreach (tSampledValueControl item in ((IEC61850.SCL.tLN0)bseDevice.LN0).SampledValueControl)
                {
                    if (item.networkInterface.ToLower() == "eth1")
                    {
                        item.networkInterface = "eth0";
                        return true;
                    }
                }
            }
            return false;
        }

        private tLN[] GetLCCHs(NetworkRedundancyType type)
        {
            // Both objects come from the default ICD file; the driver receives the first and the
            // second as its two SCL arguments, and the active configuration is not passed in.
            Configuration config = new Configuration(Constants.DEFAULT_ICD_FILE);
            Configuration default_config = new Configuration(Constants.DEFAULT_ICD_FILE);
            // A false result from the driver yields an empty array rather than null.
            if (Parameters.ActiveDriver.SaveLCCHSettings(config.SCLObject, default_config.SCLObject, type) == false)
            {
                return new tLN[0];
            }
            IEC61850.SCL.tLDevice LLN0Device = SCLObjectManagerBase.GetLDevice("BSE", config.SCLObject);
            // Returns every LN of class LCCH found in the scratch BSE device.
            return SCLObjectManagerBase.GetAllLN(LLN0Device, "LCCH").ToArray();
        }
    }
}
