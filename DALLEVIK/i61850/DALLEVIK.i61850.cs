/*
 * Declares two public enums in the DALLEVIK.i61850 namespace with explicit numeric values and no
 * behaviour. NodeType has one member for each number from 0 through 75, and
 * AuthenticationMechanism has two.
 */
using System.ComponentModel;
using System.Data;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Xml.Schema;


namespace DALLEVIK.i61850
{
    /// <summary>
    /// Each member has an explicit value, some written in hex and some in decimal, and they are not
    /// listed in numeric order. The 76 values run from 0 to 75 with no gaps or repeats. Services at
    /// 40 and the Services* members from 41 to 72 share a prefix but are not grouped by value.
    /// Casting an int outside 0–75 still produces a NodeType, just not a named member.
    /// </summary>
    public enum NodeType
    {
        Log = 14,
        /// <summary>
        /// Services is 40, while SubNetwork sits at 39 and ServicesDynAssociation at 41, so names
        /// that sort together are not always adjacent in value.
        /// </summary>
        Services = 40,
        Private = 38,
        Text = 37,
        Address = 0x1b,
        Header = 0x18,
        Association = 0x11,
        i61850RootNode = 0x4b,
        SubStation = 0x4a,
        XMLAnyElement = 0x49,
        EnumType = 0x48,
        ServicesSettingGroupsConfSG = 0x47,
        ServicesSettingGroupsSGEdit = 70,
        ServicesConfLNs = 0x45,
        ServicesConfSigRef = 0x44,
        ServicesSupSubscription = 0x43,
        ServicesConfLdName = 0x42,
        ServicesClientServices = 0x41,
        ServicesFileHandling = 0x40,
        ServicesSMVsc = 0x3f,
        ServicesGSSE = 0x3e,
        ServicesGOOSE = 0x3d,
        ServicesGSEDir = 60,
        ServicesSMVSettings = 0x3b,
        ServicesGSESettings = 0x3a,
        ServicesLogSettings = 0x39,
        ServicesReportSettings = 0x38,
        ServicesConfLogControl = 0x37,
        ServicesGetCBValues = 0x36,
        ServicesConfReportControl = 0x35,
        ServicesTimerActivatedControl = 0x34,
        ServicesReadWrite = 0x33,
        ServicesDynDataSet = 50,
        ServicesConfDataSet = 0x31,
        ServicesDataSetDirectory = 0x30,
        ServicesSetDataSetValue = 0x2f,
        ServicesGetDataSetValue = 0x2e,
        ServicesDataObjectDirectory = 0x2d,
        ServicesGetDataObjectDefinition = 0x2c,
        ServicesGetDirectory = 0x2b,
        ServicesSettingGroups = 0x2a,
        ServicesDynAssociation = 0x29,
        SubNetwork = 0x27,
        SMV = 0x24,
        SecurityCert = 0x23,
        RptEnabled = 0x22,
        PhysConn = 0x21,
        Inputs = 0x20,
        IEDName = 0x1f,
        IED = 30,
        HistoryItem = 0x1d,
        AddressP = 0x1c,
        HeaderHistory = 0x1a,
        ExtRef = 0x19,
        GSE = 0x17,
        SMVSecurity = 0x16,
        GOOSESecurity = 0x15,
        ConnectedAP = 20,
        Communication = 0x13,
        ClientLN = 0x12,
        APServer = 0x10,
        AccessPoint = 15,
        DataObject = 13,
        DataAttribute = 12,
        SettingControl = 11,
        ReportControl = 10,
        LogicalNode = 9,
        LogicalNode0 = 8,
        LogicalDevice = 7,
        SampledValueControlU = 6,
        SampledValueControlM = 5,
        LogControl = 4,
        GOOSEControl = 3,
        FC = 2,
        DataSetMember = 1,
        DataSet = 0
    }

    /// <summary>
    /// Since None is 0, a field of this type that was never assigned reads as None.
    /// </summary>
    public enum AuthenticationMechanism
    {
        Weak = 1,
        None = 0
    }
}
