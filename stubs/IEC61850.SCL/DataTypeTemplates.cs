// Stands in for the IEC61850.SCL object model library (DataTypeTemplates section).
using System.Xml.Serialization;

namespace IEC61850.SCL
{
    [XmlType(Namespace = Namespaces.Scl)]
    public class tDataTypeTemplates : tBaseElement
    {
        [XmlElement("LNodeType")]
        public tLNodeType[] LNodeType;

        [XmlElement("DOType")]
        public tDOType[] DOType;

        [XmlElement("DAType")]
        public tDAType[] DAType;

        [XmlElement("EnumType")]
        public tEnumType[] EnumType;
    }

    [XmlType(Namespace = Namespaces.Scl)]
    public class tLNodeType : tUnNaming
    {
        [XmlElement("DO")]
        public tDO[] DO;

        [XmlAttribute]
        public string id;

        [XmlAttribute]
        public string lnClass;
    }

    [XmlType(Namespace = Namespaces.Scl)]
    public class tDO : tUnNaming
    {
        [XmlAttribute]
        public string name;

        [XmlAttribute]
        public string type;

        [XmlAttribute]
        public string accessControl;

        [XmlAttribute]
        public bool transient;
    }

    [XmlType(Namespace = Namespaces.Scl)]
    public class tDOType : tUnNaming
    {
        [XmlElement("SDO")]
        public tSDO[] SDO;

        [XmlElement("DA")]
        public tDA[] DA;

        [XmlAttribute]
        public string id;
    }

    [XmlType(Namespace = Namespaces.Scl)]
    public class tSDO : tUnNaming
    {
        [XmlAttribute]
        public string name;

        [XmlAttribute]
        public string type;
    }

    [XmlType(Namespace = Namespaces.Scl)]
    public abstract class tAbstractDataAttribute : tUnNaming
    {
        [XmlElement("Val")]
        public tVal[] Val;

        [XmlAttribute]
        public string name;

        [XmlAttribute]
        public string bType;

        [XmlAttribute]
        public string type;
    }

    [XmlType(Namespace = Namespaces.Scl)]
    public class tDA : tAbstractDataAttribute
    {
        [XmlAttribute]
        public tFCEnum fc;
    }

    [XmlType(Namespace = Namespaces.Scl)]
    public class tBDA : tAbstractDataAttribute
    {
    }

    [XmlType(Namespace = Namespaces.Scl)]
    public class tDAType : tUnNaming
    {
        [XmlElement("BDA")]
        public tBDA[] BDA;

        [XmlAttribute]
        public string id;
    }

    [XmlType(Namespace = Namespaces.Scl)]
    public class tEnumType : tUnNaming
    {
        [XmlElement("EnumVal")]
        public tEnumVal[] EnumVal;

        [XmlAttribute]
        public string id;
    }

    [XmlType(Namespace = Namespaces.Scl)]
    public class tEnumVal
    {
        [XmlAttribute]
        public string ord;

        [XmlText]
        public string Value;
    }
}
