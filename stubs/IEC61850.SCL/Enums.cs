// Stands in for the IEC61850.SCL object model library (enumerations).
using System.Xml.Serialization;

namespace IEC61850.SCL
{
    /// <summary>Functional constraints an SCL data set member (FCDA) can name.</summary>
    [XmlType(Namespace = Namespaces.Scl)]
    public enum tFCEnum
    {
        ST,
        MX,
        SP,
        SV,
        CF,
        DC,
        SG,
        SE,
        SR,
        OR,
        BL,
        EX,
        CO
    }

    /// <summary>Address parameter kinds the code tells apart (tP.typeEnum); names are the P type texts.</summary>
    public enum tPTypeEnum
    {
        [XmlEnum("IP")]
        IP,
        [XmlEnum("IP-SUBNET")]
        IPSUBNET,
        [XmlEnum("C37-118-IP-Port")]
        IPPORT,
        [XmlEnum("IP-UDP-PORT")]
        C37118UDPPORT,
        [XmlEnum("IP-TCP-PORT")]
        C37118TCPPORT
    }

    [XmlType(Namespace = Namespaces.Scl)]
    public enum tSmpMod
    {
        SmpPerPeriod,
        SmpPerSec,
        SecPerSmp
    }

    public enum tSIUnitEnum
    {
        m,
        s,
        Ohm
    }

    public enum tUnitMultiplierEnum
    {
        k
    }

    /// <summary>Not in the standard: the on/off mode of a recorder node.</summary>
    public enum valModEnum
    {
        ON,
        OFF
    }
}
