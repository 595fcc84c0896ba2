using System.Xml.Serialization;

namespace IED
{
    /// <summary>
    /// Root of the .extref file: the subscribed IEDs and the hash of the configuration.
    /// </summary>
    [XmlRoot("IEDs", IsNullable = false)]
    public class IEDs_t
    {
        [XmlElement("IED")]
        public IED[] IED;

        [XmlAttribute]
        public string hash;
    }

    /// <summary>
    /// An IED with its GOOSE control blocks and their datasets.
    /// </summary>
    public class IED
    {
        [XmlElement("gseControl")]
        public gseControl[] gseControl;

        [XmlElement("dataSetRef")]
        public dataSetRef[] dataSetRef;

        [XmlAttribute]
        public string name;

        [XmlAttribute]
        public string cfgVer;
    }

    /// <summary>
    /// A GOOSE control block; the flat GSE* attributes are the address before subnetworks were stored.
    /// </summary>
    public class gseControl
    {
        [XmlElement("subNetwork")]
        public subNetwork[] subNetwork;

        [XmlAttribute]
        public string srcCBName;

        [XmlAttribute]
        public string srcLDInst;

        [XmlAttribute]
        public string srcLNClass;

        [XmlAttribute]
        public string srcLNInst;

        [XmlAttribute]
        public string appID;

        [XmlAttribute]
        public string cfgRev;

        [XmlAttribute]
        public string dataSetRef;

        [XmlAttribute]
        public string GSEAPPID;

        [XmlAttribute]
        public string GSEMACAddress;

        [XmlAttribute]
        public string GSEVLANID;

        [XmlAttribute]
        public string GSEVLANPRIORITY;
    }

    /// <summary>
    /// The GSE address of a control block in one subnetwork.
    /// </summary>
    public class subNetwork
    {
        [XmlAttribute]
        public string name;

        [XmlAttribute]
        public string GSEAPPID;

        [XmlAttribute]
        public string GSEMACAddress;

        [XmlAttribute]
        public string GSEVLANID;

        [XmlAttribute]
        public string GSEVLANPRIORITY;
    }

    /// <summary>
    /// A published dataset.
    /// </summary>
    public class dataSetRef
    {
        [XmlElement("FCDA")]
        public FCDA[] FCDA;

        [XmlAttribute]
        public string name;

        [XmlAttribute]
        public string deviceRef;

        [XmlAttribute]
        public string lnNodeRef;
    }

    /// <summary>
    /// A dataset member; a whole data object (no daName) lists its attributes in DA.
    /// </summary>
    public class FCDA
    {
        [XmlElement("DA")]
        public DA[] DA;

        [XmlAttribute]
        public string ldInst;

        [XmlAttribute]
        public string prefix;

        [XmlAttribute]
        public string lnClass;

        [XmlAttribute]
        public string lnInst;

        [XmlAttribute]
        public string doName;

        [XmlAttribute]
        public string daName;

        [XmlAttribute]
        public string fc;

        [XmlAttribute]
        public string type;
    }

    /// <summary>
    /// A data attribute of a whole data object.
    /// </summary>
    public class DA
    {
        [XmlAttribute]
        public string name;

        [XmlAttribute]
        public string type;
    }
}
