// Stands in for the IEC61850.SCL object model library (Communication section).
using System.Reflection;
using System.Xml.Serialization;

namespace IEC61850.SCL
{
    [XmlType(Namespace = Namespaces.Scl)]
    public class tCommunication : tUnNaming
    {
        [XmlElement("SubNetwork")]
        public tSubNetwork[] SubNetwork;
    }

    [XmlType(Namespace = Namespaces.Scl)]
    public class tSubNetwork : tUnNaming
    {
        [XmlElement("ConnectedAP")]
        public tConnectedAP[] ConnectedAP;

        [XmlAttribute]
        public string name;
    }

    [XmlType(Namespace = Namespaces.Scl)]
    public class tConnectedAP : tUnNaming
    {
        public tAddress Address;

        [XmlElement("GSE")]
        public tGSE[] GSE;

        [XmlElement("SMV")]
        public tSMV[] SMV;

        [XmlElement("PhysConn")]
        public tPhysConn[] PhysConn;

        [XmlAttribute]
        public string iedName;

        [XmlAttribute]
        public string apName;
    }

    [XmlType(Namespace = Namespaces.Scl)]
    public class tAddress : tBaseElement
    {
        [XmlElement("P")]
        public tP[] P;
    }

    /// <summary>
    /// An address parameter; the tP_* kinds are written with their xsi:type and fill in type.
    /// </summary>
    [XmlType(Namespace = Namespaces.Scl)]
    [XmlInclude(typeof(tP_IP)), XmlInclude(typeof(tP_IPSUBNET)), XmlInclude(typeof(tP_MACAddress)), XmlInclude(typeof(tP_APPID))]
    [XmlInclude(typeof(tP_VLANID)), XmlInclude(typeof(tP_VLANPRIORITY)), XmlInclude(typeof(tP_UDPPort)), XmlInclude(typeof(tP_TCPPort)), XmlInclude(typeof(tP_C37118IPPort))]
    public class tP
    {
        [XmlAttribute]
        public string type;

        [XmlText]
        public string Value;

        /// <summary>The kind named by type, or -1 when it is none of tPTypeEnum.</summary>
        [XmlIgnore]
        public tPTypeEnum typeEnum
        {
            get
            {
                foreach (FieldInfo kind in typeof(tPTypeEnum).GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    if (kind.GetCustomAttribute<XmlEnumAttribute>().Name == type)
                        return (tPTypeEnum)kind.GetValue(null);
                }
                return (tPTypeEnum)(-1);
            }
        }
    }

    [XmlType("tP_IP", Namespace = Namespaces.Scl)]
    public class tP_IP : tP
    {
        public tP_IP() { type = "IP"; }
    }

    [XmlType("tP_IP-SUBNET", Namespace = Namespaces.Scl)]
    public class tP_IPSUBNET : tP
    {
        public tP_IPSUBNET() { type = "IP-SUBNET"; }
    }

    [XmlType("tP_MAC-Address", Namespace = Namespaces.Scl)]
    public class tP_MACAddress : tP
    {
        public tP_MACAddress() { type = "MAC-Address"; }
    }

    [XmlType("tP_APPID", Namespace = Namespaces.Scl)]
    public class tP_APPID : tP
    {
        public tP_APPID() { type = "APPID"; }
    }

    [XmlType("tP_VLAN-ID", Namespace = Namespaces.Scl)]
    public class tP_VLANID : tP
    {
        public tP_VLANID() { type = "VLAN-ID"; }
    }

    [XmlType("tP_VLAN-PRIORITY", Namespace = Namespaces.Scl)]
    public class tP_VLANPRIORITY : tP
    {
        public tP_VLANPRIORITY() { type = "VLAN-PRIORITY"; }
    }

    [XmlType("tP_IP-UDP-PORT", Namespace = Namespaces.Scl)]
    public class tP_UDPPort : tP
    {
        public tP_UDPPort() { type = "IP-UDP-PORT"; }
    }

    [XmlType("tP_IP-TCP-PORT", Namespace = Namespaces.Scl)]
    public class tP_TCPPort : tP
    {
        public tP_TCPPort() { type = "IP-TCP-PORT"; }
    }

    /// <summary>Not in the standard: the C37.118 destination port of a PMU stream.</summary>
    [XmlType("tP_C37-118-IP-Port", Namespace = Namespaces.Scl)]
    public class tP_C37118IPPort : tP
    {
        public tP_C37118IPPort() { type = "C37-118-IP-Port"; }
    }

    [XmlType(Namespace = Namespaces.Scl)]
    public class tGSE : tUnNaming
    {
        public tAddress Address;

        public tDurationInMilliSec MinTime;

        public tDurationInMilliSec MaxTime;

        [XmlAttribute]
        public string ldInst;

        [XmlAttribute]
        public string cbName;
    }

    [XmlType(Namespace = Namespaces.Scl)]
    public class tSMV : tUnNaming
    {
        public tAddress Address;

        [XmlAttribute]
        public string ldInst;

        [XmlAttribute]
        public string cbName;
    }

    [XmlType(Namespace = Namespaces.Scl)]
    public class tDurationInMilliSec
    {
        [XmlText]
        public decimal Value;
    }

    [XmlType(Namespace = Namespaces.Scl)]
    public class tPhysConn : tUnNaming
    {
        [XmlElement("P")]
        public tP_PhysConn[] P;

        [XmlAttribute]
        public string type;
    }

    [XmlType(Namespace = Namespaces.Scl)]
    public class tP_PhysConn
    {
        [XmlAttribute]
        public string type;

        [XmlText]
        public string Value;
    }
}
