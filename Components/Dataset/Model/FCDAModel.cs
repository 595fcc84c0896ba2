/*
 * Builds a flat list of dataset entry candidates from a parsed SCL configuration by walking every
 * IED, the logical devices of its first access point, their logical nodes, and the data object,
 * sub data object and attribute types found in the data type templates. LoadFCDA drives the walk
 * and creates entries through the CreateFCDA overloads. Before adding an entry it looks for an
 * equal one with ContainsFCDA or GetFCDA, so entries that share a key are reused. LoadDaType adds
 * the attribute entries and any struct member entries beneath them, then adds its leaf counts to
 * the parent entries passed in. Further overloads convert between FCDAObject and the SCL tFCDA
 * type, and GetFCDAText formats an entry as text.
 */
using IEC61850.SCL;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Components.Dataset.Model
{
    public class FCDAObject
    {
        public DatasetObject Parent { get; set; }
        public List<DAObject> ListDA { get; set; }
        /// <summary>
        /// Number of basic leaf attributes under this entry, filled in by LoadDaType: 1 for a plain
        /// attribute, or the sum over the members of a struct, added again to the data object and
        /// sub data object entries above it.
        /// </summary>
        public int NumberOfDataBasicAttributes { get; set; }
        public string LDInst { get; set; }
        public string Prefix { get; set; }
        public string LNClass { get; set; }
        public string LNInst { get; set; }
        public string LNDesc { get; set; }
        public string DOName { get; set; }
        public string DAName { get; set; }
        public string FC { get; set; }
        public Boolean IsFCD { get; set; }
        /// <summary>
        /// Joins device, node and path as LDInst/PrefixLNClassLNInst.DOName.DAName and skips empty
        /// parts; unlike GetFCDAText it leaves out the FC. For example LD1, XCBR, 1, Pos, stVal
        /// gives "LD1/XCBR1.Pos.stVal".
        /// </summary>
        public string FullName
        {
            get
            {
                string name = LDInst + "/";
                if (!string.IsNullOrEmpty(Prefix))
                    name += Prefix;
                name += LNClass;
                if (!string.IsNullOrEmpty(LNInst))
                    name += LNInst;
                if (!string.IsNullOrEmpty(DOName))
                    name = name + "." + DOName;
                if (!string.IsNullOrEmpty(DAName))
                    name = name + "." + DAName;
                return name;
            }
        }

        public FCDAObject()
        {
        }
    }

    public class FCDAModel
    {
        private static NLog.Logger logger = LogManager.GetLogger("Components.Dataset.Model.FCDAModel");

        /// <summary>
        /// Entries come out in walk order: for each node, a data object entry per functional
        /// constraint comes before the attribute entries it groups. Any exception in the walk is
        /// logged and the partial list is thrown away, so the caller gets an empty list rather than
        /// a partial one.
        /// </summary>
        public static List<FCDAObject> LoadFCDA(OpenSCL.Object configuration, bool loadLN0 = true)
        {
            List<FCDAObject> datasetBuffer = new List<FCDAObject>();
            try
            {
                foreach (tIED iedObject in configuration.Devices)
                {
                    foreach (tLDevice lDevice in iedObject.AccessPoint[0].Server.LDevice)
                    {
                        tAnyLN[] nodeList = null;
                        // LN0 goes at index 0, ahead of the LN array, so its entries come first in
                        // the result. Without LN0 the LN array is used as it stands, or an empty one if absent.
                        if (loadLN0)
                        {
                            nodeList = new tAnyLN[lDevice.LN != null ? lDevice.LN.Length + 1 : 1];
                            Array.Copy(new tAnyLN[] { lDevice.LN0 }, nodeList, 1);
                            if (lDevice.LN != null)
                                Array.Copy(lDevice.LN, 0, nodeList, 1, lDevice.LN.Length);
                        }
                        else
                            nodeList = lDevice.LN ?? new tAnyLN[0];

                        foreach (tAnyLN lNode in nodeList)
                        {
                            // Finds the node's type by matching lnType to a template id and takes
                            // the first match's DO list.
                            tDO[] dataobject = configuration.Configuration.DataTypeTemplates.LNodeType.Where(o => o.id == lNode.lnType).ToList()[0].DO;
                            foreach (tDO dataObject in dataobject)
                            {
                                tDOType doType = configuration.Configuration.DataTypeTemplates.DOType.Where(o => o.id == dataObject.type).ToList()[0];
                                if (doType != null)
                                {
                                    // Functional constraints already seen on this data object. The
                                    // first attribute with a given FC creates the DO-level entry
                                    // for it; later attributes with the same FC reuse that entry,
                                    // so counts add into one entry per FC.
                                    List<tFCEnum> fcList = new List<tFCEnum>();
                                    FCDAObject DOFCDA = null;

                                    if (doType.DA != null)
                                    {
                                        DOFCDA = null;
                                        foreach (tDA daType in doType.DA)
                                        {
                                            if(!fcList.Exists(o => o == daType.fc))
                                            {
                                                DOFCDA = CreateFCDA(lNode, lDevice.inst, dataObject.name, null, daType.fc);
                                                datasetBuffer.Add(DOFCDA);
                                                fcList.Add(daType.fc);
                                            }
                                            else
                                                DOFCDA = GetFCDA(datasetBuffer, CreateFCDA(lNode, lDevice.inst, dataObject.name, null, daType.fc));
                                            LoadDaType(ref datasetBuffer, dataObject.name, lDevice, lNode, daType, configuration.Configuration.DataTypeTemplates, DOFCDA);
                                        }
                                    }
                                    if (doType.SDO != null)
                                    {
                                        foreach (tSDO sdo in doType.SDO)
                                        {
                                            tDOType sdoType = configuration.Configuration.DataTypeTemplates.DOType.Where(o => o.id == sdo.type).ToList()[0];
                                            if (sdoType != null)
                                            {
                                                // The sub data object's path is joined to its parent
                                                // with a dot, e.g. parent "A" and sub object "phsA"
                                                // give "A.phsA".
                                                string sdoDOName = dataObject.name + "." + sdo.name;
                                                if (sdoType.DA != null)
                                                {
                                                    foreach (tDA daType in sdoType.DA)
                                                    {
                                                        // The parent data object's entry for this FC is
                                                        // looked up or added here too, because the SDO loop
                                                        // does not use fcList.
                                                        FCDAObject doFcda = CreateFCDA(lNode, lDevice.inst, dataObject.name, null, daType.fc);
                                                        if(!ContainsFCDA(datasetBuffer, doFcda))
                                                        {
                                                            datasetBuffer.Add(doFcda);
                                                        }
                                                        else
                                                        {
                                                            doFcda = GetFCDA(datasetBuffer, doFcda);
                                                        }
                                                        FCDAObject sdoFcda = CreateFCDA(lNode, lDevice.inst, sdoDOName, null, daType.fc);
                                                        if (!ContainsFCDA(datasetBuffer, sdoFcda))
                                                        {
                                                            datasetBuffer.Add(sdoFcda);
                                                        }
                                                        else
                                                        {
                                                            sdoFcda = GetFCDA(datasetBuffer, sdoFcda);
                                                        }
                                                        // Both the parent DO entry and the SDO entry are
                                                        // passed, so the attribute's leaf count is added to
                                                        // each level.
                                                        LoadDaType(ref datasetBuffer, sdoDOName, lDevice, lNode, daType, configuration.Configuration.DataTypeTemplates, doFcda, sdoFcda);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception err)
            {
                logger.ErrorException(string.Format("Error loading FCDAs [{0}]", err.Message), err);
                datasetBuffer = new List<FCDAObject>();
            }
            return datasetBuffer;
        }

        /// <summary>
        /// Chooses the overload by lnType: a type id containing "LN0" is cast to tLN0, any other to
        /// tLN. If the cast or a field read throws, the error is logged and an empty FCDAObject
        /// comes back instead of an exception.
        /// </summary>
        public static FCDAObject CreateFCDA(tAnyLN node, string ldInst, string doName = null, string daName = null, tFCEnum fc = tFCEnum.ST)
        {
            try
            {
                if(node.lnType.Contains("LN0"))
                    return CreateFCDA((tLN0)node, ldInst, doName, daName, fc);
                else
                    return CreateFCDA((tLN)node, ldInst, doName, daName, fc);
            }
            catch (Exception err)
            {
                logger.ErrorException(string.Format("Error creating FCDA of the LNType {0} [{1}]", node.lnType, err.Message), err);
                return new FCDAObject();
            }
        }

        /// <summary>
        /// Copies the key fields from an SCL tFCDA. FC holds the enum member name, which
        /// CreateFCDA(FCDAObject) parses back. Count, Parent and ListDA keep their defaults.
        /// </summary>
        public static FCDAObject CreateFCDA(tFCDA data)
        {
            FCDAObject fcdaObject = new FCDAObject();
            fcdaObject.LDInst = data.ldInst;
            fcdaObject.Prefix = data.prefix;
            fcdaObject.LNClass = data.lnClass;
            fcdaObject.LNInst = data.lnInst;
            fcdaObject.FC = data.fc.ToString();
            fcdaObject.DOName = data.doName;
            fcdaObject.DAName = data.daName;
            return fcdaObject;
        }

        /// <summary>
        /// Enum.Parse needs FC to be the exact name of a tFCEnum member. Other text, including null
        /// or a different case, throws, and this method has no catch.
        /// </summary>
        public static tFCDA CreateFCDA(FCDAObject data)
        {
            tFCDA fcdaObject = new tFCDA();
            fcdaObject.daName = data.DAName;
            fcdaObject.doName = data.DOName;
            fcdaObject.fc = (tFCEnum)Enum.Parse(typeof(tFCEnum), data.FC);
            fcdaObject.ldInst = data.LDInst;
            fcdaObject.lnClass = data.LNClass;
            fcdaObject.lnInst = data.LNInst;
            fcdaObject.prefix = data.Prefix;
            return fcdaObject;
        }

        /// <summary>
        /// Same layout as FullName but with the FC placed before the data object name, e.g.
        /// "LD1/XCBR1.ST.Pos.stVal". When DOName is empty the FC is left out as well.
        /// </summary>
        public static string GetFCDAText(FCDAObject fcda)
        {
            string attribute = fcda.LDInst + "/";
            if (!string.IsNullOrEmpty(fcda.Prefix))
                attribute += fcda.Prefix;
            attribute += fcda.LNClass;
            if (!string.IsNullOrEmpty(fcda.LNInst))
                attribute += fcda.LNInst;
            if (!string.IsNullOrEmpty(fcda.DOName))
                attribute += string.Format(".{0}.{1}", fcda.FC, fcda.DOName);
            if (!string.IsNullOrEmpty(fcda.DAName))
                attribute = attribute + "." + fcda.DAName;
            return attribute;
        }

        /// <summary>
        /// Reads prefix, class and instance from a regular logical node. Null doName or daName
        /// leaves the property null, which ContainsFCDA then compares as null.
        /// </summary>
        private static FCDAObject CreateFCDA(tLN node, string ldInst, string doName = null, string daName = null, tFCEnum fc = tFCEnum.ST)
        {
            FCDAObject fcda = new FCDAObject();
            fcda.LDInst = ldInst;
            fcda.Prefix = node.prefix;
            fcda.LNClass = node.lnClass;
            fcda.LNInst = node.inst;
            fcda.FC = fc.ToString();
            fcda.NumberOfDataBasicAttributes = 0;
            if (doName != null)
                fcda.DOName = doName;
            if (daName != null)
                fcda.DAName = daName;
            return fcda;
        }

        private static FCDAObject CreateFCDA(tLN0 node, string ldInst, string doName = null, string daName = null, tFCEnum fc = tFCEnum.ST)
        {
            FCDAObject fcda = new FCDAObject();
            fcda.LDInst = ldInst;
            // Prefix is set to empty, not null. The string == in ContainsFCDA treats null and
            // empty as different, so LN0 keys only match keys that also have an empty prefix.
            fcda.Prefix = string.Empty;
            fcda.LNClass = node.lnClass.ToString();
            fcda.LNInst = node.inst;
            fcda.FC = fc.ToString();
            fcda.NumberOfDataBasicAttributes = 0;
            if (doName != null)
                fcda.DOName = doName;
            if (daName != null)
                fcda.DAName = daName;
            return fcda;
        }

        private static bool ContainsFCDA(List<FCDAObject> fcdas, FCDAObject fcda)
        {
            // Equality key for entries: device, prefix, node class and instance, DO and DA names,
            // and FC. Count, IsFCD, LNDesc and Parent play no part.
            return fcdas.Exists(o => o.LDInst == fcda.LDInst &&
                                     o.Prefix == fcda.Prefix &&
                                     o.LNClass == fcda.LNClass &&
                                     o.LNInst == fcda.LNInst &&
                                     o.DOName == fcda.DOName &&
                                     o.DAName == fcda.DAName &&
                                     o.FC == fcda.FC);
        }

        /// <summary>
        /// Uses the same key as ContainsFCDA and returns the first match in list order, or null if
        /// none.
        /// </summary>
        private static FCDAObject GetFCDA(List<FCDAObject> fcdas, FCDAObject fcda)
        {
            return fcdas.FirstOrDefault(o => o.LDInst == fcda.LDInst &&
                                     o.Prefix == fcda.Prefix &&
                                     o.LNClass == fcda.LNClass &&
                                     o.LNInst == fcda.LNInst &&
                                     o.DOName == fcda.DOName &&
                                     o.DAName == fcda.DAName &&
                                     o.FC == fcda.FC);
        }

        /// <summary>
        /// Adds the attribute's entry to the caller's list, or reuses an equal one. For a
        /// struct-typed attribute it also adds entries for each member, one level deep and again
        /// for members of a nested struct, before adding up the leaf counts.
        /// </summary>
        private static void LoadDaType(ref List<FCDAObject> datasetBuffer, string doName, tLDevice ld, tAnyLN ln, tDA datype, tDataTypeTemplates dataTypeTemplates, FCDAObject doFcda, FCDAObject sdoFcda = null)
        {
            string daName = datype.name;
            FCDAObject daFcda = CreateFCDA(ln, ld.inst, doName, daName, datype.fc);
            if (!ContainsFCDA(datasetBuffer, daFcda))
            {
                datasetBuffer.Add(daFcda);
            }
            else
            {
                daFcda = GetFCDA(datasetBuffer, daFcda);
            }
            // Only attributes whose bType is "Struct" and that have a type id are expanded; any
            // other attribute counts as one leaf.
            if (!string.IsNullOrEmpty(datype.type) && datype.bType == "Struct")
            {
                tDAType daType = dataTypeTemplates.DAType.Where(o => o.id == datype.type).ToList()[0];
                if (daType == null)
                    return;

                foreach(tBDA bda in daType.BDA)
                {
                    // Member names extend the attribute name with a dot, e.g. "origin" with member
                    // "orCat" gives "origin.orCat". They keep the parent attribute's FC.
                    daName = datype.name + "." + bda.name;
                    FCDAObject bdaFcda = CreateFCDA(ln, ld.inst, doName, daName, datype.fc);
                    datasetBuffer.Add(bdaFcda);
                    if (!string.IsNullOrEmpty(bda.type) && bda.bType == "Struct")
                    {
                        tDAType structType = dataTypeTemplates.DAType.Where(o => o.id == bda.type).ToList()[0];
                        if (structType == null)
                            continue;
                        foreach(tBDA structBda in structType.BDA)
                        {
                            daName = datype.name + "." + bda.name + "." + structBda.name;
                            FCDAObject structBdaFcda = CreateFCDA(ln, ld.inst, doName, daName, datype.fc);
                            datasetBuffer.Add(structBdaFcda);
                            // Each nested member is a leaf, so its own count is 1 and the
                            // enclosing member gains 1 per nested member.
                            structBdaFcda.NumberOfDataBasicAttributes++;
                            bdaFcda.NumberOfDataBasicAttributes++;
                        }
                    }
                    else
                    {
                        bdaFcda.NumberOfDataBasicAttributes++;
                    }
                    // Worked case: a struct with members x (plain) and y (a struct of two plain
                    // fields) gives x=1 and y=2, so the attribute gets 3.
                    daFcda.NumberOfDataBasicAttributes += bdaFcda.NumberOfDataBasicAttributes;
                }
            }
            else
            {
                daFcda.NumberOfDataBasicAttributes += 1;
            }
            // The attribute's total goes to each parent entry that was passed in. The DO-level
            // call passes only doFcda, while the SDO call passes both.
            if (sdoFcda != null)
                sdoFcda.NumberOfDataBasicAttributes += daFcda.NumberOfDataBasicAttributes;
            if (doFcda != null)
                doFcda.NumberOfDataBasicAttributes += daFcda.NumberOfDataBasicAttributes;
        }
    }
}
