// Stands in for the IEC61850.SCL object model library (Private sections and the device's own private types).
using System.Xml;
using System.Xml.Serialization;

namespace IEC61850.SCL
{
    /// <summary>
    /// A Private section; its content (elements of other namespaces, text) is kept as nodes.
    /// </summary>
    [XmlType(Namespace = Namespaces.Scl)]
    public class tPrivate
    {
        [XmlText]
        [XmlAnyElement]
        public XmlNode[] Any;

        [XmlAttribute]
        public string type;

        [XmlAttribute]
        public string source;
    }

    /// <summary>Voltage level of each binary input group, stored as eGE:BinaryInputs.</summary>
    [XmlType(Namespace = Namespaces.Private)]
    [XmlRoot("BinaryInputs", Namespace = Namespaces.Private, IsNullable = false)]
    public class tBinaryInputs
    {
        private int c, d, e, f, g, h;

        [XmlAttribute]
        public int voltageLevelC { get { return c; } set { c = value; voltageLevelCSpecified = true; } }

        [XmlIgnore]
        public bool voltageLevelCSpecified;

        [XmlAttribute]
        public int voltageLevelD { get { return d; } set { d = value; voltageLevelDSpecified = true; } }

        [XmlIgnore]
        public bool voltageLevelDSpecified;

        [XmlAttribute]
        public int voltageLevelE { get { return e; } set { e = value; voltageLevelESpecified = true; } }

        [XmlIgnore]
        public bool voltageLevelESpecified;

        [XmlAttribute]
        public int voltageLevelF { get { return f; } set { f = value; voltageLevelFSpecified = true; } }

        [XmlIgnore]
        public bool voltageLevelFSpecified;

        [XmlAttribute]
        public int voltageLevelG { get { return g; } set { g = value; voltageLevelGSpecified = true; } }

        [XmlIgnore]
        public bool voltageLevelGSpecified;

        [XmlAttribute]
        public int voltageLevelH { get { return h; } set { h = value; voltageLevelHSpecified = true; } }

        [XmlIgnore]
        public bool voltageLevelHSpecified;
    }

    /// <summary>Network redundancy mode, stored as eGE:NetworkRedundancy.</summary>
    [XmlType(Namespace = Namespaces.Private)]
    [XmlRoot("NetworkRedundancy", Namespace = Namespaces.Private, IsNullable = false)]
    public class tNetworkRedundancy
    {
        public int type;

        public tRedundancyConfiguration configuration;
    }

    [XmlType(Namespace = Namespaces.Private)]
    public class tRedundancyConfiguration
    {
        [XmlElement("PRP", typeof(tPRPRedundancy))]
        [XmlElement("Failover", typeof(tFailoverRedundancy))]
        [XmlElement("None", typeof(tNoneRedundancy))]
        public object Item;
    }

    [XmlType(Namespace = Namespaces.Private)]
    public class tPRPRedundancy
    {
    }

    [XmlType(Namespace = Namespaces.Private)]
    public class tFailoverRedundancy
    {
    }

    [XmlType(Namespace = Namespaces.Private)]
    public class tNoneRedundancy
    {
    }

    /// <summary>Default state of one GOOSE input, an element of eGE:GooseInputs.</summary>
    [XmlType(Namespace = Namespaces.Private)]
    public class tGooseInput
    {
        [XmlAttribute]
        public string defaultValue;
    }
}
