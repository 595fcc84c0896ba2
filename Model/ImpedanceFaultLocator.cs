/*
 * Builds an RFLO logical node in SCL for an impedance fault-location measure, and reads its
 * settings and source circuit back. CreateLogicalNode collects the fault impedance, fault
 * distance, one input reference to the source circuit and the five line-parameter DOIs into one
 * list. Each DOI is addressed by the logical-node address, the dataIndex and its own data-object
 * index, and the list is handed to SCLObjectManagerBase.CreateLogicalNode.
 * GetImpedanceFaultLocatorData parses the five line parameters back, and GetReferenceCircuit
 * follows the InRef1 source reference to the circuit node. Values are written and parsed with the
 * invariant culture, so the round trip does not depend on the machine's locale.
 */
using DR60Configurator.Model.IEC61850;
using Components.IEC61850.Base;
using Components.IEC61850.Base.Types;
using Components.IEC61850.Util;
using IEC61850.SCL;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using DR60Configurator.Objects;
using NLog;
using Components.Base;

namespace DR60Configurator.Model
{
    public static class ImpedanceFaultLocator
    {
        private static Logger logger = LogManager.GetLogger("Model.ImpedanceFaultLocator");

        /// <summary>
        /// Create a new <see cref="tLN">logical node</see> based in the ImpedanceFaultLocatorObject object
        /// </summary>
        /// <param name="circuit">Circuit logical node</param>
        /// <param name="measure">Measure object</param>
        /// <returns><see cref="tLN">Logical node</see> instance or null if the circuit parameter is incorrect</returns>
        public static tLN CreateLogicalNode(AnalogCircuitObject circuit, MeasureObject measure, int dataIndex)
        {
            string lnClass = "RFLO_TYPE";
            // measure.Instance must parse as an integer; it becomes the instance number of the new
            // node.
            int lnInst = int.Parse(measure.Instance);
            int lnAddress = (int)MeasureLNMapDataIndex.IFL;
            // The cast requires measure.Data to hold an ImpedanceFaultLocatorObject, whose five
            // line parameters are written further down.
            var measureData = (ImpedanceFaultLocatorObject)measure.Data;

            try
            {
                var doi = new List<tDOI>();

                //  SrcRef references the LN from which the information is being collected.
                string srcRef = string.Format("@{0}/{1}{2}{3}", "MET", circuit.Prefix, circuit.LnClass, circuit.Instance);

                tDOI def_doi = SCLObjectManagerBase.CreateDOIWithCVal("FltZ", lnAddress, dataIndex, 0, 0, 1, 2, 3, "");
                {
                    // SDI is an array, so it is copied to a list to append the ohm unit SDI after
                    // whatever SDIs the helper built, then turned back into an array.
                    var sdiCollection = def_doi.SDI.ToList();
                    sdiCollection.Add(SCLObjectManagerBase.CreateUnitSDI(tSIUnitEnum.Ohm.ToString()));

                    def_doi.SDI = sdiCollection.ToArray();
                }
                doi.Add(def_doi);

                // FltDiskm is assembled by hand: a magnitude at attribute position 0, a kilometre
                // unit (SI unit m with multiplier k), then quality and timestamp at positions 1
                // and 2 under the same data-object index.
                const string setMagDoiName = "FltDiskm";
                var setMagSDICollection = new List<tSDI>()
                {
                    SCLObjectManagerBase.CreateMagSDI(lnAddress, dataIndex, (int)MeasureDOMapDataIndex.FltDiskm, 0)
                };
                setMagSDICollection.Add(SCLObjectManagerBase.CreateUnitSDI(tSIUnitEnum.m.ToString(), tUnitMultiplierEnum.k.ToString()));
                var daiCollection = new List<tDAI>()
                {
                    // Quality
                    SCLObjectManagerBase.CreateQDAI(lnAddress, dataIndex, (int)MeasureDOMapDataIndex.FltDiskm, 1),
                    // Timestamp
                    SCLObjectManagerBase.CreateTDAI(lnAddress, dataIndex, (int)MeasureDOMapDataIndex.FltDiskm, 2)
                };

                // Reusing def_doi is harmless because the FltZ DOI was already added to the list.
                def_doi = SCLObjectManagerBase.CreateDOI(setMagDoiName, null, setMagSDICollection, daiCollection);
                doi.Add(def_doi);

                // The index is fixed at 1, so the name is always "InRef1", the same name
                // GetReferenceCircuit looks up.
                const int index = 1;
                string inRefName = "InRef" + index.ToString();
                doi.Add(SCLObjectManagerBase.CreateInRefDOI(inRefName, lnAddress, dataIndex, (int)MeasureDOMapDataIndex.InRef, 0, srcRef));

                // Each line parameter becomes a setMag.f value rounded to two decimals (see
                // CreateImpedanceDOI).
                doi.Add(CreateImpedanceDOI("LinLenkm", lnAddress, dataIndex, (int)MeasureDOMapDataIndex.LinLenkm, measureData.Length));
                doi.Add(CreateImpedanceDOI("R0", lnAddress, dataIndex, (int)MeasureDOMapDataIndex.R0, measureData.R0));
                doi.Add(CreateImpedanceDOI("X0", lnAddress, dataIndex, (int)MeasureDOMapDataIndex.X0, measureData.X0));
                doi.Add(CreateImpedanceDOI("R1", lnAddress, dataIndex, (int)MeasureDOMapDataIndex.R1, measureData.R1));
                doi.Add(CreateImpedanceDOI("X1", lnAddress, dataIndex, (int)MeasureDOMapDataIndex.X1, measureData.X1));

                // The node is typed "RFLO_TYPE", has class "RFLO" and takes the measure's prefix
                // and parsed instance.
                return SCLObjectManagerBase.CreateLogicalNode(lnClass, "RFLO", measure.Prefix, lnInst, doi);
            }
            catch (Exception e)
            {
                // Any failure while building the DOIs is logged and gives null, so callers must
                // check the result.
                logger.ErrorException(string.Format("Error creating {0} logical node [inst = {1}].", lnClass, lnInst), e);
                return null;
            }
        }

        /// <summary>
        /// Gets the Circuit logical node used like reference of measure
        /// </summary>
        /// <param name="device">Measure logical device</param>
        /// <param name="parentNode">Measure logical node</param>
        /// <returns><see cref="tLN">Logical node</see></returns>
        public static tLN GetReferenceCircuit(tLDevice device, tLN parentNode)
        {
            try
            {
                // Must stay 1 to match the single InRef DOI written by CreateLogicalNode.
                int index = 1;
                string inRefName = "InRef" + index.ToString();
                // The setSrcRef value has the "@MET/prefix+class+instance" form written by
                // CreateLogicalNode and is resolved to the node it names inside the device.
                string srcRef = SCLObjectManagerBase.GetDataAttributeValue(SCLObjectManagerBase.GetDataObject(parentNode, inRefName), "setSrcRef");
                return SCLObjectManagerBase.GetLnAssociated(device, srcRef);
            }
            catch (Exception e)
            {
                logger.ErrorException(string.Format("Error getting reference circuit of Impedance Fault Locator [{0}{1}{2}].", parentNode.prefix, parentNode.lnClass, parentNode.inst), e);
                // Unlike CreateLogicalNode, failure returns an empty tLN rather than null.
                return new tLN();
            }
        }

        /// <summary>
        /// Create abn impedance <see cref="tDOI">Data Object Instance</see>
        /// </summary>
        /// <param name="name">DOI Name</param>
        /// <param name="lnAddr">Logical Node Data Index</param>
        /// <param name="dataIndex">Data index</param>
        /// <param name="doAddr">Data Object Index</param>
        /// <param name="value">Value</param>
        /// <returns></returns>
        private static tDOI CreateImpedanceDOI(string name, int lnAddr, int dataIndex, int doAddr, decimal value)
        {
            // Address parts joined by '|', with attribute position 0; for example lnAddr 5,
            // dataIndex 2, doAddr 7 gives "5|2|7|0".
            var valBaseAddr = string.Format("{0}|{1}|{2}|{3}", lnAddr, dataIndex, doAddr, 0);

            // "F2" with the invariant culture gives two decimals and a dot separator, e.g. 3.456
            // becomes "3.46" and 0.1 becomes "0.10".
            return SCLObjectManagerBase.CreateDOI(name, null, new List<tSDI>()
            {
                SCLObjectManagerBase.CreateSDI("setMag", null, new List<tDAI>(){ 
                SCLObjectManagerBase.CreateDAI("f", valBaseAddr, null, value.ToString("F2", CultureInfo.InvariantCulture))
                })
            });
        }

        /// <summary>
        /// Get all impedance fault locator data from the node
        /// </summary>
        /// <param name="node"><see cref="tLN">Logical node</see> of impedance fault locator</param>
        /// <returns><see cref="ImpedanceFaultLocatorObject">Impedance fault locator info</see></returns>
        public static ImpedanceFaultLocatorObject GetImpedanceFaultLocatorData(tLN node)
        {
            // A null node or one without DOIs yields a default object rather than null.
            var faultLocatorData = new ImpedanceFaultLocatorObject();
            if (node != null && node.DOI != null)
            {
                // Each value is parsed with the invariant culture to match how CreateImpedanceDOI
                // wrote it; nothing here catches a parse failure.
                faultLocatorData = new ImpedanceFaultLocatorObject()
                {
                    Length = decimal.Parse(SCLObjectManagerBase.GetDOIValue(node, "LinLenkm"), CultureInfo.InvariantCulture),
                    R0 = decimal.Parse(SCLObjectManagerBase.GetDOIValue(node, "R0"), CultureInfo.InvariantCulture),
                    X0 = decimal.Parse(SCLObjectManagerBase.GetDOIValue(node, "X0"), CultureInfo.InvariantCulture),
                    R1 = decimal.Parse(SCLObjectManagerBase.GetDOIValue(node, "R1"), CultureInfo.InvariantCulture),
                    X1 = decimal.Parse(SCLObjectManagerBase.GetDOIValue(node, "X1"), CultureInfo.InvariantCulture)
                };
            }
            return faultLocatorData;
        }
    }
}
