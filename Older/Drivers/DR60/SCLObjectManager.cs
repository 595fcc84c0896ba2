/*
 * Static helpers that build, read, re-address and clean up IEC 61850 SCL configuration objects.
 * The Create methods build DOI/SDI/DAI trees through the base class helpers (CreateDAI, CreateSDI,
 * CreateDOI). Each leaf DAI gets an sAddr of the form "a|b|c|d", optionally with a fifth
 * monitoring segment. The Get/Set and address methods find a DOI on a logical node by name and
 * walk a fixed child path chosen by that name. The DataTypeTemplate methods copy a logical node
 * type and the DO, DA and enum types it needs from a source template, or remove a type and
 * cascade-prune whatever nothing else references. The device methods resolve "device/LN.data"
 * reference strings to logical nodes and rated values.
 */
using IEC61850.SCL;
using System;
using System.Collections.Generic;
using System.Linq;
using Components.IEC61850.Util;
using NLog;

namespace Drivers.DR60
{
    public class SCLObjectManager : SCLObjectManagerBase
    {
        /// <summary>
        /// Shared by every method that catches exceptions; those methods log the error and return
        /// normally instead of rethrowing.
        /// </summary>
        private static Logger logger = LogManager.GetLogger("Drivers.SCLObjectManager");

        #region Object Create

        /// <summary>
        /// Builds a NamPlt DOI with one "d" DAI whose address joins the four numbers with pipes,
        /// e.g. (3,0,1,2) gives "3|0|1|2". The text is passed as CreateDAI's fourth argument.
        /// </summary>
        public static tDOI CreateDOINamPlt(int lnAddress, int dataIndex, int doAddress, int daAddress, string value)
        {
            var dai = CreateDAI("d", $"{lnAddress}|{dataIndex}|{doAddress}|{daAddress}", null, value, null);
            return CreateDOI("NamPlt", null, null, new List<tDAI> { dai });
        }

        /// <summary>
        /// Same as the four-segment overload, but monAddr becomes a fifth segment unconditionally,
        /// so an empty monAddr still leaves a trailing "|" (e.g. "3|0|1|2|").
        /// </summary>
        public static tDOI CreateDOINamPlt(int lnAddress, int dataIndex, int doAddress, int daAddress, string monAddr, string value)
        {
            var dai = CreateDAI("d", $"{lnAddress}|{dataIndex}|{doAddress}|{daAddress}|{monAddr}", null, value, null);
            return CreateDOI("NamPlt", null, null, new List<tDAI> { dai });
        }

        /// <summary>
        /// Produces a DOI with a cVal SDI (mag and ang, each holding an "f" DAI) plus q and t DAIs,
        /// all sharing the lnAddr|dataIndex|doAddr prefix. monAddr is appended only to the mag and
        /// ang addresses, never to q or t.
        /// </summary>
        public static tDOI CreateDOIWithCVal(string doName, int lnAddr, int dataIndex, int doAddr, int magAddr, int angAddr, int qAddr, int tAddr, string monAddr = "")
        {
            var cValSDI = CreateMagAngSDI("cVal", lnAddr, dataIndex, doAddr, magAddr, angAddr, true, monAddr);
            var qDAI = CreateQDAI(lnAddr, dataIndex, doAddr, qAddr);
            var tDAI = CreateTDAI(lnAddr, dataIndex, doAddr, tAddr);
            return CreateDOI(doName, null, new List<tSDI> { cValSDI }, new List<tDAI> { qDAI, tDAI });
        }

        /// <summary>
        /// Unlike the NamPlt builders, the value is not passed to CreateDAI; it is set afterwards
        /// as a one-element Val array on the DAI.
        /// </summary>
        public static tDOI CreateDOIWithOneDAI(string doName, string daName, string daValue, int lnAddr, int dataIndex, int doAddr, int daAddr)
        {
            var daAddress = $"{lnAddr}|{dataIndex}|{doAddr}|{daAddr}";

            var daiVal = CreateDAI(daName, daAddress, null);
            daiVal.Val = new List<tVal> { CreateVal(daValue) }.ToArray();

            return CreateDOI(doName, null, null, new List<tDAI> { daiVal });
        }

        /// <summary>
        /// Same shape as CreateDOIWithCVal but with an instMag SDI holding one "f" DAI, and no
        /// monitoring segment on any address.
        /// </summary>
        public static tDOI CreateDOIWithInstMag(string doName, int lnAddr, int dataIndex, int doAddr, int instMagFAddr, int qAddr, int tAddr)
        {
            var instMagSDI = CreateInstMagSDI(lnAddr, dataIndex, doAddr, instMagFAddr);
            var qDAI = CreateQDAI(lnAddr, dataIndex, doAddr, qAddr);
            var tDAI = CreateTDAI(lnAddr, dataIndex, doAddr, tAddr);
            return CreateDOI(doName, null, new List<tSDI> { instMagSDI }, new List<tDAI> { qDAI, tDAI });
        }

        public static tSDI CreateInstMagSDI(int lnAddr, int dataIndex, int doAddr, int instMagAddr, string monAddr = "")
        {
            // The separator is only added for a non-empty monAddr, so the default gives four
            // segments: (1,2,3,4,"") yields "1|2|3|4" and (1,2,3,4,"7") yields "1|2|3|4|7".
            monAddr = monAddr != string.Empty ? "|" + monAddr : monAddr;
            var instMagAddress = $"{lnAddr}|{dataIndex}|{doAddr}|{instMagAddr}{monAddr}";

            var daiF = CreateDAI("f", instMagAddress, null);
            return CreateSDI("instMag", null, new List<tDAI> { daiF });
        }

        /// <summary>
        /// Same addressing rule as CreateInstMagSDI, but the SDI is named "mag".
        /// </summary>
        public static tSDI CreateMagSDI(int lnAddr, int dataIndex, int doAddr, int magAddr, string monAddr = "")
        {
            monAddr = monAddr != string.Empty ? "|" + monAddr : monAddr;
            var magAddress = $"{lnAddr}|{dataIndex}|{doAddr}|{magAddr}{monAddr}";

            var daiF = CreateDAI("f", magAddress, null);
            return CreateSDI("mag", null, new List<tDAI> { daiF });
        }

        /// <summary>
        /// Quality attribute "q" with a plain four-segment address and no value.
        /// </summary>
        public static tDAI CreateQDAI(int lnAddr, int dataIndex, int doAddr, int daAddr)
        {
            return CreateDAI("q", $"{lnAddr}|{dataIndex}|{doAddr}|{daAddr}", null);
        }

        /// <summary>
        /// Timestamp attribute "t", addressed the same way as the q DAI.
        /// </summary>
        public static tDAI CreateTDAI(int lnAddr, int dataIndex, int doAddr, int daAddr)
        {
            return CreateDAI("t", $"{lnAddr}|{dataIndex}|{doAddr}|{daAddr}", null);
        }

        /// <summary>
        /// The last segment is a caller-supplied string rather than a number. seqName goes into the
        /// same CreateDAI argument position that the NamPlt builders use for their value.
        /// </summary>
        public static tDAI CreateDDAI(int lnAddr, int dataIndex, int doAddr, string seqAddr, string seqName = "")
        {
            return CreateDAI("d", $"{lnAddr}|{dataIndex}|{doAddr}|{seqAddr}", null, seqName);
        }

        /// <summary>
        /// Builds a two-level SDI: the outer SDI named by the caller holds child SDIs "mag" and,
        /// when hasAng is true, "ang", each with one "f" DAI. Both children share the monitoring
        /// suffix. For example, (.., 4, 5, true, "9") gives addresses "..|4|9" and "..|5|9"; with
        /// hasAng false the ang child and the angAddr argument are ignored.
        /// </summary>
        public static tSDI CreateMagAngSDI(string name, int lnAddr, int dataIndex, int doAddr, int magAddr, int angAddr, bool hasAng = true, string monAddr = "")
        {
            monAddr = monAddr != string.Empty ? "|" + monAddr : monAddr;
            var magAddress = $"{lnAddr}|{dataIndex}|{doAddr}|{magAddr}{monAddr}";
            var daiFMag = CreateDAI("f", magAddress, null);
            var sdiMag = CreateSDI("mag", null, new List<tDAI> { daiFMag });
            var sdis = new List<tSDI> { sdiMag };
            if (hasAng)
            {
                var angAddress = $"{lnAddr}|{dataIndex}|{doAddr}|{angAddr}{monAddr}";
                var daiFAng = CreateDAI("f", angAddress, null);
                var sdiAng = CreateSDI("ang", null, new List<tDAI> { daiFAng });
                sdis.Add(sdiAng);
            }

            // The children are passed as SDIs in the fourth argument and the DAI list is null, so
            // the outer SDI contains no DAIs of its own.
            return CreateSDI(name, null, null, sdis);
        }

        /// <summary>
        /// InRef DOI whose setSrcRef DAI holds a reference string; GetLnAssociated and
        /// UpdateMeasureReferences later parse strings of this kind.
        /// </summary>
        public static tDOI CreateInRefDOI(int lnAddr, int dataIndex, int doAddr, int daAddr, string daValue)
        {
            return CreateDOIWithOneDAI("InRef", "setSrcRef", daValue, lnAddr, dataIndex, doAddr, daAddr);
        }

        /// <summary>
        /// Same as the InRef overload above, but lets the caller choose the DOI name (e.g. numbered
        /// InRef entries).
        /// </summary>
        public static tDOI CreateInRefDOI(string name, int lnAddr, int dataIndex, int doAddr, int daAddr, string daValue)
        {
            return CreateDOIWithOneDAI(name, "setSrcRef", daValue, lnAddr, dataIndex, doAddr, daAddr);
        }

        /// <summary>
        /// Same one-DAI setSrcRef shape as InRef, under the DOI name ClcSrc.
        /// </summary>
        public static tDOI CreateClcSrcDOI(int lnAddr, int dataIndex, int doAddr, int daAddr, string daValue)
        {
            return CreateDOIWithOneDAI("ClcSrc", "setSrcRef", daValue, lnAddr, dataIndex, doAddr, daAddr);
        }

        #endregion

        #region Get/Set value

        /// <summary>
        /// Returns the first Val of a setting, reached by a path fixed by doiName. Rating names
        /// read setMag/i, numeric settings read setMag/f, D and the Id names read the setVal DAI,
        /// and InRef reads setSrcRef. The result is an empty string when the DOI is missing, the
        /// name is not listed, or the expected node or value is absent. In the setMag branches,
        /// once setMag exists the i or f DAI with at least one Val is required, otherwise an
        /// exception is thrown.
        /// </summary>
        public static string GetDOIValue(tLN parentNode, string doiName)
        {
            string value = string.Empty;
            tSDI sdi = null;

            var doiNode = parentNode.DOI.FirstOrDefault(o => o.name == doiName);
            if (doiNode != null)
            {
                switch (doiName)
                {
                    case "ARtg":
                    case "VRtg":
                    case "HzRtg":
                    case "ASecRTG":
                    case "VSecRTG":
                        // The secondary ratings ASecRTG and VSecRTG are readable here, but
                        // SetDOIValue and UpdateInputNodeAddress do not handle them.
                        sdi = doiNode.SDI.FirstOrDefault(o => o.name == "setMag");
                        if (sdi != null)
                        {
                            value = sdi.DAI.FirstOrDefault(o => o.name == "i").Val[0].Value;
                        }
                        break;
                    case "Rat":
                    case "Cor":
                    case "LinLenkm":
                    case "R0":
                    case "X0":
                    case "R1":
                    case "X1":
                        sdi = doiNode.SDI.FirstOrDefault(o => o.name == "setMag");
                        if (sdi != null)
                        {
                            value = sdi.DAI.FirstOrDefault(o => o.name == "f").Val[0].Value;
                        }
                        break;
                    case "D":
                    case "SynId":
                    case "IntId":
                    case "BaseId":
                        // These branches tolerate a DOI with no DAI array and a DAI with an empty
                        // Val array, returning an empty string.
                        if (doiNode.DAI != null)
                        {
                            var daiNode = doiNode.DAI.FirstOrDefault(o => o.name == "setVal");
                            if (daiNode != null && daiNode.Val.Length > 0)
                            {
                                value = daiNode.Val[0].Value;
                            }
                        }
                        break;
                    case "InRef":
                        if (doiNode.DAI != null)
                        {
                            var daiNode = doiNode.DAI.FirstOrDefault(o => o.name == "setSrcRef");
                            if (daiNode != null && daiNode.Val.Length > 0)
                            {
                                value = daiNode.Val[0].Value;
                            }
                        }
                        break;
                    default:
                        break;
                }
            }

            return value;
        }

        /// <summary>
        /// Overwrites Val[0] of an existing node and never creates structure. Only ARtg, VRtg,
        /// HzRtg, Rat, Cor, D and SynId are written; any other name, or a missing DOI, is silently
        /// ignored.
        /// </summary>
        public static void SetDOIValue(tLN parentNode, string doiName, string value)
        {
            tSDI sdi = null;

            var doiNode = parentNode.DOI.FirstOrDefault(o => o.name == doiName);
            if (doiNode != null)
            {
                switch (doiName)
                {
                    case "ARtg":
                    case "VRtg":
                    case "HzRtg":
                        sdi = doiNode.SDI.FirstOrDefault(o => o.name == "setMag");
                        if (sdi != null)
                        {
                            sdi.DAI.FirstOrDefault(o => o.name == "i").Val[0].Value = value;
                        }
                        break;
                    case "Rat":
                    case "Cor":
                        sdi = doiNode.SDI.FirstOrDefault(o => o.name == "setMag");
                        if (sdi != null)
                        {
                            sdi.DAI.FirstOrDefault(o => o.name == "f").Val[0].Value = value;
                        }
                        break;
                    case "D":
                    case "SynId":
                        // No null checks on this path: the DOI must have a DAI array containing
                        // setVal with at least one Val, or an exception is thrown.
                        doiNode.DAI.FirstOrDefault(o => o.name == "setVal").Val[0].Value = value;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Rewrites the sAddr of the same leaf that SetDOIValue would write, for the same set of
        /// names, using GetNewAddress to replace the address's second segment with lnAddress.
        /// </summary>
        public static void UpdateInputNodeAddress(tLN parentNode, string doiName, int lnAddress)
        {
            tSDI sdi = null;

            var doiNode = parentNode.DOI.FirstOrDefault(o => o.name == doiName);
            if (doiNode != null)
            {
                switch (doiName)
                {
                    case "ARtg":
                    case "VRtg":
                    case "HzRtg":
                        sdi = doiNode.SDI.FirstOrDefault(o => o.name == "setMag");
                        if (sdi != null)
                        {
                            var daiNode = sdi.DAI.FirstOrDefault(o => o.name == "i");
                            daiNode.sAddr = GetNewAddress(daiNode.sAddr, lnAddress);
                        }
                        break;
                    case "Rat":
                    case "Cor":
                        sdi = doiNode.SDI.FirstOrDefault(o => o.name == "setMag");
                        if (sdi != null)
                        {
                            var daiNode = sdi.DAI.FirstOrDefault(o => o.name == "f");
                            daiNode.sAddr = GetNewAddress(daiNode.sAddr, lnAddress);
                        }
                        break;
                    case "D":
                    case "SynId":
                        var node = doiNode.DAI.FirstOrDefault(o => o.name == "setVal");
                        node.sAddr = GetNewAddress(node.sAddr, lnAddress);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Gives each node in order the first entry of availableAddresses and removes it, so the
        /// caller's list shrinks by one per node. All of the node's setting addresses are rebased
        /// to that number. If the list runs out, the indexing throws and the exception is logged;
        /// nodes already processed keep their new addresses and the rest stay unchanged.
        /// </summary>
        public static void UpdateAddresses(System.Collections.Generic.List<tLN> nodes, List<int> availableAddresses)
        {
            try
            {
                foreach (var node in nodes)
                {
                    var address = availableAddresses[0];
                    availableAddresses.RemoveAt(0);

                    // TCTR nodes carry their rating in ARtg, other nodes in VRtg; the remaining
                    // names are attempted on every node, and absent DOIs are skipped by
                    // UpdateInputNodeAddress.
                    var magDoiName = ((node.lnClass == "TCTR") ? "ARtg" : "VRtg");
						UpdateInputNodeAddress(node, magDoiName, address);
						UpdateInputNodeAddress(node, "HzRtg", address);
						UpdateInputNodeAddress(node, "Rat", address);
						UpdateInputNodeAddress(node, "Cor", address);
						UpdateInputNodeAddress(node, "D", address);
						UpdateInputNodeAddress(node, "SynId", address);
					}
            }
            catch (Exception ex)
            {
                logger.ErrorException("Error updating the Data Attributes addresses.", ex);
            }
        }

        #endregion

        #region DataTypeTemplate Methods

        /// <summary>
        /// Keeps the target's templates in step with one logical node type. If no LN in the device
        /// uses lNodeId, the type and its now-unused dependencies are removed. If an LN uses it but
        /// the target has no such LNodeType, it is copied from sourceTemplate. Nothing changes when
        /// the device is not found or when both the LN and the type already exist.
        /// </summary>
        public static void UpdateDataTypeTemplates(OpenSCL.Object configuration,
            tDataTypeTemplates sourceTemplate,
            string deviceInst, string lNodeId)
        {
            var parentNode = GetLDevice(deviceInst, configuration);
            if (parentNode == null)
            {
                return;
            }

            var logicalNode = parentNode.LN.FirstOrDefault(p => p.lnType == lNodeId);
            var lNodeType = configuration.Configuration.DataTypeTemplates.LNodeType.FirstOrDefault(p => p.id == lNodeId);

            if (logicalNode == null)
            {
                RemoveDataTypeTemplate(configuration, lNodeId);
                return;
            }

            if (lNodeType == null)
            {
                AddDataTypeTemplate(configuration, sourceTemplate, lNodeId);
            }
        }

        /// <summary>
        /// Copies the LNodeType with id lNodeType from sourceTemplate into the configuration,
        /// together with the DO, DA and enum types it needs that the target does not already appear
        /// to have. A type counts as present when some existing node already references its id. All
        /// work is done on list copies and only written back at the end, so an exception before
        /// that point leaves the templates as they were.
        /// </summary>
        public static void AddDataTypeTemplate(OpenSCL.Object configuration, tDataTypeTemplates sourceTemplate, string lNodeType)
        {
            try
            {
                var dataTypeTemplates = GetDataTypeTemplates(configuration);
                if (dataTypeTemplates == null)
                {
                    return;
                }

                var lNodeTypeList = dataTypeTemplates.LNodeType.ToList();
                var doTypeList = dataTypeTemplates.DOType.ToList();
                var daTypeList = dataTypeTemplates.DAType.ToList();
                var enumTypeList = dataTypeTemplates.EnumType.ToList();

                var lNode = sourceTemplate.LNodeType.FirstOrDefault(ln => ln.id == lNodeType);
                if (lNode == null)
                {
                    logger.Info($"Unable to locate the \"{lNodeType}\" LNodeType in data type template of the measurement.");

                    return;
                }

                var lNodeDO = new List<string>();
                if (lNode.DO != null)
                {
                    // Collects the distinct DO type ids referenced by the node; DOs without a type
                    // are skipped.
                    lNodeDO = lNode.DO.Where(doNode => doNode.type != null).Select(doNode => doNode.type).ToList();
                }
                lNodeDO = lNodeDO.Distinct().ToList();

                // Nested types are looked up in sourceTemplate, since they may not yet exist in
                // the target.
                var sdoList = GetSdoList(lNodeDO, sourceTemplate);
                lNodeDO = lNodeDO.Concat(sdoList).ToList().Distinct().ToList();

                var doNodeAdd = new List<tDOType>();
                // A DO type is copied only when no existing LNodeType DO and no existing DOType
                // SDO already references it, and it exists in the source. The per-node result is
                // overwritten on each iteration, so the break on the first match is what keeps a
                // found reference.
                foreach (var dotype in lNodeDO)
                {
                    var hasDO = new List<tDO>();
                    foreach (var node in lNodeTypeList)
                    {
                        if (node.DO != null)
                        {
                            hasDO = node.DO.Where(o => o.type == dotype).ToList();
                        };
                        if (hasDO.Count > 0)
                            break;
                    }
                    var hasSDO = new List<tSDO>();
                    foreach (var doNode in doTypeList)
                    {
                        // DOTypes whose id is already queued for copying are not counted as
                        // referrers.
                        if (doNode.SDO != null && !doNodeAdd.Exists(o => o.id == doNode.id))
                        {
                            hasSDO = doNode.SDO.Where(o => o.type == dotype).ToList();
                        }
                        if (hasSDO.Count > 0)
                            break;
                    }

                    if (hasDO.Count == 0 && hasSDO.Count == 0 && sourceTemplate.DOType != null)
                    {
                        var doType = sourceTemplate.DOType.FirstOrDefault(o => o.id == dotype);
                        // This check compares object references, not ids; duplicates by id are
                        // filtered when the lists are merged at the end.
                        if (doType != null && !doTypeList.Exists(p => p == doType))
                        {
                            doNodeAdd.Add(doType);
                        }
                    }
                }

                //Find DA Types
                var daType = new List<tDAType>();
                var enumType = new List<tEnumType>();
                var lNodeDA = new List<string>();
                var lNodeEnum = new List<string>();
                // Only DOTypes being copied contribute DA types: Struct attributes give DAType ids
                // and Enum attributes give EnumType ids.
                foreach (var doNode in doNodeAdd)
                {
                    if (doNode.DA != null)
                    {
                        lNodeDA = lNodeDA.Concat(doNode.DA.Where(daNode => daNode.bType == "Struct" && daNode.type != null).Select(daNode => daNode.type)).ToList().Distinct().ToList();
                        lNodeEnum = lNodeEnum.Concat(doNode.DA.Where(daNode => daNode.bType == "Enum" && daNode.type != null).Select(daNode => daNode.type)).ToList().Distinct().ToList();
                    }
                }

                // Extends the struct list with nested BDA struct types resolved from the source,
                // before the presence check.
                var bdaStructList = GetBdaStructList(lNodeDA, sourceTemplate);
                lNodeDA = lNodeDA.Concat(bdaStructList).ToList().Distinct().ToList();
                lNodeEnum = lNodeEnum.Distinct().ToList();

                // Same presence rule as for DO types: a DAType is copied only when no existing
                // DOType DA and no existing DAType BDA (other than ones queued for copying) refers
                // to its id.
                foreach (var datype in lNodeDA)
                {
                    var hasDA = new List<tDA>();
                    var hasBDA = new List<tBDA>();

                    foreach (var node in doTypeList)
                    {
                        if (node.DA != null)
                        {
                            hasDA = node.DA.Where(o => o.type == datype).ToList();
                        }

                        if (hasDA.Count > 0)
                            break;
                    }

                    foreach (var daNode in daTypeList)
                    {
                        if (daNode.BDA != null && !daType.Exists(o => o.id == daNode.id))
                        {
                            hasBDA = daNode.BDA.Where(o => o.type == datype).ToList();
                        }

                        if (hasBDA.Count > 0)
                            break;
                    }

                    if (hasDA.Count == 0 && hasBDA.Count == 0 && sourceTemplate.DAType != null)
                    {
                        var daNode = sourceTemplate.DAType.FirstOrDefault(o => o.id == datype);
                        if (daNode != null && !daTypeList.Exists(p => p == daNode))
                        {
                            daType.Add(daNode);
                        }
                    }
                }

                // Enum types used by BDAs of the DATypes being copied are added to the enum list;
                // these DATypes are expected to have a BDA array.
                foreach (var daNode in daType)
                {
                    lNodeEnum = lNodeEnum.Concat(daNode.BDA.Where(bdaNode => bdaNode.bType == "Enum" && bdaNode.type != null).Select(bdaNode => bdaNode.type)).ToList();
                }

                lNodeEnum = lNodeEnum.Distinct().ToList();

                // An EnumType is copied when no existing DA or BDA refers to it, checked only
                // against types already in the target.
                foreach (var enumtype in lNodeEnum)
                {
                    var hasDA = new List<tDA>();
                    var hasBDA = new List<tBDA>();

                    foreach (var node in doTypeList)
                    {
                        if (node.DA != null)
                        {
                            hasDA = node.DA.Where(o => o.type == enumtype).ToList();
                        }

                        if (hasDA.Count > 0)
                            break;
                    }

                    foreach (var node in daTypeList)
                    {
                        if (node.BDA != null)
                        {
                            hasBDA = node.BDA.Where(o => o.type == enumtype).ToList();
                        }

                        if (hasBDA.Count > 0)
                            break;
                    }

                    if (hasDA.Count == 0 && hasBDA.Count == 0 && sourceTemplate.EnumType != null)
                    {
                        var enumData = sourceTemplate.EnumType.FirstOrDefault(o => o.id == enumtype);
                        if (enumData != null && !enumTypeList.Exists(p => p == enumData))
                        {
                            enumType.Add(enumData);
                        }
                    }
                }

                // The LNodeType itself is added only if its id is not already present, even when
                // its dependencies were added.
                if (!lNodeTypeList.Exists(p => p.id == lNode.id))
                {
                    lNodeTypeList.Add(lNode);
                }

                // Merges by id so a type already in the target is never added a second time.
                doTypeList.AddRange(doNodeAdd.Where(o => !doTypeList.Exists(p => p.id == o.id)));
                daTypeList.AddRange(daType.Where(o => !daTypeList.Exists(p => p.id == o.id)));
                enumTypeList.AddRange(enumType.Where(o => !enumTypeList.Exists(p => p.id == o.id)));

                dataTypeTemplates.LNodeType = lNodeTypeList.Distinct().ToArray();
                dataTypeTemplates.DOType = doTypeList.Distinct().ToArray();
                dataTypeTemplates.DAType = daTypeList.Distinct().ToArray();
                dataTypeTemplates.EnumType = enumTypeList.Distinct().ToArray();
            }
            catch (Exception ex)
            {
                logger.ErrorException($"Error adding data in DataTypeTemplate [logical node type: {lNodeType}].", ex);
            }

        }

        /// <summary>
        /// Removes one LNodeType, then prunes the DOTypes, DATypes and EnumTypes that nothing else
        /// still references, following nested SDO and BDA references. It returns without change
        /// when the templates or the named type are missing, and logs and swallows any exception.
        /// </summary>
        public static void RemoveDataTypeTemplate(OpenSCL.Object configuration, string lNodeType)
        {
            try
            {
                var dataTypeTemplates = GetDataTypeTemplates(configuration);
                if (dataTypeTemplates == null)
                {
                    return;
                }

                var lNodeTypeList = dataTypeTemplates.LNodeType.ToList();
                var lNode = lNodeTypeList.FirstOrDefault(ln => ln.id == lNodeType);

                if (lNode == null)
                {
                    return;
                }

                var doTypeList = dataTypeTemplates.DOType.ToList();
                var daTypeList = dataTypeTemplates.DAType.ToList();
                var enumTypeList = dataTypeTemplates.EnumType.ToList();

                lNodeTypeList.Remove(lNode);

                var lNodeDO = new List<string>();
                if (lNode.DO != null)
                {
                    lNodeDO = lNode.DO.Where(doNode => doNode.type != null).Select(doNode => doNode.type).ToList();
                }
                else
                {
                    // When the LNodeType lists no DOs, these two type ids fall back to a fixed DO
                    // type to prune; any other id starts with an empty list.
                    if (lNodeType == "GGIO_DIGITAL")
                    {
                        lNodeDO.Add("SPS_DEBOUNCER");
                    }
                    else if (lNodeType == "GGIO_OUTPUT")
                    {
                        lNodeDO.Add("SPS");
                    }
                }
                lNodeDO = lNodeDO.Distinct().ToList();

                var sdoList = GetSdoList(lNodeDO, dataTypeTemplates);
                lNodeDO = lNodeDO.Concat(sdoList).ToList().Distinct().ToList();

                var doNodeDelete = new List<tDOType>();


                // At most 10 passes. Each pass deletes DO types that no remaining LNodeType
                // references and that no SDO of a DOType outside earlier deletions references; the
                // next pass checks the SDO types of the types just deleted. Example: removing an
                // LN that uses A, where A's SDO is B: pass 1 deletes A, and pass 2 deletes B
                // because its only referrer A is now excluded.
                for (int i = 10; lNodeDO.Count > 0 && i > 0; i--)
                {
                    var doNodeDeleteTmp = new List<tDOType>();
                    foreach (var dotype in lNodeDO)
                    {
                        var hasDO = new List<tDO>();
                        foreach (var node in lNodeTypeList)
                        {
                            if (node.DO != null)
                            {
                                hasDO = node.DO.Where(o => o.type == dotype).ToList();
                            };
                            if (hasDO.Count > 0)
                                break;
                        }

                        var hasSDO = new List<tSDO>();
                        foreach (var doNode in doTypeList)
                        {
                            if (doNode.SDO != null && !doNodeDelete.Exists(o => o.id == doNode.id))
                            {
                                hasSDO = doNode.SDO.Where(o => o.type == dotype).ToList();
                            }

                            if (hasSDO.Count > 0)
                                break;
                        }
                        if (hasDO.Count == 0 && hasSDO.Count == 0)
                        {
                            // The candidate is looked up in the original DOType array, so a type
                            // already taken out of the working list is still found.
                            var doType = dataTypeTemplates.DOType.FirstOrDefault(o => o.id == dotype);
                            if (doType != null)
                            {
                                doNodeDeleteTmp.Add(doType);
                            }
                        }
                    }

                    doNodeDelete.AddRange(doNodeDeleteTmp);
                    lNodeDO = GetSdoList(doNodeDeleteTmp.Select(o => o.id).ToList(), dataTypeTemplates);
                }

                var lNodeDA = new List<string>();
                var lNodeBDA = new List<string>();
                // Deleted DOTypes leave the working list before the DA checks below, so they do
                // not keep their DATypes alive. Their Struct and Enum attribute types become the
                // next candidates.
                foreach (var doNode in doNodeDelete)
                {
                    //Remove all associated DOTypes
                    doTypeList.RemoveAll(o => o.id == doNode.id);

                    if (doNode.DA != null)
                    {
                        lNodeDA = lNodeDA.Concat(doNode.DA.Where(daNode => daNode.bType == "Struct" && daNode.type != null).Select(daNode => daNode.type)).ToList().Distinct().ToList();
                        lNodeBDA = lNodeBDA.Concat(doNode.DA.Where(daNode => daNode.bType == "Enum" && daNode.type != null).Select(daNode => daNode.type)).ToList().Distinct().ToList();
                    }

                }

                var bdaStructList = GetBdaStructList(lNodeDA, dataTypeTemplates);
                lNodeDA = lNodeDA.Concat(bdaStructList).ToList().Distinct().ToList();
                lNodeBDA = lNodeBDA.Distinct().ToList();

                var daTypeDelete = new List<tDAType>();

                // Same bounded cascade for DA types: a type is deleted when no surviving DOType DA
                // and no DAType BDA outside earlier deletions references it, and the next pass
                // checks its nested struct types.
                for (int i = 10; lNodeDA.Count > 0 && i > 0; i--)
                {
                    var daTypeDeleteTmp = new List<tDAType>();
                    foreach (var datype in lNodeDA)
                    {

                        var hasDA = new List<tDA>();
                        foreach (var node in doTypeList)
                        {
                            if (node.DA != null)
                            {
                                hasDA = node.DA.Where(o => o.type == datype).ToList();
                            }

                            if (hasDA.Count > 0)
                                break;
                        }

                        var hasBDA = new List<tBDA>();
                        foreach (var daNode in daTypeList)
                        {
                            if (daNode.BDA != null && !daTypeDelete.Exists(o => o.id == daNode.id))
                            {
                                hasBDA = daNode.BDA.Where(o => o.type == datype).ToList();
                            }

                            if (hasBDA.Count > 0)
                                break;
                        }

                        if (hasDA.Count == 0 && hasBDA.Count == 0)
                        {
                            var daNode = dataTypeTemplates.DAType.FirstOrDefault(o => o.id == datype);
                            if (daNode != null)
                            {
                                daTypeDeleteTmp.Add(daNode);
                            }
                        }
                    }
                    daTypeDelete.AddRange(daTypeDeleteTmp);

                    lNodeDA = GetBdaStructList(daTypeDeleteTmp.Select(o => o.id).ToList(), dataTypeTemplates);
                }

                // Deleted DATypes are removed from the working list and add their Enum BDA types
                // as candidates; a deleted DAType is expected to have a BDA array.
                foreach (var daNode in daTypeDelete)
                {
                    daTypeList.RemoveAll(o => o.id == daNode.id);
                    lNodeBDA = lNodeBDA.Concat(daNode.BDA.Where(bdaNode => bdaNode.bType == "Enum" && bdaNode.type != null).Select(bdaNode => bdaNode.type)).ToList();
                }

                lNodeBDA = lNodeBDA.Distinct().ToList();

                var enumTypeDelete = new List<tEnumType>();
                // Enum types are checked last, against the DO and DA lists that remain after both
                // cascades, so only enums with no surviving user are removed.
                foreach (var enumtype in lNodeBDA)
                {
                    var hasDA = new List<tDA>();
                    var hasBDA = new List<tBDA>();

                    foreach (var node in doTypeList)
                    {
                        if (node.DA != null)
                        {
                            hasDA = node.DA.Where(o => o.type == enumtype).ToList();
                        }

                        if (hasDA.Count > 0)
                            break;
                    }

                    foreach (var node in daTypeList)
                    {
                        if (node.BDA != null)
                        {
                            hasBDA = node.BDA.Where(o => o.type == enumtype).ToList();
                        }

                        if (hasBDA.Count > 0)
                            break;
                    }

                    if (hasDA.Count == 0 && hasBDA.Count == 0)
                    {
                        var enumData = dataTypeTemplates.EnumType.FirstOrDefault(o => o.id == enumtype);
                        if (enumData != null)
                        {
                            enumTypeDelete.Add(enumData);
                        }
                    }
                }

                foreach (var enumNode in enumTypeDelete)
                {
                    enumTypeList.RemoveAll(o => o.id == enumNode.id);
                }

                // The pruned lists replace the template arrays; nothing changes in the
                // configuration until this point.
                dataTypeTemplates.LNodeType = lNodeTypeList.Distinct().ToArray();
                dataTypeTemplates.DOType = doTypeList.Distinct().ToArray();
                dataTypeTemplates.DAType = daTypeList.Distinct().ToArray();
                dataTypeTemplates.EnumType = enumTypeList.Distinct().ToArray();
            }
            catch (Exception ex)
            {
                logger.ErrorException($"Error removing data from DataTypeTemplate [logical node type: {lNodeType}].", ex);
            }
        }

        #endregion

        #region Device methods

        /// <summary>
        /// Returns the second dot-separated part of a reference, e.g. "LD0/MMXU1.A.phsA" gives "A";
        /// a reference without a dot gives an empty string.
        /// </summary>
        public static string GetMeasurement(string setSrcRef)
        {
            var measurement = string.Empty;

            var split = setSrcRef.Split('.');
            if (split.Length >= 2)
            {
                measurement = split[1];
            }

            return measurement;
        }

        /// <summary>
        /// Retargets the LN part of a "device/LN.rest" reference to the given node's prefix, class
        /// and instance while keeping the device part and the data path. MSQI, MHAI and MHAN are
        /// kept from the old reference in place of the node's class. Example: "LD1/MSQI2.SeqA" with
        /// prefix "P", class "MMXU", inst "3" gives "LD1/PMSQI3.SeqA". Strings without exactly one
        /// '/' are returned unchanged.
        /// </summary>
        public static string UpdateMeasureReferences(string setSrcRef, tLN logicalNode)
        {
            var updated = setSrcRef;

            var split = setSrcRef.Split('/');
            if (split.Length == 2)
            {
                var lnNode = split[1].Split('.');
                var lnClass2 = logicalNode.lnClass;
                if (lnNode[0].Contains("MSQI"))
                    lnClass2 = "MSQI";
                else if (lnNode[0].Contains("MHAI"))
                    lnClass2 = "MHAI";
                else if (lnNode[0].Contains("MHAN"))
                    lnClass2 = "MHAN";

                // Drops the old LN name and keeps the remaining dot segments for reassembly.
                var lNode = lnNode.ToList().GetRange(1, lnNode.Length - 1).ToList();
                updated = $"{split[0]}/{logicalNode.prefix}{lnClass2}{logicalNode.inst}.{string.Join(".", lNode)}";
            }

            return updated;
        }

        /// <summary>
        /// Finds the LN named by a "device/LN.rest" reference. The class is detected by substring
        /// in the listed order, and the instance is the text after it. For example, "LD0/PMMXU1.A"
        /// gives class MMXU and inst "1"; the prefix is not compared. For MSQI, MHAI and MHAN, it
        /// follows that LN's InRef setSrcRef recursively to reach the underlying node. A reference
        /// without exactly one '/' returns an empty new tLN, and a device with no matching LN
        /// returns null.
        /// </summary>
        public static tLN GetLnAssociated(tLDevice device, string setSrcRef)
        {
            var lnClassMMXU = new tLN();

            var split = setSrcRef.Split('/');
            if (split.Length == 2)
            {
                var lnNode = split[1].Split('.');
                var lnClass = string.Empty;
                if (lnNode[0].Contains("MMXU"))
                    lnClass = "MMXU";
                else if (lnNode[0].Contains("MSQI"))
                    lnClass = "MSQI";
                else if (lnNode[0].Contains("MHAI"))
                    lnClass = "MHAI";
                else if (lnNode[0].Contains("MMXN"))
                    lnClass = "MMXN";
                else if (lnNode[0].Contains("MHAN"))
                    lnClass = "MHAN";
                else if (lnNode[0].Contains("TCTR"))
                    lnClass = "TCTR";
                else if (lnNode[0].Contains("TVTR"))
                    lnClass = "TVTR";
                else if (lnNode[0].Contains("TGSN"))
                    lnClass = "TGSN";

                var prefixInst = lnNode[0].Split(new[] { lnClass }, StringSplitOptions.None);
                var inst = prefixInst[1];
                if (device != null)
                {
                    lnClassMMXU = device.LN.FirstOrDefault(o => o.lnClass == lnClass && o.inst == inst);
                }

                if (lnClassMMXU != null && (lnClass == "MSQI" || lnClass == "MHAI" || lnClass == "MHAN"))
                {
                    //Get input reference
                    var TCTR1_ref = lnClassMMXU.DOI.FirstOrDefault(o => o.name.Contains("InRef")).DAI.FirstOrDefault(o => o.name == "setSrcRef").Val[0].Value;
                    lnClassMMXU = GetLnAssociated(device, TCTR1_ref);
                }
            }

            return lnClassMMXU;
        }

        /// <summary>
        /// Resolves the device part of a reference; its first character is dropped before the
        /// lookup. A reference without exactly one '/' returns an empty new tLDevice rather than
        /// null.
        /// </summary>
        public static tLDevice GetDeviceAssociated(OpenSCL.Object configuration, string setSrcRef)
        {
            var device = new tLDevice();

            var split = setSrcRef.Split('/');
            if (split.Length == 2)
            {
                device = GetLDevice(split[0].Substring(1), configuration);
            }

            return device;
        }

        /// <summary>
        /// Parses the rating from ARtg (TCTR) or VRtg (others) at setMag/i Val[0] with
        /// decimal.Parse using the current culture. A null node returns 1. A missing node or
        /// non-numeric text throws.
        /// </summary>
        public static decimal GetNominalValue(tLN inputNode)
        {
            if (inputNode != null)
            {
                var nodeName = (inputNode.lnClass == "TCTR" ? "ARtg" : "VRtg");
                return decimal.Parse(inputNode.DOI.FirstOrDefault(p => p.name == nodeName).SDI
                                                                                     .Where(a => a.name == "setMag").ToList()[0].DAI
                                                                                                  .Where(a => a.name == "i").ToList()[0].Val[0].Value);
            }
            else
                return decimal.One;
        }

        /// <summary>
        /// Replaces the second pipe-separated segment and keeps the first, third and fourth, e.g.
        /// ("5|2|7|9", 12) gives "5|12|7|9". A fifth monitoring segment is dropped. Fewer than four
        /// segments throws inside the try, and the old address is logged and returned unchanged.
        /// </summary>
        public static string GetNewAddress(string oldAddress, int newlnAddress)
        {
            try
            {
                var adresses = oldAddress.Split('|');

                return $"{adresses[0]}|{newlnAddress.ToString()}|{adresses[2]}|{adresses[3]}";
            }
            catch (Exception ex)
            {
                logger.ErrorException($"Error getting new address: old [{oldAddress}]; new LN address [{newlnAddress}].", ex);

                return oldAddress;
            }
        }

        /// <summary>
        /// Makes the LNodeType's InRef DOs mirror the LN instance. Every DO whose name starts with
        /// InRef is dropped, then one DO of type "ORG" is added per InRef DOI on the node. When any
        /// are added and the target has no ORG DOType (matched case-insensitively), it is copied
        /// from the source (matched exactly); if the source lacks it too, nothing is added.
        /// </summary>
        public static void UpdateLNDataTypeTemplateInRefs(tLN lNode, tDataTypeTemplates templates,
            tDataTypeTemplates sourceDataTypeTemplates, string lnType)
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

            // The LNodeType must have a DO array here; there is no null check before filtering it.
            var doList = lNodeType.DO.Where(p => !p.name.StartsWith("InRef")).ToList();

            var inRefs = new List<string>();
            if (lNode != null)
            {
                inRefs = lNode.DOI.Where(p => p.name.StartsWith("InRef")).Select(p => p.name).ToList().ToList();
            }
            inRefs.ForEach(p => doList.Add(CreateDO(p, "ORG")));

            lNodeType.DO = doList.ToArray();

            if (inRefs.Count > 0)
            {
                var doType = templates.DOType.FirstOrDefault(p => p.id.ToUpper() == "ORG");
                if (doType == null)
                {
                    doType = sourceDataTypeTemplates.DOType.FirstOrDefault(o => o.id == "ORG");
                    if (doType != null)
                    {
                        var doTypes = templates.DOType.ToList();
                        doTypes.Add(doType);

                        templates.DOType = doTypes.ToArray();
                    }
                }
            }
        }

        #endregion
    }
}
