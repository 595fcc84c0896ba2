/*
 * Converts between a dictionary of digital-input assignments and the RBDR logical nodes in the REC
 * logical device of the active configuration. Loading reads each RBDR's LevMod setting and source
 * reference back into an entry such as DIGIN2 or GOOSE2, whose value is a LevModByType key. Saving
 * strips every RBDR from REC, then builds one per entry, each pointing at a GGIO node of the DIG
 * device. Input indices are zero-based in keys and one-based in Ind references, so loading
 * subtracts one and saving adds one.
 */
using DR60Configurator.Util;
using Components.IEC61850.Util;
using Constants = DR60Configurator.Util.Constants;
using IEC61850.SCL;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DR60Configurator.Model
{
    public class DigitalInputsLogic
    {
        private static new Logger logger = LogManager.GetLogger("Model.DigitalInputsLogic");

        /// <summary>
        /// Any exception discards everything read so far and returns an empty dictionary. Causes
        /// include a missing LevMod or SrcRef object, an unparsable Ind suffix, or two nodes that
        /// yield the same key.
        /// </summary>
        public static Dictionary<string, string> LoadDigitalInputsLogic()
        {
            Dictionary<string, string> returnDigitalInputsLogic = new Dictionary<string, string>();

            tLDevice REC = Parameters.ActiveConfiguration.GetLDevice("REC");
            try
            {
                if (REC != null)
                {
                    foreach (tLN RBDR in REC.LN.Where(o => o.lnClass == "RBDR").ToList())
                    {
                        string levModValue = RBDR.DOI.FirstOrDefault(o => o.name == "LevMod").DAI.FirstOrDefault(o => o.name == "setVal").Val[0].Value;
                        string value = RBDR.DOI.FirstOrDefault(o => o.name == "SrcRef").DAI.FirstOrDefault(o => o.name == "setSrcRef").Val[0].Value;

                        // Reverse lookup from the stored LevMod value to its LevModByType key; if
                        // no entry matches, the default pair gives a null key.
                        string key = Constants.LevModByType.FirstOrDefault(o => o.Value == levModValue).Key;
                        // A reference such as "@DIG/GGIO1.Ind3" splits into two parts, and "Ind3"
                        // gives digInd 2. The key is then "DIGIN2", or "GOOSE2" if the reference
                        // contains GOOSE. References without exactly one dot are skipped.
                        string[] valueArrayString = value.Split('.');
                        if (valueArrayString.Length == 2)
                        {
                            int digInd = int.Parse(valueArrayString[1].Substring("Ind".Length)) - 1;
                            string digType = value.Contains("GOOSE") ? "GOOSE" : "DIGIN";
                            string digKey = String.Format("{0}{1}", digType, digInd);
                            returnDigitalInputsLogic.Add(digKey, key);
                        }

                        
                    }
                }
            }
            catch (Exception e)
            {
                logger.ErrorException("Error loading Digital Inputs Logic.", e);
                returnDigitalInputsLogic = new Dictionary<string, string>();
            }

            return returnDigitalInputsLogic;
        }

        /// <summary>
        /// Returns true when every entry was written, and an empty dictionary only removes the
        /// existing RBDR nodes and returns true. A missing DIG device returns false at the first
        /// entry, after the old nodes are already gone. Any exception also returns false.
        /// </summary>
        public static bool SaveDigitalInputsLogic(Dictionary<string, string> digitalInputsLogic)
        {   
            bool saved = true;
            try
            {
                RemoveAllRBDR();

                if (digitalInputsLogic.Count > 0)
                {
                    tLDevice DIG = Parameters.ActiveConfiguration.GetLDevice("DIG");
                    tLDevice REC = Parameters.ActiveConfiguration.GetLDevice("REC");
                    // RBDR instances are numbered from 1 in save order and advance only on
                    // success, so they stay consecutive even when an entry fails.
                    int currentInstRBDR = 1;
                    if (REC != null)
                    {
                        REC.LN = REC.LN.Where(o => o.lnClass != "RBDR").ToArray();
                        foreach (KeyValuePair<string, string> pair in digitalInputsLogic)
                        {
                            if (DIG != null)
                            {
                                tLN lnDigitalType = null;
                                int instInd = 0;
                                // Keys starting with neither GOOSE nor DIGIN leave lnDigitalType
                                // null and are skipped without changing the result.
                                if (pair.Key.StartsWith("GOOSE"))
                                {
                                    lnDigitalType = DIG.LN.FirstOrDefault(p => p.lnType.ToUpper() == "GGIO_GOOSE".ToUpper());
                                    // GOOSE0 gives instInd 1.
                                    instInd = int.Parse(pair.Key.Substring("GOOSE".Length)) + 1;
                                }
                                else if (pair.Key.StartsWith("DIGIN"))
                                {
                                    lnDigitalType = DIG.LN.FirstOrDefault(p => p.lnType.ToUpper() == "GGIO_DIGITAL".ToUpper());
                                    instInd = int.Parse(pair.Key.Substring("DIGIN".Length)) + 1;
                                }
                                    
                                if (lnDigitalType != null)
                                {
                                    if (!CreateLNRBDR(REC, pair.Value, lnDigitalType, instInd, currentInstRBDR)) { saved = false; continue; }
                                    currentInstRBDR++;
                                    // After each created node, the REC/RBDR data type templates
                                    // are updated from the active driver's measurement templates
                                    // and the configuration is flagged for saving.
                                    SCLObjectManagerBase.UpdateDataTypeTemplates(Parameters.ActiveConfiguration.SCLObject, Parameters.ActiveDriver.MeasurementDataTypeTemplates, "REC", "RBDR");
                                    Parameters.MustSave = true;
                                }
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                logger.ErrorException("Error saving Digital Inputs Logic.", e);
                return false;
            }
            
            return saved;
        }

        /// <summary>
        /// Returns true only when at least one RBDR node was present and removed; false means none
        /// existed, REC is missing, or the removal threw.
        /// </summary>
        public static bool RemoveAllRBDR()
        {
            tLDevice REC = Parameters.ActiveConfiguration.GetLDevice("REC");
            try
            {
                if (REC != null)
                {
                    if (REC.LN.ToList().Exists(o => o.lnClass == "RBDR"))
                    {
                        REC.LN = REC.LN.Where(o => o.lnClass != "RBDR").ToArray();
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                logger.ErrorException("Error removing Digital Inputs Logic.", e);
            }
            return false;
        }

        /// <summary>
        /// Builds an RBDR node with instance instRBDR holding ChTrg, LevMod and SrcRef objects and
        /// appends it to the device's LN array. Returns false if creation throws, for example when
        /// type is not a LevModByType key; a null device adds nothing but still returns true.
        /// </summary>
        private static bool CreateLNRBDR(tLDevice deviceREC, string type, tLN digitalLn, int instInd, int instRBDR)
        {
            try
            {
                if (deviceREC != null)
                {
                    // DataObjects
                    List<tDOI> listDOIs = new List<tDOI>();
                    // The three control strings share this zero-based index and differ in the
                    // third field: 0 for ChTrg, 1 for LevMod and 2 for SrcRef. For example,
                    // instance 3 gives "functionType|2|1|0" for LevMod.
                    int dataIndex = instRBDR - 1;
                    listDOIs.Add(CreateDOIChTrg(dataIndex));
                    listDOIs.Add(CreateDOILevMod(type, dataIndex));
                    listDOIs.Add(CreateDOISRCREF(digitalLn, instInd, dataIndex));

                    // Create new LNode
                    tLN newLN = SCLObjectManagerBase.CreateLogicalNode("RBDR", "RBDR", String.Empty, instRBDR, listDOIs);

                    // Get LNodes (tLN) from LDevice
                    List<tLN> listLN = deviceREC.LN.ToList();

                    // Add RBDR to listLN
                    listLN.Add(newLN);
                    deviceREC.LN = listLN.ToArray();
                }
            }
            catch (Exception e)
            {
                logger.ErrorException("Error creating LN RBDR.", e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Holds a stVal attribute with the control string, plus T and Q attributes built from the
        /// same function type and data index.
        /// </summary>
        private static tDOI CreateDOIChTrg(int dataIndex)
        {
            int functionType = (int)FunctionType.Protection;
            string control = String.Format("{0}|{1}|{2}|{3}", functionType, dataIndex, 0, 0);
            List<tDAI> listDAIs = new List<tDAI>()
            {
                SCLObjectManagerBase.CreateDAI("stVal", control, null, null, null),
                SCLObjectManagerBase.CreateTDAI(functionType, dataIndex, 0, 2),
                SCLObjectManagerBase.CreateQDAI(functionType, dataIndex, 0, 1)
            };
            return SCLObjectManagerBase.CreateDOI("ChTrg", null, null, listDAIs);
        }

        /// <summary>
        /// Stores the LevModByType value for type in setVal, which LoadDigitalInputsLogic maps back
        /// to the key.
        /// </summary>
        private static tDOI CreateDOILevMod(string type, int dataIndex)
        {
            List<tDAI> listDAIs = new List<tDAI>();

            int functionType = (int)FunctionType.Protection;
            string control = String.Format("{0}|{1}|{2}|{3}", functionType, dataIndex, 1, 0);
            listDAIs.Add(
                SCLObjectManagerBase.CreateDAI(
                    "setVal", 
                    control, 
                    null, 
                    Constants.LevModByType[type], 
                    null
                ));
            return SCLObjectManagerBase.CreateDOI("LevMod", null, null, listDAIs);
        }

        private static tDOI CreateDOISRCREF(tLN digitalLn, int inst, int dataIndex)
        {
            List<tDAI> listDAIs = new List<tDAI>();

            int functionType = (int)FunctionType.Protection;
            string control = String.Format("{0}|{1}|{2}|{3}", functionType, dataIndex, 2, 0);
            string setVal = String.Format("@{0}/{1}{2}{3}.{4}{5}", 
                "DIG", 
                digitalLn.prefix, 
                digitalLn.lnClass, 
                digitalLn.inst, 
                "Ind",
                inst);
            listDAIs.Add(
                SCLObjectManagerBase.CreateDAI(
                    "setSrcRef",
                    control,
                    null,
                    setVal,
                    null
                ));
            return SCLObjectManagerBase.CreateDOI("SrcRef", null, null, listDAIs);
        }
    }
}
