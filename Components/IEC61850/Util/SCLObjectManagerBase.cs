/*
 * Static helpers that build, look up and edit parts of an IEC 61850 SCL configuration held in
 * OpenSCL objects. Factory methods assemble LN, LNodeType, DO, DOI, SDI, DAI and Val nodes, often
 * with '|'-joined integer addresses in sAddr. Lookups start from the first IED and its first
 * access point and go down through logical devices, logical nodes, data objects and values.
 * Template methods add or prune LNodeType, DOType, DAType and EnumType entries so that types are
 * added and removed together with what they reference. Most methods catch exceptions, log them
 * through the shared class logger and return null, an empty value or false.
 */
using IEC61850.SCL;
using NLog;
using OpenSCL;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Components.IEC61850.Util
{
    /// <summary>
    /// Every member is static and the only shared state is the logger, so the helpers can be called
    /// in any order and work only on the SCL objects passed in.
    /// </summary>
    public class SCLObjectManagerBase
    {
        #region Methods: Public

        /// <summary>
        /// Converts inst to its decimal text (3 becomes "3") and delegates to the string overload,
        /// so both overloads produce identical nodes.
        /// </summary>
        public static tLN CreateLogicalNode(string lnType, string lnClass, string prefix, int inst, List<tDOI> doiList = null)
        {
            return CreateLogicalNode(lnType, lnClass, prefix, inst.ToString(), doiList);
        }

        /// <summary>
        /// The node is built in one object initializer. When doiList is null the DOI property is
        /// left unset. Any exception is logged and turned into a null return.
        /// </summary>
        public static tLN CreateLogicalNode(string lnType, string lnClass, string prefix, string inst, List<tDOI> doiList = null)
        {
            tLN lNode = null;

            try
            {
                lNode = new tLN() { lnType = lnType, lnClass = lnClass, prefix = prefix, inst = inst };

                if (doiList != null)
                {
                    // ToArray takes a snapshot, so items added to doiList later do not appear in
                    // the node.
                    lNode.DOI = doiList.ToArray();
                }
            }
            catch (Exception e)
            {
                logger.ErrorException(string.Format("Error creating the logical node {0}.", lnType), e);
                return null;
            }

            return lNode;
        }


        /// <summary>
        /// Builds an LNodeType with the given id and class. The DO array is filled only when doList
        /// is non-null, and failures are logged and return null.
        /// </summary>
        public static tLNodeType CreateLogicalNodeType(string identifier, string lnClass, List<tDO> doList = null)
        {
            tLNodeType lNodeType = null;

            try
            {
                lNodeType = new tLNodeType() { id = identifier, lnClass = lnClass };

                if(doList != null)
                {
                    lNodeType.DO = doList.ToArray();
                }
            }
            catch (Exception e)
            {
                logger.ErrorException(string.Format("Error creating the logical node type {0}.", identifier), e);
                return null;
            }

            return lNodeType;
        }

        /// <summary>
        /// Each optional argument is assigned only when non-null, so omitted ones keep the
        /// property's default value. The nullable transient is unwrapped before it is stored.
        /// </summary>
        public static tDO CreateDO(string name, string type, string desc = null, string accessControl = null, bool? transient = null)
        {
            tDO doNode = null;

            try
            {
                doNode = new tDO() { name = name, type = type };
                if (desc != null)
                {
                    doNode.desc = desc;
                }
                if (accessControl != null)
                {
                    doNode.accessControl = accessControl;
                }
                if (transient != null)
                {
                    doNode.transient = (bool)transient;
                }
            }
            catch (Exception e)
            {
                logger.ErrorException(string.Format("Error creating DO node [{0}].", name), e);
                return null;
            }

            return doNode;
        }

        /// <summary>
        /// desc, SDI and DAI are each set only when supplied. The SDI list comes before the DAI
        /// list here, which is the reverse of the order CreateSDI uses.
        /// </summary>
        public static tDOI CreateDOI(string name, string desc = null, List<tSDI> sdiList = null, List<tDAI> daiList = null)
        {
            tDOI doiNode = null;

            try
            {
                doiNode = new tDOI() { name = name };
                if (desc != null)
                {
                    doiNode.desc = desc;
                }
                if (sdiList != null)
                {
                    doiNode.SDI = sdiList.ToArray();
                }
                if (daiList != null)
                {
                    doiNode.DAI = daiList.ToArray();
                }
            }
            catch (Exception e)
            {
                logger.ErrorException(string.Format("Error creating DOI node [{0}].", name), e);
                return null;
            }

            return doiNode;
        }

        /// <summary>
        /// Mirrors CreateDOI, but daiList is the third parameter and sdiList the fourth. Callers
        /// building nested SDIs, such as CreateMagAngSDI, pass the child SDIs last.
        /// </summary>
        public static tSDI CreateSDI(string name, string desc = null, List<tDAI> daiList = null, List<tSDI> sdiList = null)
        {
            tSDI sdiNode = null;

            try
            {
                sdiNode = new tSDI() { name = name };
                if (desc != null)
                {
                    sdiNode.desc = desc;
                }
                if (daiList != null)
                {
                    sdiNode.DAI = daiList.ToArray();
                }
                if (sdiList != null)
                {
                    sdiNode.SDI = sdiList.ToArray();
                }
            }
            catch (Exception e)
            {
                logger.ErrorException(string.Format("Error creating SDI node [{0}].", name), e);
                return null;
            }

            return sdiNode;
        }

        /// <summary>
        /// shortAddress ends up in sAddr, and the value becomes a single tVal. An empty-string
        /// value still creates a tVal whose Value is empty, because only null is skipped. A failed
        /// parse of ix makes the method return null.
        /// </summary>
        public static tDAI CreateDAI(string name, string shortAddress = null, string desc = null, string value = null, string ix = null)
        {
            tDAI daiNode = null;

            try
            {
                daiNode = new tDAI() { name = name };
                if (shortAddress != null)
                {
                    daiNode.sAddr = shortAddress;
                }
                if (desc != null)
                {
                    daiNode.desc = desc;
                }
                if (ix != null)
                {
                    // ixSpecified is set before the parse. If uint.Parse throws on non-numeric or
                    // negative text, the catch returns null, so no half-built node escapes.
                    daiNode.ixSpecified = true;
                    daiNode.ix = uint.Parse(ix);
                }
                if (value != null)
                {
                    // A DAI built here holds at most one tVal, with no sGroup.
                    List<tVal> valList = new List<tVal>();

                    valList.Add(new tVal() { Value = value });
                    daiNode.Val = valList.ToArray();
                }
            }
            catch (Exception e)
            {
                logger.ErrorException(string.Format("Error creating DAI node [{0}].", name), e);
                return null;
            }

            return daiNode;
        }

        /// <summary>
        /// Unlike the other factories this method has no try block. A non-numeric or negative
        /// sGroup makes uint.Parse throw straight to the caller.
        /// </summary>
        public static tVal CreateVal(string value = null, string sGroup = null)
        {
            tVal valNode = new tVal();

            if (value != null)
            {
                valNode.Value = value;
            }
            if (sGroup != null)
            {
                valNode.sGroup = uint.Parse(sGroup);
            }

            return valNode;
        }

        /// <summary>
        /// Returns the first LDevice whose inst matches ignoring case, or null when none matches,
        /// when the configuration is null, or when any step fails (for example a null inst).
        /// Failures are logged.
        /// </summary>
        public static tLDevice GetLDevice(string inst, OpenSCL.Object configuration)
        {
            tLDevice lDevice = null;

            try
            {
                if (configuration != null)
                {
                    // Only Devices[0].AccessPoint[0] is searched. Both sides are upper-cased, so
                    // "prot_1" matches "PROT_1".
                    lDevice = configuration.Devices[0].AccessPoint[0].Server.LDevice.FirstOrDefault(o => o.inst.ToUpper() == inst.ToUpper());
                }
            }
            catch(Exception e)
            {
                logger.ErrorException(string.Format("Error loading LDevice {0}.", inst), e);
            }

            return lDevice;
        }

        /// <summary>
        /// Returns a new list over the first IED's first access point's LDevices. A null
        /// configuration or any failure yields an empty list rather than null, so callers can
        /// iterate without a null check.
        /// </summary>
        public static List<tLDevice> GetAllDevices(OpenSCL.Object configuration)
        {
            try
            {
                if (configuration != null)
                {
                    return configuration.Devices[0].AccessPoint[0].Server.LDevice.ToList();
                }
            }
            catch (Exception e)
            {
                logger.ErrorException(string.Format("Error getting all LDevices references: [{0}]", e.Message), e);
            }

            return new List<tLDevice>();
        }

        /// <summary>
        /// Returns true whenever a non-null configuration is processed without error, even if no
        /// LDevice matched. A null configuration is logged at Info level and returns false, and so
        /// does an exception.
        /// </summary>
        public static bool RemoveLDevice(string inst, OpenSCL.Object configuration)
        {
            try
            {
                if (configuration != null)
                {
                    // Rebuilds the array without every entry whose inst matches ignoring case, so
                    // duplicates with the same inst are all removed.
                    configuration.Devices[0].AccessPoint[0].Server.LDevice = configuration.Devices[0].AccessPoint[0].Server.LDevice.Where(o => o.inst.ToUpper() != inst.ToUpper()).ToArray();
                    return true;
                }
                else
                {
                    logger.Info(string.Format("Unable to remove LDevice {0}; configuration is null.", inst));
                }
            }
            catch (Exception e)
            {
                logger.ErrorException(string.Format("Error removing LDevice {0}: [{1}]", inst, e.Message), e);
            }

            return false;
        }

        /// <summary>
        /// Returns the configuration's DataTypeTemplates, or null when the configuration is null or
        /// reading it throws.
        /// </summary>
        public static tDataTypeTemplates GetDataTypeTemplates(OpenSCL.Object configuration)
        {
            tDataTypeTemplates template = null;

            try
            {
                if(configuration != null)
                {
                    template = configuration.Configuration.DataTypeTemplates;
                }
            }
            catch (Exception e)
            {
                logger.ErrorException("Error loading DataTypeTemplates.", e);
            }

            return template;
        }

        /// <summary>
        /// doiName is compared with a DOType id and daName with a DA name inside it. The first Val
        /// of that DA is returned. No try-specific logging happens: any missing link returns an
        /// empty string.
        /// </summary>
        public static string GetValueParameterFromDataTypeTemplate(tDataTypeTemplates template, string doiName, string daName)
        {
            try
            {
                // Each FirstOrDefault yields null when nothing matches, and the next member access
                // then throws. The bare catch turns that into string.Empty, which is the same
                // result as a value that is really empty.
                var value = template.DOType.FirstOrDefault(a => a.id == doiName).DA.FirstOrDefault(a => a.name == daName).Val[0].Value;

                return value;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// All three keys must match exactly and case-sensitively, prefix included, so an
        /// empty-string prefix does not match a null one. The first match wins. A null device or LN
        /// array is logged and gives null.
        /// </summary>
        public static tLN GetLN(tLDevice device, string lnClass, string prefix, string instance)
        {
            try
            {
                return device.LN.FirstOrDefault(o => o.lnClass == lnClass && o.prefix == prefix && o.inst == instance);
            }
            catch (Exception e)
            {
                logger.ErrorException(string.Format("Error getting the {0} logical node.", lnClass + instance), e);
                return null;
            }
        }

        /// <summary>
        /// Ignores prefix, so when several nodes share class and inst (for example "P" + MMXU + "1"
        /// and "" + MMXU + "1") whichever comes first in device.LN is returned.
        /// </summary>
        public static tLN GetLN(tLDevice device, string lnClass, string instance)
        {
            try
            {
                return device.LN.FirstOrDefault(o => o.lnClass == lnClass && o.inst == instance);
            }
            catch (Exception e)
            {
                logger.ErrorException(string.Format("Error getting the {0} logical node.", lnClass + instance), e);
                return null;
            }
        }

        /// <summary>
        /// lnType is compared ignoring case, but inst must match exactly.
        /// </summary>
        public static tLN GetLNbyType(tLDevice device, string lnType, string instance)
        {
            try
            {
                return device.LN.FirstOrDefault(o => o.lnType.ToUpper() == lnType.ToUpper() && o.inst == instance);
            }
            catch (Exception e)
            {
                logger.ErrorException(string.Format("Error getting the {0} logical node.", lnType + instance), e);
                return null;
            }
        }

        /// <summary>
        /// Both the stored id and lnType are upper-cased before comparison, so the lookup ignores
        /// case.
        /// </summary>
        public static tLNodeType GetLNodeType(tDataTypeTemplates templates, string lnType)
        {
            // A null templates object, LNodeType array, stored id or lnType throws inside the
            // query and is logged, and the method then returns null.
            try
            {
                return templates.LNodeType.FirstOrDefault(p => p.id.ToUpper() == lnType.ToUpper());
            }
            catch (Exception e)
            {
                logger.ErrorException(string.Format("Error getting the {0} logical node type.", lnType), e);
                return null;
            }
        }

        /// <summary>
        /// Keeps the order of device.LN. No match gives an empty list, while a failure such as a
        /// null LN array gives null, so callers see two different empty outcomes.
        /// </summary>
        public static List<tLN> GetAllLN(tLDevice device, string lnClass)
        {
            try
            {
                return device.LN.Where(o => o.lnClass == lnClass).ToList();
            }
            catch (Exception e)
            {
                logger.ErrorException(string.Format("Error getting all {0} logical nodes.", lnClass), e);
                return null;
            }
        }

        /// <summary>
        /// Returns a fresh list of the node's DOIs, or null when the node or its DOI array is null.
        /// It does not return an empty list in those cases.
        /// </summary>
        public static List<tDOI> GetAllDOI(tLN lNode)
        {
            try
            {
                if (lNode != null && lNode.DOI != null)
                {
                    return lNode.DOI.ToList();
                }
            }
            catch (Exception e)
            {
                logger.ErrorException(string.Format("Error getting all DOIs from {0}", lNode != null ? lNode.prefix + lNode.lnClass + lNode.inst : "null"), e);
            }

            return null;
        }

        /// <summary>
        /// Exact, case-sensitive match on the DOI name, first match only. Null is returned for a
        /// null node, a null DOI array, no match, or a logged failure.
        /// </summary>
        public static tDOI GetDataObject(tLN lNode, string doiName)
        {
            try
            {
                if (lNode != null && lNode.DOI != null)
                {
                    return lNode.DOI.FirstOrDefault(o => o.name == doiName);
                }
            }
            catch (Exception e)
            {
                logger.ErrorException(string.Format("Error getting {0} data object from logical node {1}.", doiName, (lNode != null ? lNode.prefix + lNode.lnClass + lNode.inst : "Null")), e);
            }

            return null;
        }

        /// <summary>
        /// Looks only at the DAIs directly under the DOI, so a DAI nested inside an SDI (for
        /// example setMag/i) is not found here.
        /// </summary>
        public static tDAI GetDataAttribute(tDOI doi, string daiName)
        {
            try
            {
                if (doi != null && doi.DAI != null)
                {
                    return doi.DAI.FirstOrDefault(p => p.name == daiName);
                }
            }
            catch (Exception e)
            {
                logger.ErrorException(string.Format("Error getting {0} data attribute from data object {1}.", daiName, (doi != null ? doi.name : "Null")), e);
            }

            return null;
        }

        /// <summary>
        /// Returns the tVal at position ix of the named DAI. An ix past the end of Val throws
        /// inside the try, is logged and gives null, the same as a missing DAI.
        /// </summary>
        public static tVal GettVal(tDOI doi, string daiName, uint ix)
        {
            try
            {
                if (doi != null)
                {
                    var dai = GetDataAttribute(doi, daiName);
                    // The Val null check guards against DAIs created without a value, which
                    // CreateDAI produces when value is null.
                    if (dai != null && dai.Val != null)
                        return dai.Val[ix];
                }
            }
            catch (Exception e)
            {
                logger.ErrorException(string.Format("Error getting {0} data attribute Value from data object {1}.", daiName, (doi != null ? doi.name : "Null")), e);
            }

            return null;
        }

        /// <summary>
        /// Reads the first tVal, index 0. A missing DOI, DAI or Val, or a null Value, all come back
        /// as string.Empty.
        /// </summary>
        public static string GetDataAttributeValue(tDOI doi, string daiName)
        {
            try
            {
                if (doi != null)
                {
                    var valNode = GettVal(doi, daiName, 0);
                    return valNode != null ? valNode.Value : string.Empty;

                }
            }
            catch (Exception e)
            {
                logger.ErrorException(string.Format("Error getting {0} data attribute Value from data object {1}.", daiName, (doi != null ? doi.name : "Null")), e);
            }

            return string.Empty;
        }

        /// <summary>
        /// Changes only an existing first tVal of a DAI directly under the DOI. If the DAI or its
        /// Val array is missing, nothing is created and no error is logged.
        /// </summary>
        public static void SetDataAttributeValue(tDOI doi, string daiName, string value)
        {
            try
            {
                var dai = GettVal(doi, daiName, 0);
                if (dai != null)
                {
                    dai.Value = value;
                }
            }
            catch (Exception e)
            {
                logger.ErrorException(string.Format("Error setting {0} data attribute Value from data object {1}.", daiName, (doi != null ? doi.name : "Null")), e);
            }
        }

        /// <summary>
        /// Collects the distinct SDO type ids referenced by the DOTypes whose ids are in doList. It
        /// goes one level deep: for doList ["A"], where A has SDOs typed "B", "B" and "C", the
        /// result is ["B", "C"], and SDOs of B are not followed.
        /// </summary>
        public static List<string> GetSdoList(List<string> doList, tDataTypeTemplates dataTypeTemplate)
        {
            try
            {
                var sdoList = new List<string>();

                foreach (var item in doList)
                {
                    var doType = dataTypeTemplate.DOType.FirstOrDefault(o => o.id == item);

                    if (doType != null && doType.SDO != null)
                    {
                        // The Distinct after each concatenation keeps the list free of repeats
                        // across all DOTypes visited.
                        sdoList = sdoList.Concat(doType.SDO.Where(sdoNode => sdoNode != null && sdoNode.type != null).Select(sdoNode => sdoNode.type)).ToList().Distinct().ToList();
                    }
                }
                return sdoList;
            }
            catch (Exception e)
            {
                logger.ErrorException("Error getting SDO list of DataTypeTemplates.", e);
                return new List<string>();
            }
        }

        /// <summary>
        /// Like GetSdoList but for DATypes: only BDAs whose bType is exactly "Struct" contribute
        /// their type id, so Enum and basic BDAs are ignored, and again only one level is followed.
        /// </summary>
        public static List<string> GetBdaStructList(List<string> daList, tDataTypeTemplates dataTypeTemplate)
        {
            try
            {
                var bdaStructList = new List<string>();

                foreach (var item in daList)
                {
                    var daType = dataTypeTemplate.DAType.FirstOrDefault(o => o.id == item);

                    if (daType != null && daType.BDA != null)
                    {
                        bdaStructList = bdaStructList.Concat(daType.BDA.Where(bdaNode => bdaNode != null && bdaNode.bType == "Struct").Select(bdaNode => bdaNode.type)).ToList().Distinct().ToList();
                    }
                }
                return bdaStructList;
            }
            catch (Exception e)
            {
                logger.ErrorException("Error getting BDA list of DataTypeTemplates.", e);
                return new List<string>();
            }
        }

        /// <summary>
        /// Searches the Private elements of the first IED only and returns the first whose type
        /// equals sectionName exactly. A null configuration or missing Private array gives null.
        /// </summary>
        public static tPrivate GetPrivateSection(string sectionName, OpenSCL.Object configuration)
        {
            try
            {
                if (configuration != null && configuration.Devices[0].Private != null)
                {
                    return configuration.Devices[0].Private.FirstOrDefault(o => o.type == sectionName);
                }
            }
            catch (Exception e)
            {
                logger.Error<Exception>(string.Format("Error getting the private section {0} from the configuration. Reason: {1}", sectionName, e.Message), e);
            }

            return null;
        }

        /// <summary>
        /// Returns true when the configuration or its Private array is null, since nothing needed
        /// removing. Only an exception returns false. Every section with a matching type is
        /// dropped.
        /// </summary>
        public static bool RemovePrivateSection(string sectionName, OpenSCL.Object configuration)
        {
            try
            {
                if (configuration != null && configuration.Devices[0].Private != null)
                {
                    configuration.Devices[0].Private = configuration.Devices[0].Private.Where(o => o.type != sectionName).ToArray();
                }
            }
            catch (Exception e)
            {
                logger.Error<Exception>(string.Format("Error removing the private section {0} from the configuration. Reason: {1}", sectionName, e.Message), e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Drops every DA named daName from the DOType with id doType. Returns true even when that
        /// DOType does not exist; false only when an exception is caught, for example a null
        /// DataTypeTemplates.
        /// </summary>
        public static bool RemoveDaFromDataTypeTemplate(OpenSCL.Object configuration, string doType, string daName)
        {
            try
            {
                tDOType doTypeNode = configuration.Configuration.DataTypeTemplates.DOType.FirstOrDefault(o => o.id == doType);

                if (doTypeNode != null && doTypeNode.DA != null)
                {
                    doTypeNode.DA = doTypeNode.DA.Where(o => o.name != daName).ToArray();
                }
            }
            catch (Exception e)
            {
                logger.Error<Exception>(string.Format("Error removing the DA node {0} from the DOType {1}. Reason: [{2}].", daName, doType, e.Message), e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds an SDI named "units" holding a DAI "SIUnit" with the unit value and, only when
        /// multiplier is given, a second DAI "multiplier". Neither DAI gets an sAddr.
        /// </summary>
        public static tSDI CreateUnitSDI(string unit, string multiplier = null)
        {
            var daiList = new List<tDAI>();

            daiList.Add(CreateDAI("SIUnit", null, null, unit, null));

            if (multiplier != null)
            {
                daiList.Add(CreateDAI("multiplier", null, null, multiplier, null));
            }

            return CreateSDI("units", null, daiList, null);
        }

        /// <summary>
        /// Copies SubNetworks named name from defaultScl into currentScl. True means no exception
        /// occurred, not that something was copied.
        /// </summary>
        public static bool AddSubNetwork(OpenSCL.Object currentScl, OpenSCL.Object defaultScl, string name)
        {
            try
            {
                var sourceSubNetwork = defaultScl.Configuration.Communication.SubNetwork.Where(o => o.name == name).ToArray();
                var destinationSubNetwork = currentScl.Configuration.Communication.SubNetwork.Where(o => o.name == name).ToArray();

                // Copying happens only when the default has that name and the current
                // configuration has none, so repeated calls never add a second SubNetwork with the
                // same name.
                if (sourceSubNetwork.Count() > 0 && destinationSubNetwork.Count() == 0)
                {
                    currentScl.Configuration.Communication.SubNetwork = currentScl.Configuration.Communication.SubNetwork.Concat(sourceSubNetwork).ToArray();
                }
            }
            catch (Exception e)
            {
                logger.ErrorException(string.Format("Error adding the SubNetwork '{0}' on the configuration.", name), e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Looks in the first SubNetwork's first ConnectedAP for a PhysConn of the given type. An
        /// empty new tPhysConn comes back when there is no SubNetwork or ConnectedAP, or when an
        /// exception is caught. Null comes back when the ConnectedAP exists but no PhysConn
        /// matches.
        /// </summary>
        public static tPhysConn GetPhysConn(OpenSCL.Object scl, string type)
        {
            var physConnNode = new tPhysConn();
            try
            {
                var accessPointNode = scl.Configuration.Communication.SubNetwork;

                if (accessPointNode.Count() > 0 && accessPointNode[0].ConnectedAP != null && accessPointNode[0].ConnectedAP.Count() > 0)
                {
                    physConnNode = accessPointNode[0].ConnectedAP[0].PhysConn.FirstOrDefault(o => o.type == type);
                }
            }
            catch (Exception e)
            {
                logger.ErrorException(string.Format("Error getting the PhysConn '{0}'.", type), e);
            }

            return physConnNode;
        }

        /// <summary>
        /// There is no try block: a null DOI array on parentNode, a missing SDI array in the rating
        /// cases, or a missing "i" or "f" DAI throws to the caller. An unknown doiName or an absent
        /// DOI returns string.Empty.
        /// </summary>
        public static string GetDOIValue(tLN parentNode, string doiName)
        {
            var val = string.Empty;
            tSDI sdoiNode = null;

            var doi = parentNode.DOI.FirstOrDefault(o => o.name == doiName);

            if (doi != null)
            {
                // The DOI name chooses where the value lives. ARtg, VRtg, HzRtg, ASecRTG and
                // VSecRTG read DAI "i" under SDI "setMag". Rat, Cor, LinLenkm, R0, X0, R1 and X1
                // read DAI "f" under "setMag". D, SynId, IntId and BaseId read DAI "setVal". InRef
                // reads DAI "setSrcRef".
                switch (doiName)
                {
                    case "ARtg":
                    case "VRtg":
                    case "HzRtg":
                    case "ASecRTG":
                    case "VSecRTG":
                        sdoiNode = doi.SDI.FirstOrDefault(o => o.name == "setMag");
                        if (sdoiNode != null)
                        {
                            // Only the first tVal is read, and a "setMag" SDI without an "i" DAI
                            // throws here.
                            val = sdoiNode.DAI.FirstOrDefault(o => o.name == "i").Val[0].Value;
                        }
                        break;

                    case "Rat":
                    case "Cor":
                    case "LinLenkm":
                    case "R0":
                    case "X0":
                    case "R1":
                    case "X1":
                        sdoiNode = doi.SDI.FirstOrDefault(o => o.name == "setMag");
                        if (sdoiNode != null)
                        {
                            val = sdoiNode.DAI.FirstOrDefault(o => o.name == "f").Val[0].Value;
                        }
                        break;

                    case "D":
                    case "SynId":
                    case "IntId":
                    case "BaseId":
                        // The DAI branches check Val.Length before indexing, so an empty Val array
                        // gives string.Empty. A null Val array still throws.
                        if (doi.DAI != null)
                        {
                            var setValDai = doi.DAI.FirstOrDefault(o => o.name == "setVal");

                            if (setValDai != null && setValDai.Val.Length > 0)
                            {
                                val = setValDai.Val[0].Value;
                            }
                        }
                        break;

                    case "InRef":
                        if (doi.DAI != null)
                        {
                            var setSrcRefDai = doi.DAI.FirstOrDefault(o => o.name == "setSrcRef");

                            if (setSrcRefDai != null && setSrcRefDai.Val.Length > 0)
                            {
                                val = setSrcRefDai.Val[0].Value;
                            }
                        }
                        break;
                    default:
                        break;
                }
            }

            return val;
        }

        /// <summary>
        /// Writes into the same places GetDOIValue reads from, but only for ARtg, VRtg, HzRtg, Rat,
        /// Cor, D and SynId. Every other name, including ASecRTG, LinLenkm or InRef, leaves the
        /// node unchanged. Nothing is created if missing, and there is no try block.
        /// </summary>
        public static void SetDOIValue(tLN parentNode, string doiName, string value)
        {
            // The fresh tSDI is replaced by the lookup result before it is used, so it never ends
            // up in the node.
            var sdoiNode = new tSDI();

            var doi = parentNode.DOI.FirstOrDefault(o => o.name == doiName);

            if (doi != null)
            {
                switch (doiName)
                {
                    case "ARtg":
                    case "VRtg":
                    case "HzRtg":
                        sdoiNode = doi.SDI.FirstOrDefault(o => o.name == "setMag");
                        if (sdoiNode != null)
                        {
                            sdoiNode.DAI.FirstOrDefault(o => o.name == "i").Val[0].Value = value;
                        }
                        break;

                    case "Rat":
                    case "Cor":
                        sdoiNode = doi.SDI.FirstOrDefault(o => o.name == "setMag");
                        if (sdoiNode != null)
                        {
                            sdoiNode.DAI.FirstOrDefault(o => o.name == "f").Val[0].Value = value;
                        }
                        break;

                    case "D":
                    case "SynId":
                        // Unlike the read path there is no null check here, so a DOI without a
                        // "setVal" DAI or without a first tVal throws.
                        doi.DAI.FirstOrDefault(o => o.name == "setVal").Val[0].Value = value;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Resolves a reference of the form "&lt;first&gt;/&lt;LN name&gt;.&lt;rest&gt;" to a
        /// logical node of device. A string that does not split into exactly two parts returns an
        /// empty new tLN, a null device returns an empty tLN, and no match returns null.
        /// </summary>
        public static tLN GetLnAssociated(tLDevice device, string setSrcRef)
        {
            var logicalNode = new tLN();

            // setSrcRef = "@PROT_1/ZMSLocal_TIED_IEDNAME/TCTR1.AmpSv.instMag.i"
            var ldInstAndOthers = setSrcRef.Split('/');

            // For "@LD1/TCTR1.AmpSv.instMag.i" the split gives ["@LD1", "TCTR1.AmpSv.instMag.i"]
            // and the first dot segment is "TCTR1".
            if (ldInstAndOthers.Length == 2)
            {
                // lnodePrefixInst = "TCTR1"
                var lnodePrefixInst = ldInstAndOthers[1].Split('.')[0];
                var lnClass = string.Empty;
                // The first class found wins, so the order of these checks decides the class when
                // a name contains more than one of them. A name containing none leaves lnClass
                // empty.
                if (lnodePrefixInst.Contains("MMXU")) lnClass = "MMXU";
                else if (lnodePrefixInst.Contains("MSQI")) lnClass = "MSQI";
                else if (lnodePrefixInst.Contains("MHAI")) lnClass = "MHAI";
                else if (lnodePrefixInst.Contains("MMXN")) lnClass = "MMXN";
                else if (lnodePrefixInst.Contains("MHAN")) lnClass = "MHAN";
                else if (lnodePrefixInst.Contains("TCTR")) lnClass = "TCTR";
                else if (lnodePrefixInst.Contains("TVTR")) lnClass = "TVTR";
                else if (lnodePrefixInst.Contains("TGSN")) lnClass = "TGSN";

                // Splitting on the class separates prefix from instance: "TCTR1" gives prefix ""
                // and inst "1", while "PTCTR2" gives prefix "P" and inst "2". The lookup below
                // matches on class and inst only.
                var prefixInst = lnodePrefixInst.Split(new string[] { lnClass }, StringSplitOptions.None);
                // prefix = ""
                var prefix = prefixInst[0];
                // inst = "1"
                var inst = prefixInst[1];

                if (device != null)
                {
                    logicalNode = device.LN.FirstOrDefault(o => o.lnClass == lnClass && o.inst == inst);
                }
                // MSQI, MHAI and MHAN nodes are not the end point. Their first DOI whose name
                // contains "InRef" holds, in the first value of its "setSrcRef" DAI, another
                // reference, which is resolved the same way.
                if (logicalNode != null && (lnClass == "MSQI" || lnClass == "MHAI" || lnClass == "MHAN"))
                {
                    // setSrcRef = "@PROT_1/ZMSLocal_TIED_IEDNAME/MMXU2314.TotW.instMag.i"
                    setSrcRef = logicalNode.DOI.FirstOrDefault(o => o.name.Contains("InRef")).DAI.FirstOrDefault(o => o.name == "setSrcRef").Val[0].Value;
                    // Recursion continues until it reaches a node of another class. A missing
                    // InRef DOI or setSrcRef DAI throws, since this method has no try block.
                    logicalNode = GetLnAssociated(device, setSrcRef);
                }

            }

            return logicalNode;
        }

        /// <summary>
        /// Brings the target's LNodeType with id lNodeId in line with use in the LDevice
        /// deviceInst. If no LN there has that lnType, the type is pruned. If it is used but not
        /// defined, it is copied from sourceTemplate. If both hold, nothing happens. An unknown
        /// device also leaves everything unchanged.
        /// </summary>
        public static void UpdateDataTypeTemplates(OpenSCL.Object configuration, tDataTypeTemplates sourceTemplate, string deviceInst, string lNodeId)
        {
            var device = GetLDevice(deviceInst, configuration);

            if (device == null)
            {
                return;
            }

            // lnType is compared case-sensitively here, unlike GetLNbyType.
            var logNode = device.LN.FirstOrDefault(p => p.lnType == lNodeId);
            var logicalNode = configuration.Configuration.DataTypeTemplates.LNodeType.FirstOrDefault(p => p.id == lNodeId);

            // The removal branch returns at once, so adding is only tried for a type that is still
            // in use.
            if (logNode == null)
            {
                RemoveDataTypeTemplate(configuration, lNodeId);
                return;
            }
            if (logicalNode == null)
            {
                AddDataTypeTemplate(configuration, sourceTemplate, lNodeId);
            }
        }

        /// <summary>
        /// Removes one LNodeType and then, level by level, the DOTypes, DATypes and EnumTypes that
        /// nothing left in the template references. All work happens on copied lists and is written
        /// back at the end, so an exception before the final assignments is logged and leaves the
        /// template unchanged.
        /// </summary>
        public static void RemoveDataTypeTemplate(OpenSCL.Object configuration, string lNodeType)
        {
            try
            {
                var dataTypeTemplate = GetDataTypeTemplates(configuration);

                if (dataTypeTemplate == null)
                {
                    return;
                }

                // Copies of the four arrays are edited. The removed LNodeType goes first, so it no
                // longer counts as a user of any DOType in the checks below.
                var lNodeTypeList = dataTypeTemplate.LNodeType.ToList();

                var lNode = lNodeTypeList.FirstOrDefault(ln => ln.id == lNodeType);

                if (lNode == null)
                {
                    return;
                }

                var doTypeList = dataTypeTemplate.DOType.ToList();
                var daTypeList = dataTypeTemplate.DAType.ToList();
                var enumTypeList = dataTypeTemplate.EnumType.ToList();

                lNodeTypeList.Remove(lNode);

                var doList = new List<string>();

                // The DO types of the removed node seed the candidate list. When that node has no
                // DO array, "GGIO_DIGITAL" seeds "SPS_DEBOUNCER" and "GGIO_OUTPUT" seeds "SPS".
                // Any other id seeds nothing, and then only the LNodeType itself is removed.
                if (lNode.DO != null)
                {
                    doList = lNode.DO.Where(doNode => doNode.type != null).Select(doNode => doNode.type).ToList();
                }
                else if (lNodeType == "GGIO_DIGITAL")
                {
                    doList.Add("SPS_DEBOUNCER");
                }
                else if (lNodeType == "GGIO_OUTPUT")
                {
                    doList.Add("SPS");
                }

                doList = doList.ToList().Distinct().ToList();

                // One level of SDO types is added up front, so nested DOTypes are examined
                // together with their parents in the first round.
                var sdoList = GetSdoList(doList, dataTypeTemplate);

                doList = doList.ToList().Concat(sdoList).ToList().Distinct().ToList();

                var doTypeToRemove = new List<tDOType>();

                // Each round tests the current candidates and marks unused DOTypes. The next
                // round's candidates are the SDO types of the DOTypes just marked. It stops when
                // no candidates remain or after Constants.MAX_DO_SUBLEVELS rounds, so nesting
                // deeper than that limit is left in place.
                for (int j = Constants.MAX_DO_SUBLEVELS; doList.Count > 0 && j > 0; j--)
                {
                    var doNodeToRemove = new List<tDOType>();

                    foreach (var item in doList)
                    {
                        var doNodeToKeep = new List<tDO>();

                        // A candidate is in use if any remaining LNodeType has a DO of that type.
                        // The loop keeps the first non-empty match and breaks.
                        foreach (var lNodeTypeExist in lNodeTypeList)
                        {
                            if (lNodeTypeExist.DO != null)
                            {
                                doNodeToKeep = lNodeTypeExist.DO.Where(o => o.type == item).ToList();
                            }
                            if (doNodeToKeep.Count > 0)
                            {
                                break;
                            }
                        }

                        var sdoNodeToKeep = new List<tSDO>();

                        // A candidate is also in use if an SDO in a DOType not yet marked refers
                        // to it. Example: L has DO type A, and A has SDO B. In round one B is kept
                        // because A is not marked yet. In round two A is marked and skipped, so B
                        // is removed.
                        foreach (var doNode in doTypeList)
                        {
                            if (doNode.SDO != null && !doTypeToRemove.Exists(o => o.id == doNode.id))
                            {
                                sdoNodeToKeep = doNode.SDO.Where(o => o.type == item).ToList();
                            }
                            if (sdoNodeToKeep.Count > 0)
                            {
                                break;
                            }
                        }

                        // Only candidates that match neither check are marked, and an id with no
                        // DOType in the template is skipped.
                        if (doNodeToKeep.Count == 0 && sdoNodeToKeep.Count == 0)
                        {
                            var doTypeNode = dataTypeTemplate.DOType.FirstOrDefault(o => o.id == item);
                            if (doTypeNode != null)
                            {
                                doNodeToRemove.Add(doTypeNode);
                            }
                        }
                    }

                    doTypeToRemove.AddRange(doNodeToRemove);

                    // Marked DOTypes are recorded before the next round's candidates are derived
                    // from their SDOs, which is what lets the skip in the SDO check take effect.
                    doList = GetSdoList(doNodeToRemove.Select(o => o.id).ToList(), dataTypeTemplate);
                }

                var doDaList = new List<string>();
                var doBdaList = new List<string>();

                // Removing the marked DOTypes from doTypeList first means the DA checks below only
                // see DOTypes that survive.
                foreach (var doNode in doTypeToRemove)
                {
                    doTypeList.RemoveAll(o => o.id == doNode.id);

                    if (doNode.DA != null)
                    {
                        // DAs with bType "Struct" give DAType candidates, and DAs with bType
                        // "Enum" give EnumType candidates. Both lists are deduplicated as they
                        // grow.
                        doDaList = doDaList.ToList().Concat(doNode.DA.Where(daNode => daNode.bType == "Struct" && daNode.type != null).Select(daNode => daNode.type)).ToList().Distinct().ToList();

                        doBdaList = doBdaList.ToList().Concat(doNode.DA.Where(daNode => daNode.bType == "Enum" && daNode.type != null).Select(daNode => daNode.type)).ToList().Distinct().ToList();
                    }
                }

                // As with DOTypes, one level of nested struct BDAs joins the DAType candidates
                // before the pruning rounds.
                var daList = GetBdaStructList(doDaList, dataTypeTemplate);

                doDaList = doDaList.ToList().Concat(daList).ToList().Distinct().ToList();
                doBdaList = doBdaList.ToList().Distinct().ToList();

                var daTypeToRemove = new List<tDAType>();

                // Same round scheme as for DOTypes, bounded by Constants.MAX_DA_SUBLEVELS. A
                // DAType stays when a surviving DOType has a DA of that type or an unmarked DAType
                // has a BDA of that type.
                for (int i = Constants.MAX_DA_SUBLEVELS; doDaList.Count > 0 && i > 0; i--)
                {
                    var daNodeToRemove = new List<tDAType>();

                    foreach (var item in doDaList)
                    {
                        var doNodeToKeep = new List<tDA>();

                        foreach (var doNode in doTypeList)
                        {
                            if (doNode.DA != null)
                            {
                                doNodeToKeep = doNode.DA.Where(o => o.type == item).ToList();
                            }
                            if (doNodeToKeep.Count > 0)
                            {
                                break;
                            }
                        }

                        var daNodeToKeep = new List<tBDA>();

                        foreach (var daNode in daTypeList)
                        {
                            if (daNode.BDA != null && !daTypeToRemove.Exists(o => o.id == daNode.id))
                            {
                                daNodeToKeep = daNode.BDA.Where(o => o.type == item).ToList();
                            }
                            if (daNodeToKeep.Count > 0)
                            {
                                break;
                            }
                        }

                        // Only DATypes that are unreferenced and present in the template are
                        // marked for this round.
                        if (doNodeToKeep.Count == 0 && daNodeToKeep.Count == 0)
                        {
                            var daTypeNode = dataTypeTemplate.DAType.FirstOrDefault(o => o.id == item);
                            if (daTypeNode != null)
                            {
                                daNodeToRemove.Add(daTypeNode);
                            }
                        }
                    }

                    daTypeToRemove.AddRange(daNodeToRemove);

                    doDaList = GetBdaStructList(daNodeToRemove.Select(o => o.id).ToList(), dataTypeTemplate);
                }

                // Removed DATypes contribute their Enum BDA types as further EnumType candidates.
                foreach (var daNode in daTypeToRemove)
                {
                    daTypeList.RemoveAll(o => o.id == daNode.id);

                    // This dereferences BDA without a null check, and any exception here ends up
                    // in the method's catch.
                    doBdaList = doBdaList.ToList().Concat(daNode.BDA.Where(bdaNode => bdaNode.bType == "Enum" && bdaNode.type != null).Select(bdaNode => bdaNode.type)).ToList();
                }

                doBdaList = doBdaList.ToList().Distinct().ToList();

                var enumTypeToRemove = new List<tEnumType>();

                // EnumTypes have no nesting, so one pass is enough. An enum is removed only when
                // no surviving DOType DA and no surviving DAType BDA has it as its type.
                foreach (var item in doBdaList)
                {
                    var doNodeToKeep = new List<tDA>();

                    foreach (var doNode in doTypeList)
                    {
                        if (doNode.DA != null)
                        {
                            doNodeToKeep = doNode.DA.Where(o => o.type == item).ToList();
                        }
                        if (doNodeToKeep.Count > 0)
                        {
                            break;
                        }
                    }

                    var daNodeToKeep = new List<tBDA>();

                    foreach (var daNode in daTypeList)
                    {
                        if (daNode.BDA != null)
                        {
                            daNodeToKeep = daNode.BDA.Where(o => o.type == item).ToList();
                        }
                        if (daNodeToKeep.Count > 0)
                        {
                            break;
                        }
                    }
                    if (doNodeToKeep.Count == 0 && daNodeToKeep.Count == 0)
                    {
                        var enumNode = dataTypeTemplate.EnumType.FirstOrDefault(o => o.id == item);
                        if (enumNode != null)
                        {
                            enumTypeToRemove.Add(enumNode);
                        }
                    }
                }


                foreach (var enumNode in enumTypeToRemove)
                {
                    enumTypeList.RemoveAll(o => o.id == enumNode.id);
                }

                // The edited lists replace the four template arrays here, and Distinct drops any
                // element repeated in a list.
                dataTypeTemplate.LNodeType = lNodeTypeList.ToArray().Distinct().ToArray();
                dataTypeTemplate.DOType = doTypeList.ToArray().Distinct().ToArray();
                dataTypeTemplate.DAType = daTypeList.ToArray().Distinct().ToArray();
                dataTypeTemplate.EnumType = enumTypeList.ToArray().Distinct().ToArray();
            }
            catch (Exception e)
            {
                logger.ErrorException(string.Format("Error removing data from DataTypeTemplate [logical node type: {0}].", lNodeType), e);
            }
        }

        /// <summary>
        /// Copies the LNodeType lNodeType from sourceTemplate into the configuration's templates
        /// together with the DOTypes, DATypes and EnumTypes it needs that the target appears to
        /// lack. Work happens on copies that are assigned back at the end. A missing source
        /// LNodeType is logged at Info level and nothing changes.
        /// </summary>
        public static void AddDataTypeTemplate(OpenSCL.Object configuration, tDataTypeTemplates sourceTemplate, string lNodeType)
        {
            try
            {
                var dataTypeTemplate = GetDataTypeTemplates(configuration);

                if (dataTypeTemplate == null)
                {
                    return;
                }

                var lNodeTypeList = dataTypeTemplate.LNodeType.ToList();
                var doTypeList = dataTypeTemplate.DOType.ToList();
                var daTypeList = dataTypeTemplate.DAType.ToList();
                var enumTypeList = dataTypeTemplate.EnumType.ToList();
                // sourceTemplate is not null-checked. A null source throws here and is logged by
                // the catch.
                var lNode = sourceTemplate.LNodeType.FirstOrDefault(ln => ln.id == lNodeType);

                if (lNode == null)
                {
                    logger.Info(string.Format("Unable to locate the \"{0}\" LNodeType in data type template of the measurement.", lNodeType));
                    return;
                }

                var doList = new List<string>();

                if (lNode.DO != null)
                {
                    doList = lNode.DO.Where(doNode => doNode.type != null).Select(doNode => doNode.type).ToList();
                }

                doList = doList.ToList().Distinct().ToList();

                // Unlike removal there is no round loop: the DO types and one level of their SDO
                // types are the only DOType candidates.
                var sdoList = GetSdoList(doList, sourceTemplate);

                doList = doList.ToList().Concat(sdoList).ToList().Distinct().ToList();

                var newDOTypeList = new List<tDOType>();

                // A candidate is treated as already present when a target LNodeType has a DO of
                // that type or a target DOType has an SDO of that type. Example: if no target node
                // or SDO uses type "A", the source DOType "A" is queued.
                foreach (var item in doList)
                {
                    var doNode = new List<tDO>();

                    foreach (var lNodeTypeExist in lNodeTypeList)
                    {
                        if (lNodeTypeExist.DO != null)
                        {
                            doNode = lNodeTypeExist.DO.Where(o => o.type == item).ToList();
                        }
                        if (doNode.Count > 0)
                        {
                            break;
                        }
                    }

                    var sdoNode = new List<tSDO>();

                    // Target DOTypes whose id is already queued in newDOTypeList are left out of
                    // the SDO check.
                    foreach (var doType in doTypeList)
                    {
                        if (doType.SDO != null && !newDOTypeList.Exists(o => o.id == doType.id))
                        {
                            sdoNode = doType.SDO.Where(o => o.type == item).ToList();
                        }
                        if (sdoNode.Count > 0)
                        {
                            break;
                        }
                    }

                    // Only candidates that are unreferenced in the target, and present as a DOType
                    // in the source, are queued.
                    if (doNode.Count == 0 && sdoNode.Count == 0 && sourceTemplate.DOType != null)
                    {
                        var doType = sourceTemplate.DOType.FirstOrDefault(o => o.id == item);

                        // The == test compares the source object with target entries directly.
                        // Duplicate ids are filtered later by the id check before AddRange.
                        if (doType != null && !doTypeList.Exists(p => p == doType))
                        {
                            newDOTypeList.Add(doType);
                        }
                    }
                }

                var daTypeAdd = new List<tDAType>();
                var enumTypeAdd = new List<tEnumType>();
                var doDaList = new List<string>();
                var doBdaList = new List<string>();

                // Only the queued DOTypes supply DAType and EnumType candidates, so types used
                // only by DOTypes judged already present are not copied.
                foreach (var item in newDOTypeList)
                {
                    if (item.DA != null)
                    {
                        doDaList = doDaList.ToList().Concat(item.DA.Where(daNode => daNode.bType == "Struct" && daNode.type != null).Select(daNode => daNode.type)).ToList().Distinct().ToList();

                        doBdaList = doBdaList.ToList().Concat(item.DA.Where(daNode => daNode.bType == "Enum" && daNode.type != null).Select(daNode => daNode.type)).ToList().Distinct().ToList();
                    }
                }

                // Nested struct types are looked up in the source template and added one level
                // deep.
                var daList = GetBdaStructList(doDaList, sourceTemplate);

                doDaList = doDaList.ToList().Concat(daList).ToList().Distinct().ToList();
                doBdaList = doBdaList.ToList().Distinct().ToList();

                // A DAType candidate is queued when no target DOType DA and no target DAType BDA
                // already uses it, and the source defines it.
                foreach (var item in doDaList)
                {
                    var doNode = new List<tDA>();

                    foreach (var doType in doTypeList)
                    {
                        if (doType.DA != null)
                        {
                            doNode = doType.DA.Where(o => o.type == item).ToList();
                        }
                        if (doNode.Count > 0)
                        {
                            break;
                        }
                    }

                    var daNode = new List<tBDA>();

                    foreach (var daType in daTypeList)
                    {
                        // Target DATypes whose id is already queued in daTypeAdd are skipped in
                        // the BDA check.
                        if (daType.BDA != null && !daTypeAdd.Exists(o => o.id == daType.id))
                        {
                            daNode = daType.BDA.Where(o => o.type == item).ToList();
                        }
                        if (daNode.Count > 0)
                        {
                            break;
                        }
                    }

                    // The source must have a DAType array, and the type must exist there, for it
                    // to be queued.
                    if (doNode.Count == 0 && daNode.Count == 0 && sourceTemplate.DAType != null)
                    {
                        var daType = sourceTemplate.DAType.FirstOrDefault(o => o.id == item);

                        if (daType != null && !daTypeList.Exists(p => p == daType))
                        {
                            daTypeAdd.Add(daType);
                        }
                    }
                }

                // Enum BDAs of the queued DATypes extend the enum candidates. A queued DAType
                // without a BDA array throws here and goes to the catch.
                foreach (var item in daTypeAdd)
                {
                    doBdaList = doBdaList.ToList().Concat(item.BDA.Where(bdaNode => bdaNode.bType == "Enum" && bdaNode.type != null).Select(bdaNode => bdaNode.type)).ToList();
                }

                doBdaList = doBdaList.ToList().Distinct().ToList();

                // Enums are queued when no target DOType DA or DAType BDA already names them and
                // the source defines them.
                foreach (var item in doBdaList)
                {
                    var doNode = new List<tDA>();

                    foreach (var doType in doTypeList)
                    {
                        if (doType.DA != null)
                        {
                            doNode = doType.DA.Where(o => o.type == item).ToList();
                        }
                        if (doNode.Count > 0)
                        {
                            break;
                        }
                    }

                    var daNode = new List<tBDA>();

                    foreach (var daType in daTypeList)
                    {
                        if (daType.BDA != null)
                        {
                            daNode = daType.BDA.Where(o => o.type == item).ToList();
                        }
                        if (daNode.Count > 0)
                        {
                            break;
                        }
                    }

                    if (doNode.Count == 0 && daNode.Count == 0 && sourceTemplate.EnumType != null)
                    {
                        var enumType = sourceTemplate.EnumType.FirstOrDefault(o => o.id == item);

                        if (enumType != null && !enumTypeList.Exists(p => p == enumType))
                        {
                            enumTypeAdd.Add(enumType);
                        }
                    }
                }

                // The LNodeType is added only when its id is missing, so calling again for a type
                // already present does not duplicate it.
                if (!lNodeTypeList.Exists(p => p.id == lNode.id))
                {
                    lNodeTypeList.Add(lNode);
                }
                // Each type list receives only entries whose id is not already there, so existing
                // target definitions take precedence over source ones with the same id.
                doTypeList.AddRange(newDOTypeList.Where(o => !doTypeList.Exists(p => p.id == o.id)));
                daTypeList.AddRange(daTypeAdd.Where(o => !daTypeList.Exists(p => p.id == o.id)));
                enumTypeList.AddRange(enumTypeAdd.Where(o => !enumTypeList.Exists(p => p.id == o.id)));

                dataTypeTemplate.LNodeType = lNodeTypeList.ToArray().Distinct().ToArray();
                dataTypeTemplate.DOType = doTypeList.ToArray().Distinct().ToArray();
                dataTypeTemplate.DAType = daTypeList.ToArray().Distinct().ToArray();
                dataTypeTemplate.EnumType = enumTypeList.ToArray().Distinct().ToArray();
            }
            catch (Exception e)
            {
                logger.ErrorException(string.Format("Error adding data in DataTypeTemplate [logical node type: {0}].", lNodeType), e);
            }
        }

        /// <summary>
        /// Builds DOI "NamPlt" with one DAI "d" whose sAddr joins the four numbers with '|' and
        /// whose value is value. Addresses 10, 0, 2 and 5 give "10|0|2|5".
        /// </summary>
        public static tDOI CreateDOINamPlt(int lnAddress, int dataIndex, int doAddress, int daAddress, string value)
        {
            tDAI daiNode = CreateDAI("d", string.Format("{0}|{1}|{2}|{3}", lnAddress, dataIndex, doAddress, daAddress), null, value);

            return CreateDOI("NamPlt", null, null, new List<tDAI>() { daiNode });
        }

        /// <summary>
        /// Same as the four-address overload, with monAddr appended as a fifth field, for example
        /// "10|0|2|5|M".
        /// </summary>
        public static tDOI CreateDOINamPlt(int lnAddress, int dataIndex, int doAddress, int daAddress, string monAddr, string value)
        {
            tDAI daiNode = CreateDAI("d", string.Format("{0}|{1}|{2}|{3}|{4}", lnAddress, dataIndex, doAddress, daAddress, monAddr), null, value);

            return CreateDOI("NamPlt", null, null, new List<tDAI>() { daiNode });
        }

        /// <summary>
        /// DAI "t" with sAddr from the four numbers and no value. CreateQDAI builds the same shape
        /// named "q".
        /// </summary>
        public static tDAI CreateTDAI(int lnAddr, int dataIndex, int doAddr, int daAddr)
        {
            return CreateDAI("t", string.Format("{0}|{1}|{2}|{3}", lnAddr, dataIndex, doAddr, daAddr));
        }

        public static tDAI CreateQDAI(int lnAddr, int dataIndex, int doAddr, int daAddr)
        {
            return CreateDAI("q", string.Format("{0}|{1}|{2}|{3}", lnAddr, dataIndex, doAddr, daAddr));
        }

        /// <summary>
        /// Assembles a DOI holding SDI "cVal" (mag and ang) and DAIs "q" and "t". All four
        /// addresses share the lnAddr, dataIndex and doAddr prefix, and monAddr reaches only the
        /// cVal children.
        /// </summary>
        public static tDOI CreateDOIWithCVal(string doName, int lnAddr, int dataIndex, int doAddr, int magAddr, int angAddr, int qAddr, int tAddr, string monAddr = "")
        {
            return CreateDOI(doName, null, new List<tSDI>() { CreateMagAngSDI("cVal", lnAddr, dataIndex, doAddr, magAddr, angAddr, true, monAddr) },
                                           new List<tDAI>() { CreateQDAI(lnAddr, dataIndex, doAddr, qAddr), CreateTDAI(lnAddr, dataIndex, doAddr, tAddr) });
        }

        /// <summary>
        /// Returns SDI name holding SDI "mag" and, when hasAng is true, SDI "ang". Each holds DAI
        /// "f" whose sAddr is the address prefix plus its own address.
        /// </summary>
        public static tSDI CreateMagAngSDI(string name, int lnAddr, int dataIndex, int doAddr, int magAddr, int angAddr, bool hasAng = true, string monAddr = "")
        {
            // A non-empty monAddr gains a leading '|' so it becomes an extra field. For 1, 2, 3, 4
            // and monAddr "7" the mag sAddr is "1|2|3|4|7"; with an empty monAddr it is "1|2|3|4".
            monAddr = monAddr != string.Empty ? '|' + monAddr : monAddr;

            var value = string.Format("{0}|{1}|{2}|{3}{4}", lnAddr, dataIndex, doAddr, magAddr, monAddr);
            var dai = CreateDAI("f", value);

            var magNode = CreateSDI("mag", null, new List<tDAI>() { dai });

            var sdoiList = new List<tSDI>() { magNode };

            // With hasAng false, angAddr is not used and the SDI contains only "mag".
            if (hasAng)
            {
                value = string.Format("{0}|{1}|{2}|{3}{4}", lnAddr, dataIndex, doAddr, angAddr, monAddr);
                dai = CreateDAI("f", value);

                var angNode = CreateSDI("ang", null, new List<tDAI>() { dai });
                sdoiList.Add(angNode);
            }
            return CreateSDI(name, null, null, sdoiList);
        }

        /// <summary>
        /// The mag-only counterpart of CreateMagAngSDI. It returns the "mag" SDI itself, not a
        /// wrapper.
        /// </summary>
        public static tSDI CreateMagSDI(int lnAddr, int dataIndex, int doAddr, int magAddr, string monAddr = "")
        {
            monAddr = monAddr != string.Empty ? '|' + monAddr : monAddr;

            var value = string.Format("{0}|{1}|{2}|{3}{4}", lnAddr, dataIndex, doAddr, magAddr, monAddr);
            var dai = CreateDAI("f", value);

            return CreateSDI("mag", null, new List<tDAI>() { dai });
        }

        /// <summary>
        /// Builds DOI "InRef" with DAI "setSrcRef" whose value is daValue. The overload below lets
        /// the DOI name vary, for example "InRef2".
        /// </summary>
        public static tDOI CreateInRefDOI(int lnAddr, int dataIndex, int doAddr, int daAddr, string daValue)
        {
            return CreateDOIWithOneDAI("InRef", "setSrcRef", daValue, lnAddr, dataIndex, doAddr, daAddr);
        }

        public static tDOI CreateInRefDOI(string name, int lnAddr, int dataIndex, int doAddr, int daAddr, string daValue)
        {
            return CreateDOIWithOneDAI(name, "setSrcRef", daValue, lnAddr, dataIndex, doAddr, daAddr);
        }

        /// <summary>
        /// The four addresses go into sAddr, and daValue becomes the DAI's only tVal.
        /// </summary>
        public static tDOI CreateDOIWithOneDAI(string doName, string daName, string daValue, int lnAddr, int dataIndex, int doAddr, int daAddr)
        {
            var value = string.Format("{0}|{1}|{2}|{3}", lnAddr, dataIndex, doAddr, daAddr);
            var dai = CreateDAI(daName, value);

            // The value is attached after CreateDAI so that a null daValue still yields a Val
            // array containing one tVal.
            dai.Val = new List<tVal> { CreateVal(daValue) }.ToArray();

            return CreateDOI(doName, null, null, new List<tDAI>() { dai });
        }

        /// <summary>
        /// Like CreateDOIWithCVal but with a single "instMag" SDI and no monitoring address.
        /// </summary>
        public static tDOI CreateDOIWithInstMag(string doName, int lnAddr, int dataIndex, int doAddr, int instMagFAddr, int qAddr, int tAddr)
        {
            return CreateDOI(doName, null, new List<tSDI>() { CreateInstMagSDI(lnAddr, dataIndex, doAddr, instMagFAddr, "") },
                                           new List<tDAI>() { CreateQDAI(lnAddr, dataIndex, doAddr, qAddr), CreateTDAI(lnAddr, dataIndex, doAddr, tAddr) });
        }

        /// <summary>
        /// Produces SDI "instMag" with DAI "f". For 1, 2, 3 and 9 the sAddr is "1|2|3|9".
        /// </summary>
        public static tSDI CreateInstMagSDI(int lnAddr, int dataIndex, int doAddr, int instMagAddr, string monAddr = "")
        {
            monAddr = monAddr != string.Empty ? '|' + monAddr : monAddr;

            var value = string.Format("{0}|{1}|{2}|{3}{4}", lnAddr, dataIndex, doAddr, instMagAddr, monAddr);
            var dai = CreateDAI("f", value);

            return CreateSDI("instMag", null, new List<tDAI>() { dai });
        }

        /// <summary>
        /// seqAddr is inserted as text in the fourth field. With the default seqName "" the DAI
        /// still gets a tVal with an empty value, because CreateDAI skips only null.
        /// </summary>
        public static tDAI CreateDDAI(int lnAddr, int dataIndex, int doAddr, string seqAddr, string seqName = "")
        {
            return CreateDAI("d", string.Format("{0}|{1}|{2}|{3}", lnAddr, dataIndex, doAddr, seqAddr), null, seqName);
        }

        /// <summary>
        /// Same shape as CreateInRefDOI, but the DOI is named "ClcSrc".
        /// </summary>
        public static tDOI CreateClcSrcDOI(int lnAddr, int dataIndex, int doAddr, int daAddr, string daValue)
        {
            return CreateDOIWithOneDAI("ClcSrc", "setSrcRef", daValue, lnAddr, dataIndex, doAddr, daAddr);
        }

        /// <summary>
        /// Rewrites the LN part of a two-part reference to point at logicalNode while keeping the
        /// first part and the data path. Strings that do not split into two parts at '/' are
        /// returned unchanged.
        /// </summary>
        public static string UpdateMeasureReferences(string setSrcRef, tLN logicalNode)
        {
            var inRef = setSrcRef;
            var ldInstAndOthers = setSrcRef.Split('/');

            if (ldInstAndOthers.Length == 2)
            {
                var lnodePrefixInst = ldInstAndOthers[1].Split('.');
                var lnClass = logicalNode.lnClass;

                // An MSQI, MHAI or MHAN name in the reference keeps its class, and only prefix and
                // inst come from logicalNode. Otherwise logicalNode's own class is used.
                if (lnodePrefixInst[0].Contains("MSQI")) lnClass = "MSQI";
                else if (lnodePrefixInst[0].Contains("MHAI")) lnClass = "MHAI";
                else if (lnodePrefixInst[0].Contains("MHAN")) lnClass = "MHAN";

                // Everything after the first dot segment is kept in order as the data path.
                var others = lnodePrefixInst.ToList().GetRange(1, lnodePrefixInst.Length - 1).ToList();

                // For "@LD1/TCTR1.AmpSv.instMag.i" and a node with prefix "P", class TVTR and inst
                // "3", the result is "@LD1/PTVTR3.AmpSv.instMag.i".
                inRef = string.Format("{0}/{1}{2}{3}.{4}", ldInstAndOthers[0], logicalNode.prefix, lnClass, logicalNode.inst, string.Join(".", others));
            }
            return inRef;
        }

        /// <summary>
        /// Rebuilds the InRef DOs of the LNodeType lnType to match the InRef DOIs present on lNode,
        /// all typed "ORG", and makes sure an "ORG" DOType exists. Null arguments or an unknown
        /// type return early. A null DO or DOI array throws, since there is no try block.
        /// </summary>
        public static void UpdateLNDataTypeTemplateInRefs(tLN lNode, tDataTypeTemplates templates, tDataTypeTemplates sourceDataTypeTemplates, string lnType)
        {
            if (templates == null || sourceDataTypeTemplates == null || lNode == null)
            {
                return;
            }

            var lNodeType = GetLNodeType(templates, lnType);

            if (lNodeType == null)
            {
                return;
            }

            // Every existing DO whose name starts with "InRef" is dropped, whatever its type, so
            // stale InRef entries do not survive.
            var doList = lNodeType.DO.Where(p => !p.name.StartsWith("InRef")).ToList();
            var inDOIList = new List<string>();

            if (lNode != null)
            {
                inDOIList = lNode.DOI.Where(p => p.name.StartsWith("InRef")).Select(p => p.name).ToList().ToList();
            }

            // One "ORG" DO is appended per InRef DOI, after the other DOs. DOs Mod and InRef1 with
            // DOIs InRef1 and InRef2 become Mod, InRef1 and InRef2, with both InRefs typed "ORG".
            inDOIList.ForEach(p => doList.Add(CreateDO(p, "ORG")));

            lNodeType.DO = doList.ToArray();

            // The ORG DOType is needed only when at least one InRef DO was added.
            if (inDOIList.Count > 0)
            {
                // The target check ignores case, but the copy from the source needs the exact id
                // "ORG". If the source also lacks it, nothing is added.
                var org = templates.DOType.FirstOrDefault(p => p.id.ToUpper() == "ORG");
                if (org == null)
                {
                    org = sourceDataTypeTemplates.DOType.FirstOrDefault(o => o.id == "ORG");
                    if (org != null)
                    {
                        var doTypeList = templates.DOType.ToList();
                        doTypeList.Add(org);
                        templates.DOType = doTypeList.ToArray();
                    }
                }
            }
        }

        public static string GetMeasurement(string setSrcRef)
        {
            var measure = string.Empty;

            var lnodePrefixInst = setSrcRef.Split('.');

            if (lnodePrefixInst.Length >= 2)
            {
                measure = lnodePrefixInst[1];
            }

            return measure;
        }

        /// <summary>
        /// A TCTR node reads ARtg and any other class reads VRtg. A null node gives 1.
        /// </summary>
        public static decimal GetNominalValue(tLN inputNode)
        {
            if (inputNode != null)
            {
                var doiName = inputNode.lnClass == "TCTR" ? "ARtg" : "VRtg";

                // Takes the first value of DAI "i" under SDI "setMag". A missing link throws, and
                // decimal.Parse of "400" gives 400.
                return decimal.Parse(inputNode.DOI.FirstOrDefault(p => p.name == doiName).SDI.Where(a => a.name == "setMag").ToList()[0].DAI.Where(a => a.name == "i").ToList()[0].Val[0].Value);
            }
            else
            {
                return 1;
            }

        }


        /// <summary>
        /// Returns an empty new tLDevice when the reference does not split into exactly two parts
        /// at '/'. Otherwise it returns GetLDevice's result, which is null when no device matches.
        /// </summary>
        public static tLDevice GetDeviceAssociated(OpenSCL.Object configuration, string setSrcRef)
        {
            var lDevice = new tLDevice();

            // setSrcRef = "@PROT_1/ZMSLocal_TIED_IEDNAME/TCTR1.AmpSv.instMag.i"
            var ldInstAndOthers = setSrcRef.Split('/');

            if (ldInstAndOthers.Length == 2)
            {
                // Substring(1) drops the first character, so "@LD1" is looked up as "LD1",
                // ignoring case.
                lDevice = GetLDevice(ldInstAndOthers[0].Substring(1), configuration); //"@IED"
            }
            return lDevice;
        }
        #endregion

        /// <summary>
        /// Shared by every method to record caught errors. LogManager.GetCurrentClassLogger names
        /// the logger after this class.
        /// </summary>
        private static Logger logger = LogManager.GetCurrentClassLogger();
    }
}
