// Stands in for the IEC61850.SCL object model library (logical nodes, data instances, data sets and control blocks).
using System.Xml.Serialization;

namespace IEC61850.SCL
{
    [XmlType(Namespace = Namespaces.Scl)]
    public abstract class tAnyLN : tUnNaming
    {
        [XmlElement("DataSet")]
        public tDataSet[] DataSet;

        [XmlElement("ReportControl")]
        public tReportControl[] ReportControl;

        [XmlElement("DOI")]
        public tDOI[] DOI;

        public tInputs Inputs;

        [XmlAttribute]
        public string lnType;
    }

    [XmlType(Namespace = Namespaces.Scl)]
    public class tLN : tAnyLN
    {
        [XmlAttribute]
        public string prefix;

        [XmlAttribute]
        public string lnClass;

        [XmlAttribute]
        public string inst;
    }

    [XmlType(Namespace = Namespaces.Scl)]
    public class tLN0 : tAnyLN
    {
        [XmlElement("GSEControl")]
        public tGSEControl[] GSEControl;

        [XmlElement("SampledValueControl")]
        public tSampledValueControl[] SampledValueControl;

        [XmlAttribute]
        public string lnClass = "LLN0";

        [XmlAttribute]
        public string inst = "";
    }

    [XmlType(Namespace = Namespaces.Scl)]
    public class tDOI : tUnNaming
    {
        [XmlElement("SDI")]
        public tSDI[] SDI;

        [XmlElement("DAI")]
        public tDAI[] DAI;

        [XmlAttribute]
        public string name;
    }

    [XmlType(Namespace = Namespaces.Scl)]
    public class tSDI : tUnNaming
    {
        [XmlElement("SDI")]
        public tSDI[] SDI;

        [XmlElement("DAI")]
        public tDAI[] DAI;

        [XmlAttribute]
        public string name;
    }

    [XmlType(Namespace = Namespaces.Scl)]
    public class tDAI : tUnNaming
    {
        [XmlElement("Val")]
        public tVal[] Val;

        [XmlAttribute]
        public string name;

        [XmlAttribute]
        public string sAddr;

        [XmlAttribute]
        public uint ix;

        [XmlIgnore]
        public bool ixSpecified;
    }

    [XmlType(Namespace = Namespaces.Scl)]
    public class tVal
    {
        /// <summary>Written only when set (setting groups count from 1).</summary>
        [XmlAttribute]
        public uint sGroup;

        [XmlText]
        public string Value;

        public bool ShouldSerializesGroup()
        {
            return sGroup != 0;
        }
    }

    [XmlType(Namespace = Namespaces.Scl)]
    public class tInputs : tUnNaming
    {
        [XmlElement("ExtRef")]
        public tExtRef[] ExtRef;
    }

    [XmlType(Namespace = Namespaces.Scl)]
    public class tExtRef : tUnNaming
    {
        [XmlAttribute]
        public string iedName;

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
        public string intAddr;

        [XmlAttribute]
        public string srcLDInst;

        [XmlAttribute]
        public string srcLNClass;

        [XmlAttribute]
        public string srcCBName;
    }

    [XmlType(Namespace = Namespaces.Scl)]
    public class tDataSet : tUnNaming
    {
        [XmlElement("FCDA")]
        public tFCDA[] FCDA;

        [XmlAttribute]
        public string name;
    }

    [XmlType(Namespace = Namespaces.Scl)]
    public class tFCDA : tBaseElement
    {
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
        public tFCEnum fc;
    }

    [XmlType(Namespace = Namespaces.Scl)]
    public abstract class tControl : tUnNaming
    {
        [XmlAttribute]
        public string name;

        [XmlAttribute]
        public string datSet;
    }

    [XmlType(Namespace = Namespaces.Scl)]
    public class tReportControl : tControl
    {
        public tTrgOps TrgOps;

        public tReportControlOptFields OptFields;

        public tRptEnabled RptEnabled;

        [XmlAttribute]
        public uint intgPd;

        [XmlAttribute]
        public string rptID;

        [XmlAttribute]
        public uint confRev;

        [XmlAttribute]
        public bool buffered;

        [XmlAttribute]
        public uint bufTime;

        [XmlAttribute]
        public bool indexed = true;
    }

    [XmlType(Namespace = Namespaces.Scl)]
    public class tTrgOps : tBaseElement
    {
        [XmlAttribute]
        public bool dchg;

        [XmlAttribute]
        public bool qchg;

        [XmlAttribute]
        public bool dupd;

        [XmlAttribute]
        public bool period;

        [XmlAttribute]
        public bool gi;
    }

    [XmlType(Namespace = Namespaces.Scl)]
    public class tReportControlOptFields : tBaseElement
    {
        [XmlAttribute]
        public bool seqNum;

        [XmlAttribute]
        public bool timeStamp;

        [XmlAttribute]
        public bool dataSet;

        [XmlAttribute]
        public bool reasonCode;

        [XmlAttribute]
        public bool dataRef;

        [XmlAttribute]
        public bool entryID;

        [XmlAttribute]
        public bool configRef;

        [XmlAttribute]
        public bool bufOvfl;
    }

    [XmlType(Namespace = Namespaces.Scl)]
    public class tRptEnabled : tUnNaming
    {
        [XmlAttribute]
        public uint max = 1;
    }

    [XmlType(Namespace = Namespaces.Scl)]
    public class tGSEControl : tControl
    {
        [XmlAttribute]
        public uint confRev;

        [XmlAttribute]
        public string appID;

        [XmlAttribute]
        public bool fixedOffs;

        /// <summary>Not in the standard: the device's network interface (e.g. "eth0").</summary>
        [XmlAttribute]
        public string networkInterface;
    }

    [XmlType(Namespace = Namespaces.Scl)]
    public class tSampledValueControl : tControl
    {
        /// <summary>Not in the standard here: the PMU stream settings.</summary>
        [XmlElement("Private")]
        public tPrivate[] Private;

        public tSampledValueControlSmvOpts SmvOpts;

        public tProtocol Protocol;

        [XmlAttribute]
        public uint confRev;

        [XmlAttribute]
        public string smvID;

        [XmlAttribute]
        public bool multicast = true;

        [XmlAttribute]
        public uint smpRate;

        [XmlAttribute]
        public uint nofASDU;

        [XmlAttribute]
        public tSmpMod smpMod;

        /// <summary>Not in the standard: the device's network interface (e.g. "eth0").</summary>
        [XmlAttribute]
        public string networkInterface;
    }

    [XmlType(Namespace = Namespaces.Scl)]
    public class tSampledValueControlSmvOpts : tBaseElement
    {
        [XmlAttribute]
        public bool refreshTime;

        [XmlAttribute]
        public bool sampleSynchronized;

        [XmlAttribute]
        public bool sampleRate;

        [XmlAttribute]
        public bool dataSet;

        [XmlAttribute]
        public bool security;
    }

    [XmlType(Namespace = Namespaces.Scl)]
    public class tProtocol
    {
        [XmlAttribute]
        public bool mustUnderstand = true;

        [XmlText]
        public string Value;
    }
}
