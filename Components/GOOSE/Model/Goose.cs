/*
 * Reads and writes GOOSE subscription data held in an SCL configuration model, and parses SCL XML
 * into objects that describe published GOOSE messages. On the subscriber side,
 * `LoadGooseSubscriber` builds a list of input slots and fills them from the ExtRef entries under
 * the LN0 Inputs of `bseDevice`. `SaveGooseSubscriber` and `SaveLGOSRef` write those slots back as
 * ExtRef arrays and LGOS setSrcRef values. On the publisher side, `LoadIED` produces the `IED.IED`
 * shape that `CreateGOOSEMessage` consumes, turning it into a dataset/FCDA/DA tree with running
 * indices. The `booleanIndex` and `qualityIndex` instance fields are shared counters that
 * `CreateGOOSEMessage` resets for each dataset.
 */
using Components.Dataset.Model;
using IED;
using Components.GOOSE.Objects;
using Components.IEC61850.Util;
using IEC61850.SCL;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Components.GOOSE.Model
{
    public class Goose
    {
        /// <summary>
        /// Device whose LN0 Inputs hold the subscriber ExtRefs and whose LGOS logical nodes receive
        /// setSrcRef values.
        /// </summary>
        private tLDevice bseDevice;
        /// <summary>
        /// Device searched for the GGIO_GOOSE logical node when slots come from configuration; a
        /// null value yields no slots.
        /// </summary>
        private tLDevice digDevice;
        private ExternalReference activeExternalReference;
        /// <summary>
        /// Compared only against the one literal in LoadGooseSubscriber, to choose between fixed
        /// slots and configured slots.
        /// </summary>
        private string model;
        /// <summary>
        /// Per-dataset counter of BOOLEAN attributes, reset to zero before each dataset in
        /// CreateGOOSEMessage.
        /// </summary>
        private int booleanIndex;
        /// <summary>
        /// Per-dataset counter of QUALITY attributes, reset together with booleanIndex.
        /// </summary>
        private int qualityIndex;
        /// <summary>
        /// When true, the subnetwork name is read from the sixth ';' field of the intAddr prefix;
        /// otherwise the fixed "W01" is used.
        /// </summary>
        private bool supportSubNetworkName;
        /// <summary>
        /// When false, CreateGOOSEMessage drops FCDAs that have no daName (whole data objects).
        /// </summary>
        private bool supportFCD;

        /// <summary>
        /// Remove external reference of intAddr from device.
        /// </summary>
        /// <param name="device">Device.</param>
        /// <param name="extRef">External reference.</param>
        public static void RemoveExtRefByIntAddr(tLDevice device, tExtRef extRef)
        {
            // Exceptions are logged and swallowed, so callers get no signal when the removal
            // fails.
            try
            {
                tInputs inputs = ((tAnyLN)device.LN0).Inputs;
                if (inputs != null)
                {
                    // Every ExtRef sharing the intAddr is removed, not just the first, because the
                    // filter keeps only non-matching entries.
                    inputs.ExtRef = inputs.ExtRef.Where(o => o.intAddr != extRef.intAddr).ToArray();
                    // Inputs is cleared when nothing remains, so no empty Inputs element is left
                    // under LN0.
                    if (inputs.ExtRef.Count() == 0) ((tAnyLN)device.LN0).Inputs = null;
                }
            }
            catch (Exception ex) { logger.ErrorException("Error removing extRef by intAddr.", ex); }
        }

        /// <summary>
        /// Get external reference by GOOSE Subscriber index.
        /// </summary>
        public static tExtRef GetLinked(tLDevice device, int gooseIndex)
        {
            // Starts empty so that a device without Inputs falls through to the null return.
            List<tExtRef> inputs = new List<tExtRef>();
            tInputs tinputs = ((tAnyLN)device.LN0).Inputs;
            if (tinputs != null)
            {
                inputs = tinputs.ExtRef.ToList();
            }
            foreach (tExtRef ied in inputs)
            {
                // Expects intAddr shaped like "prefix:x;N", where N is the slot index. For
                // "a;b;c;d;ST;W01:x;3" this compares 3. A malformed intAddr throws here, and the
                // exception is not caught in this method.
                if (Convert.ToInt32(ied.intAddr.Split(':')[1].Split(';')[1]) == gooseIndex) return ied;
            }
            return null;
        }

        /// <summary>
        /// Get GOOSE control block address.
        /// </summary>
        public static string GetGooseControlBlock(IEDObject ied, DatasetObject dataset)
        {
            // Returned unchanged when formatting throws, so callers receive an empty string on
            // failure.
            string controlBlock = string.Empty;
            try
            {
                // Concatenates IED name and LDInst with no separator. For example, "IED1", "LD0",
                // "LLN0" and "gcb1" give "IED1LD0/LLN0$GO$gcb1".
                controlBlock = string.Format("{0}{1}/{2}$GO${3}", ied.IEDName, dataset.LDInst, dataset.LNClass, dataset.GSEControlName);
            }
            catch (Exception ex) { logger.ErrorException(string.Format("Error getting Control Block of the IED '{0}' [from IEDObject].", ied.IEDName), ex); }
            return controlBlock;
        }

        /// <summary>
        /// Get GOOSE control block address.
        /// </summary>
        public static string GetGooseControlBlockFromExtRef(tExtRef extRef)
        {
            string controlBlock = string.Empty;
            try
            {
                // Same layout as GetGooseControlBlock but built from the ExtRef source fields, so
                // both addresses compare equal for the same control block.
                controlBlock = string.Format("{0}{1}/{2}$GO${3}", extRef.iedName, extRef.srcLDInst, extRef.srcLNClass, extRef.srcCBName);
            }
            catch (Exception ex) { logger.ErrorException(string.Format("Error getting Control Block of the IED '{0}' [from extRef].", extRef.iedName), ex); }
            return controlBlock;
        }

        /// <summary>
        /// Get GOOSE dataset of the IED/dataset.
        /// </summary>
        public static string GetGooseDataset(IEDObject ied, DatasetObject dataset)
        {
            string datset = string.Empty;
            try
            {
                // Dataset address with a single '$'. For example, "IED1", "LD0", "LLN0" and "ds1"
                // give "IED1LD0/LLN0$ds1".
                datset = string.Format("{0}{1}/{2}${3}", ied.IEDName, dataset.LDInst, dataset.LNClass, dataset.DatasetName);
            }
            catch (Exception ex) { logger.ErrorException(string.Format("Error getting Dataset of the IED '{0}'.", ied.IEDName), ex); }
            return datset;
        }

        /// <summary>
        /// Only stores the arguments. By default the subnetwork name is not read from intAddr, and
        /// FCD entries are kept.
        /// </summary>
        public Goose(tLDevice bseDevice, tLDevice digDevice, ExternalReference activeExternalReference, string model, bool supportSubNetworkName = false, bool supportFCD = true)
        {
            this.bseDevice = bseDevice;
            this.digDevice = digDevice;
            this.activeExternalReference = activeExternalReference;
            this.model = model;
            this.supportSubNetworkName = supportSubNetworkName;
            this.supportFCD = supportFCD;
        }

        /// <summary>
        /// Load GOOSE Subscribers.
        /// </summary>
        public List<GooseSubscriberObject> LoadGooseSubscriber()
        {
            // Slots are built first, and ExtRefs are then attached to matching slots. With the
            // literal model value the slots are fixed; otherwise they come from the GGIO_GOOSE
            // node of digDevice.
            List<GooseSubscriberObject> gooseSubscribers = model == "MU320" ? LoadGooseInputs() : LoadGooseInputsFromConfig();
            try
            {
                List<tExtRef> inputs = new List<tExtRef>();
                tInputs tinputs = ((tAnyLN)bseDevice.LN0).Inputs;
                if (tinputs != null)
                {
                    inputs = tinputs.ExtRef.ToList();
                }
                foreach (tExtRef ied in inputs)
                {
                    // intAddr is split in two at ':'. The second part carries the slot index in
                    // its second ';' field; the first part carries the FC at field 4 and the
                    // subnetwork at field 5.
                    string[] intAddr = ied.intAddr.Split(':');
                    string[] input = intAddr[1].Split(';');
                    // For intAddr "a;b;c;d;ST;W02:x;3", inputIndex is 3, fc is "ST" and
                    // subNetworkName is "W02" when supportSubNetworkName is set.
                    int inputIndex = Convert.ToInt32(input[1]);
                    intAddr = intAddr[0].Split(';');
                    string fc = intAddr[4];
                    string gooseCtrlBlock = GetGooseControlBlockFromExtRef(ied);
                    string subNetworkName = supportSubNetworkName ? intAddr[5] : "W01";
                    ExtRefObject extRef = new ExtRefObject();
                    extRef.DAName = ied.daName;
                    extRef.DOName = ied.doName;
                    extRef.IEDName = ied.iedName;
                    extRef.IntAddr = ied.intAddr;
                    extRef.LDInst = ied.ldInst;
                    extRef.LNClass = ied.lnClass;
                    extRef.LNInst = ied.lnInst;
                    extRef.Prefix = ied.prefix;
                    extRef.SrcCBName = ied.srcCBName;
                    extRef.SrcLDInst = ied.srcLDInst;
                    extRef.SrcLNClass = ied.srcLNClass;
                    // The FC from intAddr is stored in DataSetName, not in a dedicated FC
                    // property.
                    extRef.DataSetName = fc;
                    extRef.GooseControlBlockAddress = gooseCtrlBlock;
                    extRef.SubNetworkName = subNetworkName;
                    // ExtRefs whose index has no slot are silently dropped. If several ExtRefs
                    // target the same slot, the last one read wins.
                    GooseSubscriberObject gooseInput = gooseSubscribers.Find(o => o.Index == inputIndex);
                    if (gooseInput != null)
                    {
                        // An ExtRef whose daName is "q" fills the quality side of the slot; any
                        // other daName fills the main side.
                        if (ied.daName == "q")
                            gooseInput.ExtRefQuality = extRef;
                        else
                            gooseInput.ExtRef = extRef;
                    }
                }
            }
            catch(Exception ex)
            {
                logger.ErrorException("Error loading GOOSE Subscriber.", ex);
                // Any parse failure discards the slots, including those already filled, and
                // returns an empty list.
                gooseSubscribers = new List<GooseSubscriberObject>();
            }
            return gooseSubscribers;
        }

        /// <summary>
        /// Save GOOSE Subscribers.
        /// </summary>
        /// <param name="list">List.</param>
        public bool SaveGooseSubscriber(List<GooseSubscriberObject> list)
        {
            try
            {
                // An existing Inputs object is reused, so only its ExtRef array is replaced and
                // its other properties are kept.
                tInputs inputs = ((tAnyLN)bseDevice.LN0).Inputs;
                if (inputs == null)
                {
                    // Inputs is created before the count check so it exists for the assignment
                    // below. It is attached to LN0 only once its ExtRef list is built.
                    inputs = new tInputs();
                }
                // An empty list removes all subscriptions by dropping the Inputs element entirely.
                if (list.Count == 0)
                {
                    ((tAnyLN)bseDevice.LN0).Inputs = null;
                }
                else
                {
                    // One main ExtRef is built per slot in list order. Every item must have a
                    // non-null ExtRef; otherwise the exception is caught below and false is
                    // returned.
                    tExtRef[] extRef = list.Select(t => new tExtRef
                    {
                        iedName = t.ExtRef.IEDName,
                        ldInst = t.ExtRef.LDInst,
                        prefix = t.ExtRef.Prefix,
                        lnClass = t.ExtRef.LNClass,
                        lnInst = t.ExtRef.LNInst,
                        doName = t.ExtRef.DOName,
                        daName = t.ExtRef.DAName,
                        intAddr = t.ExtRef.IntAddr,
                        srcCBName = t.ExtRef.SrcCBName,
                        srcLDInst = t.ExtRef.SrcLDInst,
                        srcLNClass = t.ExtRef.SrcLNClass,
                    }).ToArray();
                    // Quality ExtRefs are appended after all main ones, in list order. Three slots
                    // with two quality refs give five entries: three main, then two quality.
                    foreach (GooseSubscriberObject t in list)
                    {
                        if (t.ExtRefQuality != null)
                        {
                            tExtRef extRefQuality = new tExtRef();
                            extRefQuality.iedName = t.ExtRefQuality.IEDName;
                            extRefQuality.ldInst = t.ExtRefQuality.LDInst;
                            extRefQuality.prefix = t.ExtRefQuality.Prefix;
                            extRefQuality.lnClass = t.ExtRefQuality.LNClass;
                            extRefQuality.lnInst = t.ExtRefQuality.LNInst;
                            extRefQuality.doName = t.ExtRefQuality.DOName;
                            extRefQuality.daName = t.ExtRefQuality.DAName;
                            extRefQuality.intAddr = t.ExtRefQuality.IntAddr;
                            extRefQuality.srcCBName = t.ExtRefQuality.SrcCBName;
                            extRefQuality.srcLDInst = t.ExtRefQuality.SrcLDInst;
                            extRefQuality.srcLNClass = t.ExtRefQuality.SrcLNClass;
                            extRef = AddExtRefQuality(extRef, extRefQuality);
                        }
                    }
                    // The whole ExtRef array is replaced, so subscriptions not present in the list
                    // are removed.
                    inputs.ExtRef = extRef;
                    ((tAnyLN)bseDevice.LN0).Inputs = inputs;
                }
                // True means the model was updated; false means an exception was logged and LN0
                // may already be partly changed.
                return true;
            }
            catch (Exception ex)
            {
                logger.ErrorException("Error saving GOOSE Subscriber.", ex);
                return false;
            }
        }

        /// <summary>
        /// Remove the extRef of the defined IED.
        /// </summary>
        public void RemoveExtRef(string iedName)
        {
            try
            {
                tInputs inputs = ((tAnyLN)bseDevice.LN0).Inputs;
                if (inputs != null)
                {
                    // Removes every ExtRef whose iedName matches. An empty result drops Inputs so
                    // no empty element remains.
                    inputs.ExtRef = inputs.ExtRef.Where(o => o.iedName != iedName).ToArray();
                    if (inputs.ExtRef.Count() == 0) ((tAnyLN)bseDevice.LN0).Inputs = null;
                }
            }
            catch (Exception ex) { logger.ErrorException("Error removing extRef by IED name.", ex); }
        }

        /// <summary>
        /// Save LGOS reference of GOOSE Subscribers.
        /// </summary>
        public bool SaveLGOSRef(List<GooseSubscriberObject> list)
        {
            try
            {
                // Distinct control block addresses in first-seen order. The '.' separator here
                // differs from the "$GO$" form used elsewhere.
                List<string> editedCB = new List<string>();
                foreach (GooseSubscriberObject input in list)
                {
                    ExtRefObject extRef = input.ExtRef;
                    // For example, "IED1", "LD0", "LLN0" and "gcb1" give "IED1LD0/LLN0.gcb1".
                    string extRefControlBlock = string.Format("{0}{1}/{2}.{3}", extRef.IEDName, extRef.SrcLDInst, extRef.SrcLNClass, extRef.SrcCBName);
                    if (!editedCB.Contains(extRefControlBlock)) editedCB.Add(extRefControlBlock);
                }
                List<tLN> lnLGOS = bseDevice.LN.Where(o => o.lnClass == "LGOS").ToList();
                // The i-th distinct address goes to the LGOS whose inst is i+1. Slots referencing
                // A, A and B with three LGOS nodes set inst 1 to A, inst 2 to B and clear inst 3.
                // Addresses beyond the LGOS count are not written.
                for (int i = 0; i < lnLGOS.Count; i++)
                {
                    // Passing null clears setSrcRef for LGOS nodes beyond the number of distinct
                    // addresses.
                    SaveLGOSRefValue(lnLGOS, (i + 1).ToString(), i < editedCB.Count() ? editedCB[i] : null);
                }
                return true;
            }
            catch (Exception ex)
            {
                logger.ErrorException("Error saving LGOS references.", ex);
                return false;
            }
        }

        /// <summary>
        /// Create a GOOSE message.
        /// </summary>
        public IEDObject CreateGOOSEMessage(IED.IED ied)
        {
            List<DatasetObject> datasetList = new List<DatasetObject>();
            IEDObject iedObj = new IEDObject();
            iedObj.IEDName = ied.name;
            try
            {
                // Each control block becomes one DatasetObject. Blocks without a dataset
                // reference, or whose dataset is not found, are logged and skipped.
                foreach (gseControl gseControl in ied.gseControl.ToList())
                {
                    if (gseControl.dataSetRef == null)
                    {
                        logger.Info(string.Format("Unable to load GSEControl '{0}' data, IED '{1}': there is not dataSetRef.", gseControl.srcCBName, ied.name));
                        continue;
                    }
                    // A dataset matches only when both its name and its deviceRef equal the
                    // control block's dataSetRef and srcLDInst.
                    dataSetRef dataset = ied.dataSetRef.ToList().FirstOrDefault(o => o.name == gseControl.dataSetRef && o.deviceRef == gseControl.srcLDInst);
                    if (dataset == null)
                    {
                        logger.Info(string.Format("Unable to load GSEControl '{0}' data, IED '{1}': there is not dataset.", gseControl.srcCBName, ied.name));
                        continue;
                    }
                    // Counters restart for each dataset, so indices are local to one GOOSE
                    // message.
                    booleanIndex = 0;
                    qualityIndex = 0;
                    int index = 0;
                    DatasetObject datasetObj = new DatasetObject();
                    datasetObj.Parent = iedObj;
                    datasetObj.DatasetName = dataset.name;
                    datasetObj.LDInst = dataset.deviceRef;
                    datasetObj.LNClass = dataset.lnNodeRef;
                    datasetObj.GSEAppID = gseControl.appID;
                    datasetObj.GSEControlName = gseControl.srcCBName;
                    // Without per-subnetwork data, a single "W01" entry is built from the address
                    // fields stored directly on the control block.
                    if (gseControl.subNetwork != null)
                        datasetObj.SubNetWorks = gseControl.subNetwork.Select(o => new SubNetworkObject { Name = o.name, AppID = o.GSEAPPID, MACAddress = o.GSEMACAddress, VlanID = o.GSEVLANID, VlanPriority = o.GSEVLANPRIORITY }).ToList();
                    else
                        datasetObj.SubNetWorks = new List<SubNetworkObject>() { new SubNetworkObject { Name = "W01", AppID = gseControl.GSEAPPID, MACAddress = gseControl.GSEMACAddress, VlanID = gseControl.GSEVLANID, VlanPriority = gseControl.GSEVLANPRIORITY } };
                    // The dataset is added before its FCDAs are filled, so a dataset that ends up
                    // with no FCDAs still appears in the result.
                    datasetList.Add(datasetObj);
                    List<FCDAObject> fcdaList = new List<FCDAObject>();
                    datasetObj.ListFCDA = fcdaList;
                    if (dataset.FCDA != null)
                    {
                        foreach (FCDA fcda in dataset.FCDA.ToList())
                        {
                            // FCDAs with a daName are always kept; FCDAs without one are kept only
                            // when supportFCD is set.
                            if (fcda.daName != null || supportFCD)
                            {
                                FCDAObject fcdaObject = new FCDAObject();
                                fcdaObject.Parent = datasetObj;
                                fcdaObject.LDInst = fcda.ldInst;
                                fcdaObject.Prefix = fcda.prefix;
                                fcdaObject.LNClass = fcda.lnClass;
                                fcdaObject.LNInst = fcda.lnInst;
                                fcdaObject.DOName = fcda.doName;
                                fcdaObject.DAName = fcda.daName;
                                fcdaObject.FC = fcda.fc;
                                fcdaObject.IsFCD = fcda.daName == null;
                                //Set dataAttribute list for this FCDA item.
                                List<DAObject> daList = new List<DAObject>();
                                // An FCDA without its own DA list becomes a single attribute from
                                // its daName and type. An FCD with a DA list gets one attribute
                                // per expanded entry.
                                if (fcda.DA == null)
                                {
                                    DAObject da = new DAObject();
                                    da.Parent = fcdaObject;
                                    da.DAName = fcda.daName;
                                    da.BType = fcda.type;
                                    da.FC = fcda.fc;
                                    daList.Add(da);
                                }
                                else
                                {
                                    daList = fcda.DA.Select(o => new DAObject
                                    {
                                        Parent = fcdaObject,
                                        DAName = o.name,
                                        BType = o.type,
                                        FC = fcda.fc
                                    }).ToList();
                                }

                                fcdaObject.ListDA = daList;
                                fcdaList.Add(fcdaObject);
                                //Set index fields on GooseInput
                                foreach (DAObject dataAttribute in fcdaObject.ListDA)
                                {
                                    // Index runs over all attributes of the dataset, while the
                                    // typed counters run only over their type. Types BOOLEAN,
                                    // QUALITY, BOOLEAN give Index 0, 1, 2, BooleanIndex 0 and 1,
                                    // and QualityIndex 0.
                                    dataAttribute.Index = index++;
                                    if (dataAttribute.BType.ToUpper() == "BOOLEAN")
                                    {
                                        dataAttribute.BooleanIndex = booleanIndex++;
                                    }
                                    if (dataAttribute.BType.ToUpper() == "QUALITY")
                                    {
                                        dataAttribute.QualityIndex = qualityIndex++;
                                    }
                                }
                            }
                        }
                        if (fcdaList.Count == 0)
                        {
                            logger.Info(string.Format("No data of the Control Block {0} was loaded, IED:'{1}', Dataset: '{2}'.", datasetObj.GSEControlName, ied.name, datasetObj.DatasetName));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // After a failure, the datasets built so far are still returned, because
                // DatasetList is assigned after the catch.
                logger.ErrorException(string.Format("Error in 'CreateGOOSEMessage': unable to load data from IED {0}", ied.name), ex);
            }
            iedObj.DatasetList = datasetList;
            return iedObj;
        }

        /// <summary>
        /// Load IED with dataset (fcda elements) information.
        /// </summary>
        /// <param name="ln0Node">GSEControl nodes.</param>
        public IED.IED LoadIED(XmlDocument xmlDoc, XmlNamespaceManager xmlnsManager, XmlNode ln0Node, XmlNodeList gseControls)
        {
            try
            {
                // The LDevice and IED are found as ancestors of the given LN0 node, so ln0Node
                // must sit inside an LDevice inside an IED.
                XmlNode ldevNode = ln0Node.SelectSingleNode("ancestor::scl:LDevice", xmlnsManager);
                XmlNode iedNode = ldevNode.SelectSingleNode("ancestor::scl:IED", xmlnsManager);
                XmlNode ApNode = ldevNode.SelectSingleNode("ancestor::scl:AccessPoint", xmlnsManager);
                IED.IED ied = new IED.IED();
                ied.name = iedNode.Attributes["name"].Value;
                if (iedNode.Attributes["configVersion"] != null) ied.cfgVer = iedNode.Attributes["configVersion"].Value;
                List<dataSetRef> datasetList = new List<dataSetRef>();
                List<gseControl> gseControlList = new List<gseControl>();
                string xpathTemplate = "//scl:{0}[@{1}='{2}']";
                foreach (XmlNode gseNode in gseControls)
                {
                    // Control blocks without a datSet attribute, or whose DataSet is not found in
                    // this LDevice, are ignored.
                    if (gseNode.Attributes["datSet"] != null)
                    {
                        XmlNode dataSetNode = ldevNode.SelectSingleNode("descendant::scl:DataSet[@name='" + gseNode.Attributes["datSet"].Value + "']", xmlnsManager);
                        if (dataSetNode != null)
                        {
                            dataSetRef datasetRef = new dataSetRef();
                            datasetRef.deviceRef = ldevNode.Attributes["inst"].Value;
                            datasetRef.name = gseNode.Attributes["datSet"].Value;
                            datasetRef.lnNodeRef = ln0Node.Attributes["lnClass"].Value;
                            gseControl gseControlRef = new gseControl();
                            gseControlRef.srcCBName = gseNode.Attributes["name"].Value;
                            gseControlRef.srcLDInst = ldevNode.Attributes["inst"].Value;
                            gseControlRef.srcLNClass = ln0Node.Attributes["lnClass"].Value;
                            gseControlRef.srcLNInst = ln0Node.Attributes["inst"].Value;
                            gseControlRef.dataSetRef = gseNode.Attributes["datSet"].Value;
                            // confRev and appID are read without null checks. A control block
                            // missing them aborts the whole load through the catch, which returns
                            // null.
                            gseControlRef.cfgRev = gseNode.Attributes["confRev"].Value;
                            gseControlRef.appID = gseNode.Attributes["appID"].Value;
                            // Datasets are de-duplicated by name and control blocks by srcCBName;
                            // for each, the first one seen is kept.
                            if (!datasetList.Exists(o => o.name == datasetRef.name))
                                datasetList.Add(datasetRef);
                            if (!gseControlList.Exists(o => o.srcCBName == gseControlRef.srcCBName))
                                gseControlList.Add(gseControlRef);
                            //Load GSE element data.
                            XmlNodeList connectedAPNodeList = xmlDoc.SelectNodes(string.Format("//scl:ConnectedAP[@iedName='{0}']", ied.name), xmlnsManager);
                            XmlNode currGSE = null;
                            List<subNetwork> subList = new List<subNetwork>();
                            foreach (XmlNode connectedAPNode in connectedAPNodeList)
                            {
                                // A SubNetwork without a name attribute is recorded as
                                // "undefined".
                                string subNetworkName = (connectedAPNode.ParentNode.Attributes["name"] != null) ? connectedAPNode.ParentNode.Attributes["name"].Value : "undefined";
                                currGSE = connectedAPNode.SelectSingleNode("descendant::scl:GSE[@cbName='" + gseControlRef.srcCBName + "' and @ldInst='" + gseControlRef.srcLDInst + "']", xmlnsManager);
                                if (currGSE == null)
                                {
                                    logger.Info(string.Format("Unable to load data of the GSEControl '{0}' because there is not a correspondent GSE element of the iedName '{1}' in the SubNetwork '{2}'.", gseControlRef.srcCBName, ied.name, subNetworkName));
                                    continue;
                                }

                                // Each address parameter falls back to its default ("0", or an
                                // all-zero MAC) when the GSE lacks it.
                                subList.Add(new subNetwork
                                {
                                    name = subNetworkName,
                                    GSEAPPID = GetAddressData(ied.name, currGSE, xmlnsManager, "APPID", 0.ToString()),
                                    GSEMACAddress = GetAddressData(ied.name, currGSE, xmlnsManager, "MAC-Address", "00-00-00-00-00-00"),
                                    GSEVLANID = GetAddressData(ied.name, currGSE, xmlnsManager, "VLAN-ID", 0.ToString()),
                                    GSEVLANPRIORITY = GetAddressData(ied.name, currGSE, xmlnsManager, "VLAN-PRIORITY", 0.ToString())
                                });
                            }
                            gseControlRef.subNetwork = subList.ToArray();
                            //List of fcda elements.
                            List<FCDA> fcdaList = new List<FCDA>();
                            foreach (XmlNode fcda in dataSetNode.ChildNodes)
                            {
                                // Only element children with a doName count as FCDAs; comments and
                                // text nodes have null Attributes and are skipped.
                                if (fcda.Attributes != null && fcda.Attributes["doName"] != null)
                                {
                                    bool isFCD = fcda.Attributes["daName"] == null;
                                    FCDA fcdaRef = new FCDA();
                                    string fcdaPrefix = fcda.Attributes["prefix"] == null ? string.Empty : fcda.Attributes["prefix"].Value;
                                    string fcdaLdInst = fcda.Attributes["ldInst"] == null ? string.Empty : fcda.Attributes["ldInst"].Value;
                                    string fcdaLnClass = fcda.Attributes["lnClass"] == null ? string.Empty : fcda.Attributes["lnClass"].Value;
                                    string fcdaDaName = isFCD ? string.Empty : fcda.Attributes["daName"].Value;
                                    string fcdaLnInst = fcda.Attributes["lnInst"] == null ? string.Empty : fcda.Attributes["lnInst"].Value;
                                    string fcdaDoName = fcda.Attributes["doName"].Value;
                                    string fcdaFc = fcda.Attributes["fc"].Value;
                                    // LLN0 lives in an LN0 element, and every other class lives in
                                    // an LN element, so the element name for the lookup depends on
                                    // lnClass.
                                    string lnOrlLn0 = fcdaLnClass == "LLN0" ? "LN0" : "LN";
                                    XmlNode ldInstNode = null;
                                    foreach (XmlNode node in iedNode.SelectNodes(string.Format("descendant::scl:{0}[@{1}='{2}']/scl:{3}[@{4}='{5}' and @{6}='{7}']", IEDTags.LDevice.ToString(), IEDTags.inst, fcdaLdInst, lnOrlLn0, IEDTags.lnClass.ToString(), fcdaLnClass, IEDTags.inst, fcdaLnInst), xmlnsManager))
                                    {
                                        bool hasPrefix = node.Attributes["prefix"] != null;
                                        // Prefixes match when equal, or when the node has no
                                        // prefix and the FCDA prefix is empty. An FCDA with no
                                        // matching logical node is dropped.
                                        if ((hasPrefix && node.Attributes["prefix"].Value == fcdaPrefix) || (!hasPrefix && fcdaPrefix == string.Empty))
                                        {
                                            ldInstNode = node;
                                            break;
                                        }
                                    }
                                    if (ldInstNode != null)
                                    {
                                        fcdaRef.ldInst = fcdaLdInst;
                                        fcdaRef.lnClass = fcdaLnClass;
                                        fcdaRef.lnInst = fcdaLnInst;
                                        fcdaRef.prefix = fcdaPrefix;
                                        fcdaRef.doName = fcdaDoName;
                                        fcdaRef.fc = fcdaFc;
                                        // The first doName part names a DO in the LNodeType, and
                                        // later parts name SDOs. For "A.B", DO "A" leads to DOType
                                        // T1, and SDO "B" in T1 leads to DOType T2. A missing SDO
                                        // leaves doType unchanged.
                                        string[] doNames = fcdaDoName.Split('.').ToList().ToArray();
                                        XmlNode lNodeType = xmlDoc.SelectSingleNode("//scl:LNodeType[@id='" + ldInstNode.Attributes["lnType"].Value + "' and @lnClass='" + ldInstNode.Attributes["lnClass"].Value + "']", xmlnsManager);
                                        XmlNode doNode = lNodeType.SelectSingleNode("descendant::scl:DO[@name='" + doNames[0] + "']", xmlnsManager);
                                        if (doNode != null)
                                        {
                                            XmlNode doType = xmlDoc.SelectSingleNode(string.Format(xpathTemplate, DataObjectTemplateTags.DOType, DataObjectTemplateTags.id, doNode.Attributes["type"].Value), xmlnsManager);
                                            if (doType != null)
                                            {
                                                //Search doName in DOType.
                                                foreach (string doNameSplit in doNames.Skip(1))
                                                {
                                                    doNode = doType.SelectSingleNode("descendant::scl:SDO[@name='" + doNameSplit + "']", xmlnsManager);
                                                    if (doNode != null)
                                                        doType = xmlDoc.SelectSingleNode(string.Format(xpathTemplate, DataObjectTemplateTags.DOType, DataObjectTemplateTags.id, doNode.Attributes["type"].Value), xmlnsManager);
                                                }
                                                // The FCDA is kept once its DOType resolves, even if
                                                // its attribute type is never found below.
                                                fcdaList.Add(fcdaRef);
                                                //Get DA node - NOTE: the daName of an FCD will be null.
                                                if (isFCD)
                                                {
                                                    // An FCD is expanded into leaf attributes of its FC:
                                                    // first those of each SDO's DOType, with names
                                                    // prefixed by "sdoName.", then those of the DOType
                                                    // itself, without a prefix.
                                                    List<DA> daList = new List<DA>();
                                                    foreach (XmlNode sdo in doType.SelectNodes("descendant::scl:SDO", xmlnsManager))
                                                    {
                                                        doNode = xmlDoc.SelectSingleNode(string.Format(xpathTemplate, DataObjectTemplateTags.DOType, DataObjectTemplateTags.id, sdo.Attributes["type"].Value), xmlnsManager);
                                                        if (doNode != null)
                                                        {
                                                            string prefixName = sdo.Attributes["name"].Value + ".";
                                                            daList = daList.Concat(GetDataAttribute(xmlDoc, doNode, prefixName, fcdaFc, xmlnsManager)).ToList();
                                                        }
                                                    }
                                                    daList = daList.Concat(GetDataAttribute(xmlDoc, doType, string.Empty, fcdaFc, xmlnsManager)).ToList();
                                                    fcdaRef.DA = daList.ToArray();
                                                }
                                                else
                                                {
                                                    fcdaRef.daName = fcdaDaName;
                                                    XmlNode daNode = null;
                                                    //Search daName in DOType.
                                                    string[] daNames = fcdaDaName.Split('.').ToList().ToArray();
                                                    //Search daName in SDO node.
                                                    XmlNode sdoNode = doType.SelectSingleNode("descendant::scl:SDO[@name='" + daNames[0] + "']", xmlnsManager);
                                                    if (sdoNode != null)
                                                    {
                                                        logger.Info(string.Format("The dataset '{0}' of the IED '{1}' has a FCDA with daName containing a SDO [{2}].", gseControlRef.dataSetRef, ied.name, fcdaDaName));
                                                        doNode = sdoNode;
                                                        doType = xmlDoc.SelectSingleNode(string.Format(xpathTemplate, DataObjectTemplateTags.DOType, DataObjectTemplateTags.id, doNode.Attributes["type"].Value), xmlnsManager);
                                                        // This continue moves on to the next FCDA element;
                                                        // the FCDA added above stays in the list without a
                                                        // type.
                                                        if (doType == null)
                                                            continue;
                                                    }
                                                    else
                                                    {
                                                        daNode = doType.SelectSingleNode("descendant::scl:DA[@name='" + daNames[0] + "']", xmlnsManager);
                                                    }
                                                    // Each later part is looked up as a DA while none is
                                                    // found yet, or as a BDA of the current Struct's
                                                    // DAType. For "origin.orCat", DA "origin" (Struct)
                                                    // leads to its DAType, where BDA "orCat" is found.
                                                    // Once a non-Struct node is found, later parts
                                                    // change nothing.
                                                    foreach (string daNameSplit in daNames.Skip(1))
                                                    {
                                                        if (daNode == null)
                                                            daNode = doType.SelectSingleNode("descendant::scl:DA[@name='" + daNameSplit + "']", xmlnsManager);
                                                        else if (daNode.Attributes["bType"].Value == "Struct")
                                                        {
                                                            //Search in DAType.
                                                            XmlNode daType = xmlDoc.SelectSingleNode("//scl:DAType[@id='" + daNode.Attributes["type"].Value + "']", xmlnsManager);
                                                            if (daType != null)
                                                                daNode = daType.SelectSingleNode("descendant::scl:BDA[@name='" + daNameSplit + "']", xmlnsManager);
                                                        }
                                                    }
                                                    // The bType is stored in lower case; an unresolved
                                                    // daName leaves type unset.
                                                    if (daNode != null)
                                                        fcdaRef.type = daNode.Attributes["bType"].Value.ToLower();
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            datasetRef.FCDA = fcdaList.ToArray();
                        }
                    }
                }
                ied.dataSetRef = datasetList.ToArray();
                ied.gseControl = gseControlList.ToArray();
                return ied;
            }
            catch(Exception ex)
            {
                // Any failure discards the whole IED and returns null instead of a partial result.
                logger.ErrorException(string.Format("Error in LoadIED: [{0}]", ex.Message), ex);
                return null;
            }
        }

        /// <summary>
        /// Get a list of DA from DOType.
        /// </summary>
        private List<DA> GetDataAttribute(XmlDocument xmlDoc, XmlNode doTypeNode, string prefix, string fcType, XmlNamespaceManager xmlnsManager)
        {
            try
            {
                List<DA> doTypeData = new List<DA>();
                // Only DA elements whose fc equals the FCDA's FC are returned, so one DOType
                // yields different lists per FC.
                foreach (XmlNode daNode in doTypeNode.SelectNodes(string.Format("descendant::scl:{0}[@{1}='{2}']", DataObjectTemplateTags.DA, DataObjectTemplateTags.fc, fcType), xmlnsManager))
                {
                    string name = daNode.Attributes[DataObjectTemplateTags.name.ToString()].Value;
                    // The prefix is joined directly, so callers pass "sdo." or an empty string.
                    // For example, prefix "sub." and DA "q" give "sub.q".
                    string fullName = string.Format("{0}{1}", prefix, name);
                    string bType = daNode.Attributes[DataObjectTemplateTags.bType.ToString()].Value;
                    // Struct attributes are replaced by their flattened leaves. A Struct whose
                    // DAType is missing contributes nothing.
                    if (bType == "Struct")
                    {
                        XmlNode daTypeNode = xmlDoc.SelectSingleNode(string.Format("//scl:{0}[@{1}='{2}']", DataObjectTemplateTags.DAType, DataObjectTemplateTags.id, daNode.Attributes[DataObjectTemplateTags.type.ToString()].Value), xmlnsManager);
                        if (daTypeNode != null)
                        {
                            doTypeData = doTypeData.Concat(GetBasicDataAttribute(xmlDoc, daTypeNode, fullName, xmlnsManager)).ToList();
                        }
                    }
                    else
                        doTypeData.Add(new DA() { name = fullName, type = bType.ToLower() });
                }
                return doTypeData;
            }
            catch (Exception ex) { logger.ErrorException(string.Format("Error reading DA nodes from DataTypeTemplates (FCD element): [{0}]", ex.Message), ex); return new List<DA>(); }
        }

        /// <summary>
        /// Get a list of BDA from DAType.
        /// </summary>
        private List<DA> GetBasicDataAttribute(XmlDocument xmlDoc, XmlNode daTypeNode, string prefix, XmlNamespaceManager xmlnsManager)
        {
            try
            {
                List<DA> daTypeData = new List<DA>();
                // Recurses through nested DAType structs and joins names with '.'. For example,
                // BDA "orCat" under "origin" becomes "origin.orCat", with its bType in lower case.
                foreach (XmlNode bdaNode in daTypeNode.SelectNodes("descendant::scl:BDA", xmlnsManager))
                {
                    string name = bdaNode.Attributes[DataObjectTemplateTags.name.ToString()].Value;
                    string fullName = string.Format("{0}.{1}", prefix, name);
                    string bType = bdaNode.Attributes[DataObjectTemplateTags.bType.ToString()].Value;
                    if (bType == "Struct")
                    {
                        XmlNode daTypeXmlNode = xmlDoc.SelectSingleNode(string.Format("//scl:{0}[@{1}='{2}']", DataObjectTemplateTags.DAType, DataObjectTemplateTags.id, bdaNode.Attributes[DataObjectTemplateTags.type.ToString()].Value), xmlnsManager);
                        if (daTypeXmlNode != null)
                        {
                            daTypeData = daTypeData.Concat(GetBasicDataAttribute(xmlDoc, daTypeXmlNode, fullName, xmlnsManager)).ToList();
                        }
                    }
                    else
                        daTypeData.Add(new DA() { name = fullName, type = bType.ToLower() });
                }
                return daTypeData;
            }
            catch (Exception ex) { logger.ErrorException(string.Format("Error reading BDA nodes from DataTypeTemplates (FCD element with prefix '{0}'): [{1}]", prefix, ex.Message), ex); return new List<DA>(); }
        }

        /// <summary>
        /// Add the ExtRef of Quality GOOSE to an ExtRef array.
        /// </summary>
        /// <param name="extRefArray">ExtRef array.</param>
        /// <param name="extRef">Quality ExtRef.</param>
        private tExtRef[] AddExtRefQuality(tExtRef[] extRefArray, tExtRef extRef)
        {
            // Builds a new array one element longer with the quality ExtRef last; the input array
            // is left as it was.
            tExtRef[] newExtRefArray = new tExtRef[extRefArray.Length + 1];
            for (int i = 0; i < extRefArray.Length; i++)
            {
                newExtRefArray[i] = extRefArray[i];
            }
            newExtRefArray[extRefArray.Length] = extRef;
            return newExtRefArray;
        }

        /// <summary>
        /// Get address data of a GSE element.
        /// </summary>
        /// <param name="gse">GSE node.</param>
        private string GetAddressData(string iedName, XmlNode gse, XmlNamespaceManager xmlnsManager, string type, string defaultValue)
        {
            try
            {
                // Reads the inner text of the P element with the given type attribute. A missing P
                // makes the InnerText access throw, which the catch turns into defaultValue after
                // logging.
                return gse.SelectSingleNode(string.Format("descendant::scl:{0}[@{1}='{2}']", IEDTags.P, IEDTags.type, type), xmlnsManager).InnerText;
            }
            catch(Exception ex)
            {
                logger.ErrorException(string.Format("Unable to get {0} of the GSE '{1}', IED: '{2}'. Default value [{3}] was setted.", type, gse.Attributes["cbName"].Value, iedName, defaultValue), ex);
                return defaultValue;
            }
        }

        /// <summary>
        /// Load the default GOOSE inputs.
        /// </summary>
        private List<GooseSubscriberObject> LoadGooseInputs()
        {
            try
            {
                // Slot labels are 1-based and indices 0-based. Slot "GOOSE 1" has Index 0, and the
                // last slot has Index equal to the constant minus one. Main and quality indices
                // are the same.
                return Enumerable.Range(1, Util.Constants.GOOSE_INPUTS_MU320).ToList().Select(t => new GooseSubscriberObject()
                {
                    Index = t - 1,
                    IndexQuality = t - 1,
                    Input = string.Format("{0} {1}", "GOOSE", t)
                }).ToList();
            }
            catch
            {
                return new List<GooseSubscriberObject>();
            }
        }

        /// <summary>
        /// Load GOOSE inputs from config.
        /// </summary>
        private List<GooseSubscriberObject> LoadGooseInputsFromConfig()
        {
            List<GooseSubscriberObject> gooseInputs = new List<GooseSubscriberObject>();
            try
            {
                // Without digDevice, or without an LN whose lnType equals "GGIO_GOOSE" ignoring
                // case, no slots are produced.
                if (digDevice != null)
                {
                    tLN lnode = digDevice.LN.FirstOrDefault(p => p.lnType.ToUpper() == "GGIO_GOOSE".ToUpper());
                    if (lnode != null)
                    {

                        foreach (tDOI tdoi in lnode.DOI)
                        {
                            // The slot index is the third '|' field of the stVal sAddr. For
                            // example, "a|b|7" gives 7. A DOI without stVal, or with a short or
                            // non-numeric sAddr, throws, and the catch empties the whole list.
                            int index = int.Parse(tdoi.DAI.FirstOrDefault(o => o.name == "stVal").sAddr.Split('|')[2]);
                            // The display number is the DOI name after "Ind"; for example, "Ind12"
                            // gives 12, independent of the slot index.
                            int number = int.Parse(tdoi.name.Substring("Ind".Length));
                            // A non-empty description is appended after " - ". For example, Ind3
                            // with description "Trip" gives "GOOSE 3 - Trip".
                            string descr = tdoi.desc != string.Empty ? string.Format(" - {0}", tdoi.desc) : tdoi.desc;
                            gooseInputs.Add(new GooseSubscriberObject
                            {
                                Index = index,
                                IndexQuality = index,
                                Input = string.Format("{0} {1}{2}", "GOOSE", number, descr)
                            });
                        }
                    }
                }
            }
            catch
            {
                // Any failure discards every slot, including those already read.
                gooseInputs = new List<GooseSubscriberObject>();
            }
            return gooseInputs;
        }

        /// <summary>
        /// Save LGOS value.
        /// </summary>
        private void SaveLGOSRefValue(List<tLN> lnLGOS, string index, string setSrcRefValue)
        {
            try
            {
                // The LGOS node is chosen by its inst value, not by its position in lnLGOS.
                tLN lgosNode = lnLGOS.FirstOrDefault(o => o.inst == index);
                // A missing LGOS, GoCBRef DOI or setSrcRef DAI ends the update silently, leaving
                // the model unchanged.
                if (lgosNode == null || lgosNode.DOI == null) return;
                tDOI goCBRef = lgosNode.DOI.FirstOrDefault(o => o.name == "GoCBRef");
                if (goCBRef == null || goCBRef.DAI == null) return;
                tDAI setSrcRefDai = goCBRef.DAI.FirstOrDefault(o => o.name == "setSrcRef");
                if (setSrcRefDai == null) return;
                // A non-null value becomes the single Val entry; null removes all values from
                // setSrcRef.
                if (setSrcRefValue != null)
                {
                    setSrcRefDai.Val = new tVal[1];
                    setSrcRefDai.Val[0] = SCLObjectManagerBase.CreateVal(setSrcRefValue);
                }
                else
                {
                    setSrcRefDai.Val = null;
                }
            }
            catch (Exception ex) { logger.Error(string.Format("Unable to save LGOS setSrcRef value (LGOS inst {0})", index), ex); }
        }

        /// <summary>
        /// Creates a dai list.
        /// </summary>
        private List<tDAI> CreateDaiList(string doname, int index)
        {
            int daiIndex = 0;
            // The doname selects the middle sAddr number; any doname other than the two listed
            // leaves it at 0.
            switch (doname)
            {
                case "St":
                    daiIndex = 145;
                    break;
                case "SimSt":
                    daiIndex = 146;
                    break;
            }
            // The three attributes share the same sAddr except for the last field: 0 for stVal, 1
            // for q and 2 for t.
            tDAI stVal = SCLObjectManagerBase.CreateDAI("stVal", string.Format("17|{0}|{1}|0", index, daiIndex));
            tDAI t = SCLObjectManagerBase.CreateDAI("t", string.Format("17|{0}|{1}|2", index, daiIndex));
            tDAI q = SCLObjectManagerBase.CreateDAI("q", string.Format("17|{0}|{1}|1", index, daiIndex));
            return new List<tDAI>() { stVal, t, q };
        }

        /// <summary>
        /// Static, so the static helpers and all instances log through one named logger.
        /// </summary>
        private static Logger logger = LogManager.GetLogger("Components.GOOSE.Model.Goose");
    }
}
