// Stands in for the IEC61850.SCL object model library (root, header, IED, server and logical device).
using System.Xml;
using System.Xml.Serialization;

namespace IEC61850.SCL
{
    internal static class Namespaces
    {
        public const string Scl = "http://www.iec.ch/61850/2003/SCL";

        /// <summary>The device's private types (prefix eGE).</summary>
        public const string Private = "http://www.vendor.example";
    }

    /// <summary>
    /// Keeps what this model does not name (other elements and attributes), so a file written
    /// back loses nothing; kept elements are written first.
    /// </summary>
    [XmlType(Namespace = Namespaces.Scl)]
    public abstract class tBaseElement
    {
        [XmlAnyElement]
        public XmlElement[] Any;

        [XmlAnyAttribute]
        public XmlAttribute[] AnyAttr;
    }

    [XmlType(Namespace = Namespaces.Scl)]
    public abstract class tUnNaming : tBaseElement
    {
        [XmlAttribute]
        public string desc;
    }

    [XmlType(Namespace = Namespaces.Scl)]
    [XmlRoot("SCL", Namespace = Namespaces.Scl, IsNullable = false)]
    public class tSCL : tBaseElement
    {
        public tHeader Header;

        public tCommunication Communication;

        [XmlElement("IED")]
        public tIED[] IED;

        public tDataTypeTemplates DataTypeTemplates;
    }

    [XmlType(Namespace = Namespaces.Scl)]
    public class tHeader : tBaseElement
    {
        [XmlArrayItem("Hitem", IsNullable = false)]
        public tHitem[] History;

        [XmlAttribute]
        public string version;
    }

    [XmlType(Namespace = Namespaces.Scl)]
    public class tHitem : tBaseElement
    {
        [XmlAttribute]
        public string version;

        [XmlAttribute]
        public string revision;

        [XmlAttribute]
        public string when;

        [XmlAttribute]
        public string who;

        [XmlAttribute]
        public string what;
    }

    [XmlType(Namespace = Namespaces.Scl)]
    public class tIED : tUnNaming
    {
        [XmlElement("Private")]
        public tPrivate[] Private;

        public tServices Services;

        [XmlElement("AccessPoint")]
        public tAccessPoint[] AccessPoint;

        [XmlAttribute]
        public string name;

        [XmlAttribute]
        public string manufacturer;

        [XmlAttribute]
        public string configVersion;
    }

    [XmlType(Namespace = Namespaces.Scl)]
    public class tServices : tBaseElement
    {
        public tServiceConfReportControl ConfReportControl;

        public tServiceWithMax GOOSE;
    }

    [XmlType(Namespace = Namespaces.Scl)]
    public class tServiceWithMax : tBaseElement
    {
        [XmlAttribute]
        public uint max;
    }

    [XmlType(Namespace = Namespaces.Scl)]
    public class tServiceConfReportControl : tServiceWithMax
    {
    }

    [XmlType(Namespace = Namespaces.Scl)]
    public class tAccessPoint : tUnNaming
    {
        public tServer Server;
    }

    [XmlType(Namespace = Namespaces.Scl)]
    public class tServer : tUnNaming
    {
        [XmlElement("LDevice")]
        public tLDevice[] LDevice;
    }

    [XmlType(Namespace = Namespaces.Scl)]
    public class tLDevice : tUnNaming
    {
        public tLN0 LN0;

        [XmlElement("LN")]
        public tLN[] LN;

        [XmlAttribute]
        public string inst;
    }
}
