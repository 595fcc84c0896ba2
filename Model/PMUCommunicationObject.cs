/*
 * Extends SampledValueObject with string-typed network settings (mode, IP address, subnet,
 * protocol, both ports) and four flags for periodic HDR and CFG1 to CFG3 frames; it holds data
 * only.
 */
using Components.SampledValue.Model;
using System;

namespace DR60Configurator.Model
{
    public class PMUCommunicationObject : SampledValueObject
    {        
        public String CommunicationMode { get; set; }
        public String CommunicationModeType { get; set; }
        public String IPAddress { get; set; }
        public String IPSubnet { get; set; }
        public string ProtocolType { get; set; }
        public string SourcePort { get; set; }
        public string DestinationPort { get; set; }
        public Boolean PeriodicalFrameHDRType { get; set; }
        public Boolean PeriodicalFrameCFG1Type { get; set; }
        public Boolean PeriodicalFrameCFG2Type { get; set; }
        public Boolean PeriodicalFrameCFG3Type { get; set; }
    }
}
