/*
 * Manages analog trigger thresholds kept as RADR logical nodes in the "REC" logical device of the
 * active SCL configuration, and converts between the values stored there and the values shown to
 * the user. LoadThresholds reads each RADR node into a ThresholdObject. SaveThresholds deletes all
 * RADR nodes and rebuilds them from the edited list through CreateLNRADR and the CreateDOI
 * helpers, giving new entries free instance numbers and expanding a phase A entry into phase A, B
 * and C nodes. When circuits or voltage transformer inputs change, the UpdateThresholds overloads
 * rescale per-unit trigger levels, rewrite source references and drop nodes whose source is gone.
 * GetCircuits and GetTransducerChannels gather the measuring nodes a threshold can watch, and
 * LoadPDFSection turns the stored thresholds into a report table. All data lives in the shared
 * Parameters objects; the class itself holds only a logger.
 */
using IEC61850.SCL;
using NLog;
using DR60Configurator.Objects;
using DR60Configurator.Util;
using Components.IEC61850.Util;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;

namespace DR60Configurator.Model
{
	public class Thresholds
	{
		/// <summary>
		/// Shared by the methods that catch and log exceptions; most of them then return an empty
		/// list or false instead of rethrowing.
		/// </summary>
		private static Logger logger = LogManager.GetLogger("Model.Thresholds");


        /// <summary>
        /// Reads the minVal data attribute of the ASG_HstLev DO type in the driver's measurement
        /// templates and parses it with the invariant culture, so "0.5" reads as 0.5 whatever the
        /// UI culture is. A missing DO type gives 0. A missing minVal attribute, an empty Val or
        /// unparsable text throws into the catch and also gives 0. CreateDOIHiHstLev and
        /// CreateDOILoHstLev use this value when no hysteresis is given.
        /// </summary>
        public static decimal HysteresisMinimumValue()
        {
            decimal minimum;
            try
            {
                decimal result = default(decimal);
                tDOType doType = Parameters.ActiveDriver.MeasurementDataTypeTemplates.DOType.FirstOrDefault((tDOType o) => o.id == "ASG_HstLev");
                if (doType != null)
                {
                    result = decimal.Parse((from o in doType.DA
                                            where o.name == "minVal"
                                            select o).FirstOrDefault().Val[0].Value, CultureInfo.InvariantCulture);
                }
                minimum = result;
            }
            catch
            {
                minimum = default(decimal);
            }
            return minimum;
        }

        /// <summary>
        /// Same lookup as HysteresisMinimumValue but for maxVal. It returns 0 both when the DO type
        /// is missing and when anything fails, so a caller cannot tell a real zero maximum from a
        /// missing one.
        /// </summary>
        public static decimal HysteresisMaximumValue()
        {
            decimal maximum;
            try
            {
                decimal result = default(decimal);
                tDOType doType = Parameters.ActiveDriver.MeasurementDataTypeTemplates.DOType.FirstOrDefault((tDOType o) => o.id == "ASG_HstLev");
                if (doType != null)
                {
                    result = decimal.Parse((from o in doType.DA
                                            where o.name == "maxVal"
                                            select o).FirstOrDefault().Val[0].Value, CultureInfo.InvariantCulture);
                }
                maximum = result;
            }
            catch
            {
                maximum = default(decimal);
            }
            return maximum;
        }

        /// <summary>
        /// Reads the hold-time minimum from the minVal attribute of ING_DebTmms. int.Parse uses the
        /// current culture and integer style, so text such as "10.0" fails into the catch and gives
        /// 0. CreateDOIDebTmms also uses this value as the default DebTmms.
        /// </summary>
        public static int HoldTimeMinimumValue()
        {
            int minimum;
            try
            {
                int result = 0;
                tDOType doType = Parameters.ActiveDriver.MeasurementDataTypeTemplates.DOType.FirstOrDefault((tDOType o) => o.id == "ING_DebTmms");
                if (doType != null)
                {
                    result = int.Parse((from o in doType.DA
                                        where o.name == "minVal"
                                        select o).FirstOrDefault().Val[0].Value);
                }
                minimum = result;
            }
            catch
            {
                minimum = 0;
            }
            return minimum;
        }

        /// <summary>
        /// maxVal counterpart of HoldTimeMinimumValue, with the same 0 result on a missing type or
        /// on any failure.
        /// </summary>
        public static int HoldTimeMaximumValue()
        {
            int maximum;
            try
            {
                int result = 0;
                tDOType doType = Parameters.ActiveDriver.MeasurementDataTypeTemplates.DOType.FirstOrDefault((tDOType o) => o.id == "ING_DebTmms");
                if (doType != null)
                {
                    result = int.Parse((from o in doType.DA
                                        where o.name == "maxVal"
                                        select o).FirstOrDefault().Val[0].Value);
                }
                maximum = result;
            }
            catch
            {
                maximum = 0;
            }
            return maximum;
        }

        /// <summary>
        /// DFil bounds are fixed values here, unlike the hysteresis and hold-time bounds, which are
        /// read from the templates.
        /// </summary>
        public static int DfilMinimumValue()
        {
            return 1;
        }

        public static int DfilMaximumValue()
        {
            return 900;
        }

        /// <summary>
        /// Default DFil when none is given. A non-derivative threshold gets 1. A derivative one
        /// gets 200 when the name is exactly "Hz.mag.f" and 40 for any other name; for example
        /// ("A.phsA.cVal.mag.f", true) gives 40. The comparison is exact and case-sensitive.
        /// </summary>
        public static int DFilDefaultValue(string name, bool isDerivative)
        {
            int defaultValue;
            try
            {
                int result = 1;
                if (isDerivative)
                {
                    result = ((name == "Hz.mag.f") ? 200 : 40);
                }
                defaultValue = result;
            }
            catch
            {
                defaultValue = 1;
            }
            return defaultValue;
        }

		/// <summary>
		/// Returns the RADR nodes in REC whose setSrcRef resolves, within the MET device, to a
		/// logical node with the given lnClass and inst. Only nodes typed RADR_HI_TYPE or
		/// RADR_LO_TYPE are scanned. Each scanned node must carry a SrcRef DOI with a setSrcRef DAI
		/// and a value; otherwise the chained lookups throw, and nothing here catches it.
		/// </summary>
		public static List<tLN> GetRADRListAssociated(string lnClass, string instance)
		{
			List<tLN> result = new List<tLN>();
			tLDevice lDevice = Parameters.ActiveConfiguration.GetLDevice("MET");
			List<tLN> radrNodes = (from p in Parameters.ActiveConfiguration.GetLDevice("REC").LN
                              where p.lnType == "RADR_HI_TYPE" || p.lnType == "RADR_LO_TYPE"
                              select p).ToList<tLN>();
			foreach (tLN item in radrNodes)
			{
				// The value has the form "@<device>/<prefix><lnClass><inst>.<attribute path>", as
				// GetSetSrcRef builds it, and GetLnAssociated resolves its node part against MET.
				string value = item.DOI.FirstOrDefault((tDOI p) => p.name == "SrcRef").DAI.FirstOrDefault((tDAI p) => p.name == "setSrcRef").Val[0].Value;
				tLN lnAssociated = Components.IEC61850.Util.SCLObjectManagerBase.GetLnAssociated(lDevice, value);
				if (lnAssociated != null && lnAssociated.lnClass == lnClass && lnAssociated.inst == instance)
				{
					result.Add(item);
				}
			}
			return result;
		}

		/// <summary>
		/// Tells whether the structured text configuration holds a comment for any of the given
		/// RADR nodes. Each key loses its first five characters (the length of "LIMIT") and is
		/// compared with the node's inst minus one. For example, RADR instance 3 matches the key
		/// "LIMIT2". The method returns at the first match, and inst must parse as an integer.
		/// </summary>
		public static bool HasComments(List<tLN> radrNodes)
		{
			SortedDictionary<string, string> comments = Parameters.ActiveStructuredTextConfiguration.Comments;
			foreach (tLN node in radrNodes)
			{
				string inst = (int.Parse(node.inst) - 1).ToString();
				if (comments.Keys.ToList().Exists((string o) => o.Substring("LIMIT".Length) == inst))
				{
					return true;
				}
			}
			return false;
		}

        public Thresholds()
		{
		}

		/// <summary>
		/// Builds one CircuitThresholdObject per main measuring node in the device named by inst:
		/// MMXU nodes for three-phase circuits, MMXN for single-phase ones. Measures from MHAI and
		/// MSQI nodes (three-phase) or MHAN nodes (single-phase) are then merged into the circuit
		/// whose LNAssociated matches. GetSourceObject points those nodes at the node their first
		/// InRef names, so harmonic and sequence paths join the circuit that feeds them. Any
		/// exception is logged and yields an empty list, not a partial one.
		/// </summary>
		public List<CircuitThresholdObject> GetCircuits(string inst, bool isSinglePhase)
		{
			List<CircuitThresholdObject> circuits = new List<CircuitThresholdObject>();
			try
			{
				tLDevice device = Parameters.ActiveConfiguration.GetLDevice(inst);
				if (!isSinglePhase)
				{
					List<tLN> mmxuNodes = device.LN.Where((tLN o) => o.lnClass == "MMXU").ToList();
					if (mmxuNodes != null)
					{
						foreach (tLN mmxuNode in mmxuNodes)
						{
							// The main nodes must be added before the merge loops, because
							// UpdateCircuitMeasures only extends circuits already in the list and
							// skips a node with no match.
							circuits.Add(GetSourceObject(device, mmxuNode));
						}
						List<tLN> mhaiNodes = device.LN.Where((tLN o) => o.lnClass == "MHAI").ToList();
						if (mhaiNodes != null)
						{
							foreach (tLN mhaiNode in mhaiNodes)
							{
								circuits = UpdateCircuitMeasures(circuits, device, mhaiNode);
							}
						}
						List<tLN> msqiNodes = device.LN.Where((tLN o) => o.lnClass == "MSQI").ToList();
						if (msqiNodes != null)
						{
							foreach (tLN msqiNode in msqiNodes)
							{
								circuits = UpdateCircuitMeasures(circuits, device, msqiNode);
							}
						}
					}
				}
				else
				{
					List<tLN> mmxnNodes = device.LN.Where((tLN o) => o.lnClass == "MMXN").ToList();
					if (mmxnNodes != null)
					{
						foreach (tLN mmxnNode in mmxnNodes)
						{
							circuits.Add(GetSourceObject(device, mmxnNode));
						}
						List<tLN> mhanNodes = device.LN.Where((tLN o) => o.lnClass == "MHAN").ToList();
						if (mhanNodes != null)
						{
							foreach (tLN mhanNode in mhanNodes)
							{
								circuits = UpdateCircuitMeasures(circuits, device, mhanNode);
							}
						}
					}
				}
			}
			catch (Exception exception)
			{
				logger.ErrorException("Error loading sources.", exception);
				circuits = new List<CircuitThresholdObject>();
			}
			return circuits;
		}

		/// <summary>
		/// One entry per TGSN node in the given device. GetSourceObject gives these entries the
		/// circuit type "TGSN", so their description carries the unit from
		/// TransducerChannels.GetUnit. A failure is logged and yields an empty list.
		/// </summary>
		public List<CircuitThresholdObject> GetTransducerChannels(string inst)
		{
			List<CircuitThresholdObject> list = new List<CircuitThresholdObject>();
			try
			{
				tLDevice device = Parameters.ActiveConfiguration.GetLDevice(inst);
				List<tLN> tgsnNodes = device.LN.Where((tLN o) => o.lnClass == "TGSN").ToList();
				if (tgsnNodes != null)
				{
					foreach (tLN item in tgsnNodes)
					{
						list.Add(GetSourceObject(device, item));
					}
				}
			}
			catch (Exception exception)
			{
				logger.ErrorException("Error loading sources.", exception);
				list = new List<CircuitThresholdObject>();
			}
			return list;
		}

		/// <summary>
		/// Reconciles the existing RADR nodes with an edited circuit list. A node whose source no
		/// longer resolves in MET is removed. A node whose circuit, matched by lnClass and
		/// instance, no longer offers the node's measurement is also removed. Otherwise, per-unit
		/// magnitude levels are rescaled from the old circuit's voltage-input nominal to the new
		/// one, and the source reference is rewritten. A node whose circuit is absent from the new
		/// list is left as it is. All removals go through one RemoveThresholds call after the loop.
		/// </summary>
		public static void UpdateThresholds(ObservableCollection<AnalogCircuitObject> circuits, ObservableCollection<AnalogCircuitObject> oldCircuits)
		{
			tLDevice lDevice = Parameters.ActiveConfiguration.GetLDevice("MET");
			List<tLN> radrNodes = (from p in Parameters.ActiveConfiguration.GetLDevice("REC").LN
                              where p.lnType == "RADR_HI_TYPE" || p.lnType == "RADR_LO_TYPE"
                              select p).ToList<tLN>();
			List<tLN> nodesToRemove = new List<tLN>();
			foreach (tLN item in radrNodes)
			{
				string value = item.DOI.FirstOrDefault((tDOI p) => p.name == "SrcRef").DAI.FirstOrDefault((tDAI p) => p.name == "setSrcRef").Val[0].Value;
				string measurement = Components.IEC61850.Util.SCLObjectManagerBase.GetMeasurement(value);
				tLN lnAssociated = Components.IEC61850.Util.SCLObjectManagerBase.GetLnAssociated(lDevice, value);
				if (lnAssociated != null)
				{
					// The circuit's instance is compared as a string with the node's inst, so 1
					// matches "1" but not "01".
					AnalogCircuitObject circuit = circuits.FirstOrDefault((AnalogCircuitObject p) => p.LnClass == lnAssociated.lnClass && p.Instance.ToString() == lnAssociated.inst);
					if (circuit != null)
					{
						if (GetMeasures(circuit).Contains(measurement))
						{
							// Only per-unit measurements on a ".mag" path are rescaled. The old
							// circuit is found in oldCircuits by the same class and instance.
							// GetVoltageInput takes the first voltage input present on each
							// circuit, checking phase A, B, C and neutral in that order.
							if (Components.IEC61850.Util.Constants.MeasurementsInPU.Contains(measurement) && value.Contains(".mag"))
							{
								decimal oldNominalValue = Components.IEC61850.Util.SCLObjectManagerBase.GetNominalValue(GetVoltageInput(oldCircuits.FirstOrDefault((AnalogCircuitObject p) => p.LnClass == circuit.LnClass && p.Instance == circuit.Instance)));
								decimal newNominalValue = Components.IEC61850.Util.SCLObjectManagerBase.GetNominalValue(GetVoltageInput(circuit));
								UpdateTriggerValue(item, measurement, "HiTrgLev", oldNominalValue, newNominalValue);
								UpdateTriggerValue(item, measurement, "LoTrgLev", oldNominalValue, newNominalValue);
							}
							// The reference is rewritten even when no level changed, so it follows
							// any new prefix or instance of the associated node.
							UpdateThresholdSourceRef(item, lnAssociated);
						}
						else
						{
							nodesToRemove.Add(item);
						}
					}
				}
				else
				{
					nodesToRemove.Add(item);
				}
			}
			RemoveThresholds(nodesToRemove);
		}

		/// <summary>
		/// For each RADR node whose source resolves in MET to a TGSN node, setSrcRef is replaced by
		/// a reference to that node's GenSv.instMag.f attribute, whatever path it named before. For
		/// example, a node with an empty prefix, class TGSN and inst "2" gets "@" + the MET
		/// device's inst + "/TGSN2.GenSv.instMag.f".
		/// </summary>
		public static void UpdateTransducerThresholds()
		{
			tLDevice lDevice = Parameters.ActiveConfiguration.GetLDevice("MET");
			List<tLN> radrNodes = (from p in Parameters.ActiveConfiguration.GetLDevice("REC").LN
                              where p.lnType == "RADR_HI_TYPE" || p.lnType == "RADR_LO_TYPE"
                              select p).ToList<tLN>();
			foreach (tLN item in radrNodes)
			{
				tDOI srcRefDoi = item.DOI.FirstOrDefault((tDOI p) => p.name == "SrcRef");
				string value = srcRefDoi.DAI.FirstOrDefault((tDAI p) => p.name == "setSrcRef").Val[0].Value;
				tLN lnAssociated = Components.IEC61850.Util.SCLObjectManagerBase.GetLnAssociated(lDevice, value);
				if (lnAssociated != null && lnAssociated.lnClass == "TGSN")
				{
					value = $"@{lDevice.inst}/{lnAssociated.prefix}{lnAssociated.lnClass}{lnAssociated.inst}.GenSv.instMag.f";
					srcRefDoi.DAI.FirstOrDefault((tDAI p) => p.name == "setSrcRef").Val[0].Value = value;
				}
			}
		}

		/// <summary>
		/// Rescales per-unit magnitude thresholds after voltage transformer inputs change. For each
		/// such RADR node, it scans the InRef references of the node being watched and takes the
		/// first one that names a TVTR and contains the LnClass plus Instance of one of the inputs.
		/// HiTrgLev and LoTrgLev are then scaled from that input's NominalValue to the nominal now
		/// stored on the TVTR node. A node with no matching input is left unchanged.
		/// </summary>
		public static void UpdateThresholds(List<TXTRInputObject> inputs)
		{
			tLDevice lDevice = Parameters.ActiveConfiguration.GetLDevice("MET");
			List<tLN> radrNodes = (from p in Parameters.ActiveConfiguration.GetLDevice("REC").LN
                              where p.lnType == "RADR_HI_TYPE" || p.lnType == "RADR_LO_TYPE"
                              select p).ToList<tLN>();
			foreach (tLN item in radrNodes)
			{
				string value = item.DOI.FirstOrDefault((tDOI p) => p.name == "SrcRef").DAI.FirstOrDefault((tDAI p) => p.name == "setSrcRef").Val[0].Value;
				string measurement = Components.IEC61850.Util.SCLObjectManagerBase.GetMeasurement(value);
				if (!Components.IEC61850.Util.Constants.MeasurementsInPU.Contains(measurement) || !value.Contains(".mag"))
				{
					continue;
				}
				tLN lnAssociated = Components.IEC61850.Util.SCLObjectManagerBase.GetLnAssociated(lDevice, value);
				if (lnAssociated == null)
				{
					continue;
				}
				tLN tvtrNode = null;
				TXTRInputObject tvtrInput = null;
				List<tDOI> inRefDois = lnAssociated.DOI.Where((tDOI p) => p.name.StartsWith("InRef")).ToList();
				foreach (tDOI inRefDoi in inRefDois)
				{
					string setSrcRef = inRefDoi.DAI.FirstOrDefault((tDAI p) => p.name == "setSrcRef").Val[0].Value;
					if (setSrcRef.Contains("TVTR") && inputs.Any((TXTRInputObject p) => setSrcRef.Contains(p.LnClass + p.Instance)))
					{
						tvtrNode = Components.IEC61850.Util.SCLObjectManagerBase.GetLnAssociated(lDevice, setSrcRef);
						// Here the input must equal the resolved TVTR node's class plus inst
						// exactly, while the test above only checks that the text contains it.
						tvtrInput = inputs.FirstOrDefault((TXTRInputObject p) => p.LnClass + p.Instance == tvtrNode.lnClass + tvtrNode.inst);
						break;
					}
				}
				if(tvtrNode != null && tvtrInput != null)
                {
					// The input object's NominalValue is passed as the old nominal and the node's
					// current setting as the new one, so the inputs must still carry the values
					// from before the change.
					decimal nominalValue = tvtrInput.NominalValue;
					decimal newNominalValue = Components.IEC61850.Util.SCLObjectManagerBase.GetNominalValue(tvtrNode);
					UpdateTriggerValue(item, measurement, "HiTrgLev", nominalValue, newNominalValue);
					UpdateTriggerValue(item, measurement, "LoTrgLev", nominalValue, newNominalValue);
				}

			}
		}

		/// <summary>
		/// Rescales one level DO in place: value * f / oldNominal * newNominal / f. Here f is
		/// LINE_VOLTAGE_FACTOR, or 1 for PPV, and it cancels out apart from decimal rounding. For
		/// example, 0.80 with old nominal 100 and new nominal 110 becomes 0.88 and is written as
		/// "0.88". A missing DO is skipped and still returns true. A missing setMag or f,
		/// unparsable text, or an old nominal of zero throws into the catch and returns false,
		/// leaving the stored text as it was.
		/// </summary>
		public static bool UpdateTriggerValue(tLN radrNode, string measurement, string doName, decimal oldNominalValue, decimal newNominalValue)
		{
			try
			{
				tDOI levelDoi = radrNode.DOI.FirstOrDefault((tDOI p) => p.name == doName);
				if (levelDoi != null)
				{
					decimal lineFactor = DR60Configurator.Util.Constants.LINE_VOLTAGE_FACTOR;
					if (measurement == "PPV")
					{
						lineFactor = decimal.One;
					}
					decimal storedLevel = decimal.Parse(levelDoi.SDI.FirstOrDefault((tSDI p) => p.name == "setMag").DAI.FirstOrDefault((tDAI p) => p.name == "f").Val[0].Value, CultureInfo.InvariantCulture);
					decimal rescaledLevel = storedLevel * lineFactor / oldNominalValue * newNominalValue / lineFactor;
					// The value is written with the invariant culture's "F2", matching how
					// LoadThresholds parses it.
					levelDoi.SDI.FirstOrDefault((tSDI p) => p.name == "setMag").DAI.FirstOrDefault((tDAI p) => p.name == "f").Val[0].Value = rescaledLevel.ToString("F2", CultureInfo.InvariantCulture);
				}
				return true;
			}
			catch
			{
				return false;
			}
		}

		public static bool UpdateThresholdSourceRef(tLN radrNode, tLN logicalNode)
		{
			try
			{
				tDOI srcRefDoi = radrNode.DOI.FirstOrDefault((tDOI p) => p.name == "SrcRef");
				if (srcRefDoi != null)
				{
					string srcRef = srcRefDoi.DAI.FirstOrDefault((tDAI a) => a.name == "setSrcRef").Val[0].Value;
					string[] addressParts = srcRef.Split('/');
					if (addressParts.Length == 2)
					{
						string[] pathParts = addressParts[1].Split('.');
						string nodeClass = logicalNode.lnClass;
						if (pathParts[0].Contains("MSQI"))
						{
							nodeClass = "MSQI";
						}
						else if (pathParts[0].Contains("MHAI"))
						{
							nodeClass = "MHAI";
						}
						else if (pathParts[0].Contains("MHAN"))
						{
							nodeClass = "MHAN";
						}
						// GetRange drops only the node segment and keeps every later one, so
						// attribute paths of any depth survive.
						List<string> attributePath = pathParts.ToList().GetRange(1, pathParts.Length - 1).ToList();
						srcRef = $"{addressParts[0]}/{logicalNode.prefix}{nodeClass}{logicalNode.inst}.{string.Join(".", attributePath)}";
					}
					srcRefDoi.DAI.FirstOrDefault((tDAI a) => a.name == "setSrcRef").Val[0].Value = srcRef;
					// The structured text configuration is told about the new reference only after
					// the SCL value has been written.
					Parameters.ActiveStructuredTextConfiguration.UpdateSourceRef(radrNode);
				}
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Removes every RADR node in REC whose inst equals that of a listed node. It then removes
		/// the matching structured text entries, keyed only by instance number, and refreshes the
		/// REC templates for both RADR types. An empty list returns before any of this. Each listed
		/// inst must parse as an integer.
		/// </summary>
		public static void RemoveThresholds(List<tLN> nodes)
		{
			if (nodes.Count() == 0)
			{
				return;
			}
			tLDevice lDevice = Parameters.ActiveConfiguration.GetLDevice("REC");
			// "where true" copies all nodes into a list that can be edited, and LN is then
			// replaced by a new array instead of being changed in place.
			List<tLN> deviceNodes = (from p in lDevice.LN
                              where true
                              select p).ToList<tLN>();
			List<ThresholdObject> removedThresholds = new List<ThresholdObject>();
			foreach (tLN node in nodes)
			{
				// Matching uses class and inst only, so a RADR node of either type with that inst
				// is removed.
				deviceNodes.RemoveAll((tLN p) => p.lnClass == "RADR" && p.inst == node.inst);
				removedThresholds.Add(new ThresholdObject
				{
					Instance = int.Parse(node.inst)
				});
			}
			lDevice.LN = deviceNodes.ToArray();
			Parameters.ActiveStructuredTextConfiguration.RemoveThresholds(removedThresholds);
			SCLObjectManagerBase.UpdateDataTypeTemplates(Parameters.ActiveConfiguration.SCLObject, Parameters.ActiveDriver.MeasurementDataTypeTemplates, "REC", "RADR_HI_TYPE");
			SCLObjectManagerBase.UpdateDataTypeTemplates(Parameters.ActiveConfiguration.SCLObject, Parameters.ActiveDriver.MeasurementDataTypeTemplates, "REC", "RADR_LO_TYPE");
		}

		/// <summary>
		/// Reads every RADR node in REC into a ThresholdObject. The LevMod text picks which pair is
		/// read: Constants.LevMod[1] reads HiTrgLev and HiHstLev, and [2] reads LoTrgLev and
		/// LoHstLev. Every node must have one of these two modes, because ValueUI is computed from
		/// ValueCfg.Value, which would otherwise still be null. A failure on any node is logged and
		/// returns an empty list, not a partial one.
		/// </summary>
		public static List<ThresholdObject> LoadThresholds()
		{
			List<ThresholdObject> list = new List<ThresholdObject>();
			tLDevice lDevice = Parameters.ActiveConfiguration.GetLDevice("REC");
			try
			{
				List<tLN> radrNodes = lDevice.LN.Where((tLN o) => o.lnClass == "RADR").ToList();
				if (radrNodes != null)
				{
					foreach (tLN item in radrNodes)
					{
						ThresholdObject thresholdObject = new ThresholdObject();
						thresholdObject.Instance = int.Parse(item.inst);
						string levModeValue = item.DOI.FirstOrDefault((tDOI o) => o.name == "LevMod").DAI.FirstOrDefault((tDAI o) => o.name == "setVal").Val[0].Value;
						string srcRefValue = item.DOI.FirstOrDefault((tDOI o) => o.name == "SrcRef").DAI.FirstOrDefault((tDAI o) => o.name == "setSrcRef").Val[0].Value;
						thresholdObject.SrcRefValue = srcRefValue;
						// Name is everything after the first '.'; for example,
						// "@LD0/MMXU1.A.phsA.cVal.mag.f" gives "A.phsA.cVal.mag.f".
						thresholdObject.Name = srcRefValue.Substring(srcRefValue.IndexOf('.') + 1);
						thresholdObject.DeviceAssociated = Components.IEC61850.Util.SCLObjectManagerBase.GetDeviceAssociated(Parameters.ActiveConfiguration.SCLObject, srcRefValue);
						thresholdObject.LnAssociated = Components.IEC61850.Util.SCLObjectManagerBase.GetLnAssociated(thresholdObject.DeviceAssociated, srcRefValue);
						if (levModeValue == DR60Configurator.Util.Constants.LevMod[1])
						{
							string text = item.DOI.FirstOrDefault((tDOI o) => o.name == "HiTrgLev").SDI.FirstOrDefault((tSDI o) => o.name == "setMag").DAI.FirstOrDefault((tDAI o) => o.name == "f")
								.Val[0].Value;
							// Parsing with the invariant culture and only a leading sign and
							// decimal point allowed accepts "-12.50" but rejects thousands
							// separators and exponents.
							thresholdObject.ValueCfg = decimal.Parse(text, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture);
							text = item.DOI.FirstOrDefault((tDOI o) => o.name == "HiHstLev").SDI.FirstOrDefault((tSDI o) => o.name == "setMag").DAI.FirstOrDefault((tDAI o) => o.name == "f")
								.Val[0].Value;
							thresholdObject.ValueHst = decimal.Parse(text, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture);
							thresholdObject.LevMod = 1;
						}
						else if (levModeValue == DR60Configurator.Util.Constants.LevMod[2])
						{
							string text = item.DOI.FirstOrDefault((tDOI o) => o.name == "LoTrgLev").SDI.FirstOrDefault((tSDI o) => o.name == "setMag").DAI.FirstOrDefault((tDAI o) => o.name == "f")
								.Val[0].Value;
							thresholdObject.ValueCfg = decimal.Parse(text, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture);
							text = item.DOI.FirstOrDefault((tDOI o) => o.name == "LoHstLev").SDI.FirstOrDefault((tSDI o) => o.name == "setMag").DAI.FirstOrDefault((tDAI o) => o.name == "f")
								.Val[0].Value;
							thresholdObject.ValueHst = decimal.Parse(text, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture);
							thresholdObject.LevMod = 2;
						}
						// ValueUI converts the stored level back to display units, using the
						// nominal of the TVTR behind the associated node (1 when there is none),
						// and rounds it to four places.
						thresholdObject.ValueUI = GetValueUI(thresholdObject.Name, GetNominalValue(thresholdObject.LnAssociated), thresholdObject.ValueCfg.Value);
						string debTmmsValue = item.DOI.FirstOrDefault((tDOI o) => o.name == "DebTmms").DAI.FirstOrDefault((tDAI o) => o.name == "setVal").Val[0].Value;
						// Convert.ToInt32 on text uses the current culture and rejects a decimal
						// point, so DebTmms and DFil must be stored as whole numbers.
						thresholdObject.HoldTime = Convert.ToInt32(debTmmsValue);
						string derivativeValue = item.DOI.FirstOrDefault((tDOI o) => o.name == "D").DAI.FirstOrDefault((tDAI o) => o.name == "setVal").Val[0].Value;
						thresholdObject.IsDerivative = bool.Parse(derivativeValue.ToLower());
						string dfilValue = item.DOI.FirstOrDefault((tDOI o) => o.name == "DFil").DAI.FirstOrDefault((tDAI o) => o.name == "setVal").Val[0].Value;
						thresholdObject.Dfil = Convert.ToInt32(dfilValue);
						list.Add(thresholdObject);
					}
				}
			}
			catch (Exception exception)
			{
				logger.ErrorException("Error loading Thresholds.", exception);
				list = new List<ThresholdObject>();
			}
			return list;
		}

		/// <summary>
		/// Replaces all RADR nodes with the ones the list describes. Entries with Instance &gt; 0
		/// keep their number. Entries with Instance 0 are new and take the lowest numbers from 1 to
		/// 1696 that no kept entry uses. An entry without ValueUI gets no node, so a kept entry
		/// without one disappears on save. ValueCfg is recomputed from ValueUI before each node is
		/// created. The method returns false when removal fails or any step throws, and because the
		/// old nodes are removed first, only the nodes created up to that point then remain.
		/// </summary>
		public bool SaveThresholds(List<ThresholdObject> thresholds)
		{
			try
			{
				if (RemoveAllThresholds())
				{
					int nextFreeIndex = 0;
					List<ThresholdObject> keptThresholds = thresholds.FindAll((ThresholdObject o) => o.Instance > 0);
					List<ThresholdObject> newThresholds = thresholds.FindAll((ThresholdObject o) => o.Instance == 0);
					// Free numbers come only from the kept entries, since the old nodes have just
					// been removed; for example, kept instances 1 and 3 leave 2, 4, 5 and so on
					// for new entries.
					List<int> availableRADRInstances = GetAvailableRADRInstances(keptThresholds);
					{
						foreach (ThresholdObject item in keptThresholds)
						{
							if (item.ValueUI.HasValue)
							{
								item.ValueCfg = GetValueCfg(item.Name, GetNominalValue(item.LnAssociated), item.ValueUI.Value);
								CreateLNRADR(item.LevMod, GetSetSrcRef(item), item.Name, item.ValueCfg, item.Instance, item.ValueHst, item.HoldTime, item.Dfil, item.IsDerivative);
							}
						}
						foreach (ThresholdObject newThreshold in newThresholds)
						{
							if (newThreshold.ValueUI.HasValue)
							{
								newThreshold.ValueCfg = GetValueCfg(newThreshold.Name, GetNominalValue(newThreshold.LnAssociated), newThreshold.ValueUI.Value);
								CreateLNRADR(newThreshold.LevMod, GetSetSrcRef(newThreshold), newThreshold.Name, newThreshold.ValueCfg, availableRADRInstances[nextFreeIndex], newThreshold.ValueHst, newThreshold.HoldTime, newThreshold.Dfil, newThreshold.IsDerivative);
								// Instance records only the phase A number. The phase B and C
								// nodes below take the next two free numbers.
								newThreshold.Instance = availableRADRInstances[nextFreeIndex];
								nextFreeIndex++;
								if (newThreshold.Name.Contains("phsA."))
								{
									// GetSetSrcRef builds the reference from Name, so rewriting
									// Name before each CreateLNRADR call points the B and C nodes
									// at their own phase. After saving, the object's Name
									// therefore holds the phase C name while Instance holds the
									// phase A number.
									string siblingName = newThreshold.Name.Replace("phsA", "phsB");
									newThreshold.Name = siblingName;
									CreateLNRADR(newThreshold.LevMod, GetSetSrcRef(newThreshold), newThreshold.Name, newThreshold.ValueCfg, availableRADRInstances[nextFreeIndex], newThreshold.ValueHst, newThreshold.HoldTime, newThreshold.Dfil, newThreshold.IsDerivative);
									nextFreeIndex++;
									siblingName = newThreshold.Name.Replace("phsB", "phsC");
									newThreshold.Name = siblingName;
									CreateLNRADR(newThreshold.LevMod, GetSetSrcRef(newThreshold), newThreshold.Name, newThreshold.ValueCfg, availableRADRInstances[nextFreeIndex], newThreshold.ValueHst, newThreshold.HoldTime, newThreshold.Dfil, newThreshold.IsDerivative);
									nextFreeIndex++;
								}
							}
						}
						SCLObjectManagerBase.UpdateDataTypeTemplates(Parameters.ActiveConfiguration.SCLObject, Parameters.ActiveDriver.MeasurementDataTypeTemplates, "REC", "RADR_HI_TYPE");
						SCLObjectManagerBase.UpdateDataTypeTemplates(Parameters.ActiveConfiguration.SCLObject, Parameters.ActiveDriver.MeasurementDataTypeTemplates, "REC", "RADR_LO_TYPE");
						Parameters.MustSave = true;
						return true;
					}
				}
				return false;
			}
			catch (Exception exception)
			{
				logger.ErrorException("Error saving thresholds.", exception);
				return false;
			}
		}

		/// <summary>
		/// Deletes, for each entry, the first RADR node whose inst equals the entry's Instance,
		/// then refreshes the templates and sets MustSave. An entry with no matching node passes
		/// null to List.Remove, which removes nothing. Exceptions are logged and return false.
		/// </summary>
		public bool RemoveListThresholds(List<ThresholdObject> thresholds)
		{
			tLDevice lDevice = Parameters.ActiveConfiguration.GetLDevice("REC");
			try
			{
				List<tLN> deviceNodes = (from p in lDevice.LN
                                  where true
                                  select p).ToList<tLN>();
				foreach (ThresholdObject threshold in thresholds)
				{
					tLN item = deviceNodes.Find((tLN o) => o.lnClass == "RADR" && o.inst == threshold.Instance.ToString());
					deviceNodes.Remove(item);
				}
				lDevice.LN = deviceNodes.ToArray();
				SCLObjectManagerBase.UpdateDataTypeTemplates(Parameters.ActiveConfiguration.SCLObject, Parameters.ActiveDriver.MeasurementDataTypeTemplates, "REC", "RADR_HI_TYPE");
				SCLObjectManagerBase.UpdateDataTypeTemplates(Parameters.ActiveConfiguration.SCLObject, Parameters.ActiveDriver.MeasurementDataTypeTemplates, "REC", "RADR_LO_TYPE");
				Parameters.MustSave = true;
			}
			catch (Exception exception)
			{
				logger.ErrorException("Error removing thresholds list.", exception);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Expands each saved phase A entry into its phase B and C siblings taken from a fresh
		/// LoadThresholds. A sibling must have the source reference with phsA turned into phsB (and
		/// then phsB into phsC), the same IsDerivative, ValueCfg and LevMod, and an Instance not
		/// yet in the result. The result lists each saved entry followed by its siblings, then the
		/// entries with Instance 0 unchanged at the end.
		/// </summary>
		public List<ThresholdObject> GetCompleteThresholdList(List<ThresholdObject> thresholdList)
		{
			List<ThresholdObject> thresholds = thresholdList.FindAll((ThresholdObject o) => o.Instance > 0);
			List<ThresholdObject> groups = thresholdList.FindAll((ThresholdObject o) => o.Instance == 0);
			List<ThresholdObject> thresholdsAssociated = LoadThresholds();
			List<ThresholdObject> completeThresholdList = new List<ThresholdObject>();
			foreach (ThresholdObject threshold in thresholds)
			{
				completeThresholdList.Add(threshold);
				if (threshold.Name.Contains("phsA."))
				{
					// The full SrcRefValue is swapped, not Name, so a sibling must sit on the same
					// device and node as the phase A entry.
					string name = threshold.SrcRefValue.Replace("phsA", "phsB");
					ThresholdObject sibling = thresholdsAssociated.FindAll(delegate (ThresholdObject o)
					{
						if (o.SrcRefValue == name && o.IsDerivative == threshold.IsDerivative)
						{
							decimal? valueCfg = o.ValueCfg;
							decimal? thresholdValueCfg = threshold.ValueCfg;
							if (valueCfg.GetValueOrDefault() == thresholdValueCfg.GetValueOrDefault() && valueCfg.HasValue == thresholdValueCfg.HasValue)
							{
								return o.LevMod == threshold.LevMod;
							}
						}
						return false;
					}).FirstOrDefault((ThresholdObject o) => !completeThresholdList.Exists((ThresholdObject p) => p.Instance == o.Instance));
					// No matching sibling makes FirstOrDefault return null, and the remaining
					// phases are not added.
					if (sibling == null)
					{
						continue;
					}
					// Siblings come from a fresh load, so these copies give them the phase A
					// entry's edited display settings; ValueCfg and LevMod already match because
					// of the filter.
					sibling.ValueUI = threshold.ValueUI;
					sibling.ValueHst = threshold.ValueHst;
					sibling.HoldTime = threshold.HoldTime;
					sibling.IsDerivative = threshold.IsDerivative;
					sibling.Dfil = threshold.Dfil;
					completeThresholdList.Add(sibling);
					// The phase C reference is derived from the phase B sibling's reference.
					name = sibling.SrcRefValue.Replace("phsB", "phsC");
					sibling = thresholdsAssociated.FindAll(delegate (ThresholdObject o)
					{
						if (o.SrcRefValue == name && o.IsDerivative == threshold.IsDerivative)
						{
							decimal? valueCfg = o.ValueCfg;
							decimal? thresholdValueCfg = threshold.ValueCfg;
							if (valueCfg.GetValueOrDefault() == thresholdValueCfg.GetValueOrDefault() && valueCfg.HasValue == thresholdValueCfg.HasValue)
							{
								return o.LevMod == threshold.LevMod;
							}
						}
						return false;
					}).FirstOrDefault((ThresholdObject o) => !completeThresholdList.Exists((ThresholdObject p) => p.Instance == o.Instance));
					if (sibling == null)
					{
						continue;
					}
					sibling.ValueUI = threshold.ValueUI;
					sibling.ValueHst = threshold.ValueHst;
					sibling.HoldTime = threshold.HoldTime;
					sibling.IsDerivative = threshold.IsDerivative;
					sibling.Dfil = threshold.Dfil;
					completeThresholdList.Add(sibling);
				}
			}
			completeThresholdList.AddRange(groups);
			return completeThresholdList;
		}

		/// <summary>
		/// Builds the caption "RADR n". For a phase A threshold it appends the instance numbers of
		/// the matching phase B and C entries in completeList; for example, instances 4, 5 and 6
		/// give "RADR 4, 5, 6". A match needs the swapped reference and the same ValueUI,
		/// IsDerivative and LevMod, and a phase that is not found is simply left out.
		/// </summary>
		public static string GetCaptionRADR(ThresholdObject threshold, List<ThresholdObject> completeList)
		{
			List<ThresholdObject> thresholdInUse = new List<ThresholdObject>();
			string caption = string.Format("{0} {1}", "RADR", threshold.Instance);
			string setSrcRef = threshold.SrcRefValue;
			if (setSrcRef.Contains("phsA."))
			{
				setSrcRef = setSrcRef.Replace("phsA", "phsB");
				ThresholdObject phaseBThreshold = completeList.Find(delegate (ThresholdObject o)
				{
					if (o.SrcRefValue == setSrcRef)
					{
						decimal? valueUI = o.ValueUI;
						decimal? thresholdValueUI = threshold.ValueUI;
						if (valueUI.GetValueOrDefault() == thresholdValueUI.GetValueOrDefault() && valueUI.HasValue == thresholdValueUI.HasValue && o.IsDerivative == threshold.IsDerivative && o.LevMod == threshold.LevMod)
						{
							return !thresholdInUse.Exists((ThresholdObject p) => p.Instance == o.Instance);
						}
					}
					return false;
				});
				if (phaseBThreshold != null && !thresholdInUse.Contains(phaseBThreshold))
				{
					thresholdInUse.Add(phaseBThreshold);
					caption += $", {phaseBThreshold.Instance}";
				}
				setSrcRef = setSrcRef.Replace("phsB", "phsC");
				ThresholdObject phaseCThreshold = completeList.Find(delegate (ThresholdObject o)
				{
					if (o.SrcRefValue == setSrcRef)
					{
						decimal? valueUI = o.ValueUI;
						decimal? thresholdValueUI = threshold.ValueUI;
						if (valueUI.GetValueOrDefault() == thresholdValueUI.GetValueOrDefault() && valueUI.HasValue == thresholdValueUI.HasValue && o.IsDerivative == threshold.IsDerivative && o.LevMod == threshold.LevMod)
						{
							return !thresholdInUse.Exists((ThresholdObject p) => p.Instance == o.Instance);
						}
					}
					return false;
				});
				if (phaseCThreshold != null && !thresholdInUse.Contains(phaseCThreshold))
				{
					thresholdInUse.Add(phaseCThreshold);
					caption += $", {phaseCThreshold.Instance}";
				}
			}
			return caption;
		}

		/// <summary>
		/// The candidates are 1 to 1696 in ascending order, minus the listed instances. List.Remove
		/// drops one occurrence, so a number outside the range or listed twice does no harm; for
		/// example, {2, 5} leaves 1, 3, 4, 6 and onward.
		/// </summary>
		public List<int> GetAvailableRADRInstances(List<ThresholdObject> thresholds)
		{
			List<int> list = Enumerable.Range(1, 1696).ToList();
			foreach (ThresholdObject threshold in thresholds)
			{
				list.Remove(threshold.Instance);
			}
			return list;
		}

		public string GetSetSrcRef(ThresholdObject threshold)
		{
			string lnClassByName = GetLnClassByName(threshold.Name, threshold.LnAssociated.lnClass);
			string lnName = $"{threshold.LnAssociated.prefix}{lnClassByName}{threshold.LnAssociated.inst}";
			return string.Format("@{0}/{1}.{2}", threshold.DeviceAssociated.inst, lnName, threshold.Name);
		}

		/// <summary>
		/// Lists the measurement names a circuit can offer: "Hz" always, then the current or
		/// voltage list by type, or all of the current, voltage and power lists for any other type.
		/// A null circuit gives an empty list.
		/// </summary>
		private static List<string> GetMeasures(AnalogCircuitObject circuit)
		{
			List<string> list = new List<string>();
			if (circuit != null)
			{
				list.Add("Hz");
				switch (circuit.Type)
				{
				case "current":
					list = list.Concat(Components.IEC61850.Util.Constants.CurrentMeasurements).ToList();
					break;
				case "voltage":
					list = list.Concat(Components.IEC61850.Util.Constants.VoltageMeasurements).ToList();
					break;
				default:
					list = list.Concat(Components.IEC61850.Util.Constants.CurrentMeasurements).ToList();
					list = list.Concat(Components.IEC61850.Util.Constants.VoltageMeasurements).ToList();
					list = list.Concat(Components.IEC61850.Util.Constants.PowerMeasurements).ToList();
					break;
				}
			}
			return list;
		}

		/// <summary>
		/// Returns the first voltage input present, checking phase A, B, C and neutral in that
		/// order, or null when there is none. The circuit and its VoltageInputs must not be null.
		/// </summary>
		private static tLN GetVoltageInput(AnalogCircuitObject circuit)
		{
			if (circuit.VoltageInputs.PhaseA != null)
			{
				return circuit.VoltageInputs.PhaseA;
			}
			if (circuit.VoltageInputs.PhaseB != null)
			{
				return circuit.VoltageInputs.PhaseB;
			}
			if (circuit.VoltageInputs.PhaseC != null)
			{
				return circuit.VoltageInputs.PhaseC;
			}
			if (circuit.VoltageInputs.Neutral != null)
			{
				return circuit.VoltageInputs.Neutral;
			}
			return null;
		}

		/// <summary>
		/// Keeps every REC node whose class is not RADR. SaveThresholds depends on this running
		/// first, so that it rebuilds all nodes from an empty set. A failure is logged and returns
		/// false.
		/// </summary>
		public static bool RemoveAllThresholds()
		{
			try
			{
				tLDevice lDevice = Parameters.ActiveConfiguration.GetLDevice("REC");
				lDevice.LN = (from o in lDevice.LN
                              where o.lnClass != "RADR"
                              select o).ToArray();
			}
			catch (Exception exception)
			{
				logger.ErrorException("Error removing thresholds.", exception);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Assembles a RADR node's DOIs (ChTrg, LevMod, the level pair for the mode, DebTmms, D,
		/// DFil and SrcRef) and appends the node to REC. LevMod 1 gives RADR_HI_TYPE with HiTrgLev
		/// and HiHstLev, and 2 gives RADR_LO_TYPE with the Lo pair. Any other mode adds no level
		/// DOIs and leaves lnType empty. For modes 1 and 2, value must not be null. A null
		/// hysteresis, hold time or DFil falls back to a template minimum or DFilDefaultValue.
		/// </summary>
		private bool CreateLNRADR(int LevMod, string setSrcRef, string Name, decimal? value, int inst, decimal? valueHst = null, int? holdTime = null, int? dfil = null, bool isDerivative = false)
		{
			tLDevice lDevice = Parameters.ActiveConfiguration.GetLDevice("REC");
			try
			{
				List<tDOI> dois = new List<tDOI>();
				dois.Add(CreateDOIChTrg(inst));
				dois.Add(CreateDOILevMod(LevMod, inst));
				string lnType = string.Empty;
				switch (LevMod)
				{
				case 1:
					dois.Add(CreateDOIHiTrgLev(value.Value, inst));
					dois.Add(CreateDOIHiHstLev(valueHst, inst));
					lnType = "RADR_HI_TYPE";
					break;
				case 2:
					dois.Add(CreateDOILoTrgLev(value.Value, inst));
					dois.Add(CreateDOILoHstLev(valueHst, inst));
					lnType = "RADR_LO_TYPE";
					break;
				}
				dois.Add(CreateDOIDebTmms(holdTime, inst));
				dois.Add(CreateDOID(isDerivative, inst));
				dois.Add(CreateDOIDFil(dfil, inst, Name, isDerivative));
				dois.Add(CreateDOISRCREF(setSrcRef, inst));
				// The node gets an empty prefix and the given inst, and it goes at the end of the
				// LN array.
				tLN radrNode = SCLObjectManagerBase.CreateLogicalNode(lnType, "RADR", string.Empty, inst, dois);
				List<tLN> deviceNodes = lDevice.LN.ToList();
				deviceNodes.Add(radrNode);
				lDevice.LN = deviceNodes.ToArray();
			}
			catch (Exception exception)
			{
				logger.ErrorException("Error creating LN RADR.", exception);
				return false;
			}
			return true;
		}

		/// <summary>
		/// The three DAIs share the ChTrg DO address and differ only in the DA index taken from the
		/// constants.
		/// </summary>
		private tDOI CreateDOIChTrg(int inst)
		{
			List<tDAI> list = new List<tDAI>();
			list.Add(SCLObjectManagerBase.CreateDAI("stVal", GetShortAddrValue(inst, DR60Constants.RADR_CHTRG_ADDR, DR60Constants.RADR_CHTRG_STVAL_ADDR)));
			list.Add(SCLObjectManagerBase.CreateDAI("t", GetShortAddrValue(inst, DR60Constants.RADR_CHTRG_ADDR, DR60Constants.RADR_CHTRG_T_ADDR)));
			list.Add(SCLObjectManagerBase.CreateDAI("q", GetShortAddrValue(inst, DR60Constants.RADR_CHTRG_ADDR, DR60Constants.RADR_CHTRG_Q_ADDR)));
			return SCLObjectManagerBase.CreateDOI("ChTrg", null, null, list);
		}

		/// <summary>
		/// The mode text comes from the same Constants.LevMod table that LoadThresholds compares
		/// against, so a saved mode reads back as the same number.
		/// </summary>
		private tDOI CreateDOILevMod(int LevMod, int inst)
		{
			List<tDAI> list = new List<tDAI>();
			string value = DR60Configurator.Util.Constants.LevMod[LevMod];
			list.Add(SCLObjectManagerBase.CreateDAI("setVal", GetShortAddrValue(inst, DR60Constants.RADR_LEVMOD_ADDR, "0"), null, value));
			return SCLObjectManagerBase.CreateDOI("LevMod", null, null, list);
		}

		private tDOI CreateDOIHiTrgLev(decimal value, int inst)
		{
			return CreateDOIwithSDIList(DR60Constants.RADR_HITRGLEV_ADDR, "HiTrgLev", value, "0.00", inst);
		}

		private tDOI CreateDOILoTrgLev(decimal value, int inst)
		{
			return CreateDOIwithSDIList(DR60Constants.RADR_LOTRGLEV_ADDR, "LoTrgLev", value, "0.00", inst);
		}

		/// <summary>
		/// A null hysteresis falls back to the template minimum; the Lo variant below does the
		/// same.
		/// </summary>
		private tDOI CreateDOIHiHstLev(decimal? valueHst, int inst)
		{
			decimal value = valueHst ?? HysteresisMinimumValue();
			return CreateDOIwithSDIList(DR60Constants.RADR_HIHSTLEV_ADDR, "HiHstLev", value, "0.0", inst);
		}

		private tDOI CreateDOILoHstLev(decimal? valueHst, int inst)
		{
			decimal value = valueHst ?? HysteresisMinimumValue();
			return CreateDOIwithSDIList(DR60Constants.RADR_LOHSTLEV_ADDR, "LoHstLev", value, "0.0", inst);
		}

		/// <summary>
		/// A null hold time falls back to HoldTimeMinimumValue, which is 0 when the template lookup
		/// fails.
		/// </summary>
		private tDOI CreateDOIDebTmms(int? valueDebTmms, int inst)
		{
			int value = valueDebTmms ?? HoldTimeMinimumValue();
			return CreateDOIwithDAIList(DR60Constants.RADR_DEBTMMS_ADDR, "DebTmms", value, inst);
		}

		/// <summary>
		/// Convert.ToString on a bool writes "True" or "False", which LoadThresholds reads back
		/// with bool.Parse.
		/// </summary>
		private tDOI CreateDOID(bool isDerivative, int inst)
		{
			return CreateDOIwithDAIList(DR60Constants.RADR_D_ADDR, "D", isDerivative, inst);
		}

		/// <summary>
		/// A null DFil falls back to a default chosen by name and derivative flag.
		/// </summary>
		private tDOI CreateDOIDFil(int? valueDFil, int inst, string Name, bool isDerivative)
		{
			int value = valueDFil ?? DFilDefaultValue(Name, isDerivative);
			return CreateDOIwithDAIList(DR60Constants.RADR_DFIL_ADDR, "DFil", value, inst);
		}

		/// <summary>
		/// SrcRef stores its value under "setSrcRef" instead of the default DA name "setVal".
		/// </summary>
		private tDOI CreateDOISRCREF(string setSrcRef, int inst)
		{
			return CreateDOIwithDAIList(DR60Constants.RADR_SRCREF_ADDR, "SrcRef", setSrcRef, inst, "setSrcRef");
		}

		/// <summary>
		/// Writes the value into setMag.f using the given format and the invariant culture. Trigger
		/// levels use "0.00" (12.3456 becomes "12.35") and hysteresis uses "0.0" (2.34 becomes
		/// "2.3"), so any finer precision is lost on save.
		/// </summary>
		private tDOI CreateDOIwithSDIList(string radrAddr, string doname, decimal value, string format, int inst)
		{
			List<tDAI> dais = new List<tDAI>();
			dais.Add(SCLObjectManagerBase.CreateDAI("f", GetShortAddrValue(inst, radrAddr, "0"), null, value.ToString(format, CultureInfo.InvariantCulture)));
			List<tSDI> sdis = new List<tSDI>();
			sdis.Add(SCLObjectManagerBase.CreateSDI("setMag", null, dais));
			return SCLObjectManagerBase.CreateDOI(doname, null, sdis);
		}

		/// <summary>
		/// Convert.ToString formats numbers with the current culture; the callers pass only ints,
		/// bools and strings.
		/// </summary>
		private tDOI CreateDOIwithDAIList(string radrAddr, string doname, object value, int inst, string daname = "setVal")
		{
			List<tDAI> list = new List<tDAI>();
			list.Add(SCLObjectManagerBase.CreateDAI(daname, GetShortAddrValue(inst, radrAddr, "0"), null, Convert.ToString(value)));
			return SCLObjectManagerBase.CreateDOI(doname, null, null, list);
		}

		/// <summary>
		/// Builds "4|&lt;inst-1&gt;|&lt;DO index&gt;|&lt;DA index&gt;" with a zero-based instance;
		/// for example, inst 3, DO "12" and DA "0" give "4|2|12|0".
		/// </summary>
		private string GetShortAddrValue(int inst, string indexDO, string indexDA)
		{
			return $"4|{inst - 1}|{indexDO}|{indexDA}";
		}

		/// <summary>
		/// Tests the lnType substrings in order, and the first match wins; a type matching none of
		/// them gives "".
		/// </summary>
		private string GetCircuitTypeFromLN(string lnType)
		{
			string result = "";
			if (lnType.Contains("_CUR_TYPE"))
			{
				result = "current";
			}
			else if (lnType.Contains("_VOL_TYPE"))
			{
				result = "voltage";
			}
			else if (lnType.Contains("_POWER_TYPE"))
			{
				result = "power";
			}
			else if (lnType.Contains("_COMPLETE_TYPE"))
			{
				result = "complete";
			}
			else if (lnType.Contains("TGSN"))
			{
				result = "TGSN";
			}
			return result;
		}

		/// <summary>
		/// Scans every DAI of the node's InRef DOIs and returns the nominal of the first TVTR any
		/// of them references, or 1 when there is none. Every scanned DAI must have a Val entry.
		/// </summary>
		private static decimal GetNominalValue(tLN ln)
		{
			List<tDOI> list = ln.DOI.Where((tDOI o) => o.name.Contains("InRef")).ToList();
			foreach (tDOI item in list)
			{
				foreach (tDAI dAI in item.DAI)
				{
					string value = dAI.Val[0].Value;
					if (value.Contains("TVTR"))
					{
						return SCLObjectManagerBase.GetNominalValue(SCLObjectManagerBase.GetLnAssociated(SCLObjectManagerBase.GetDeviceAssociated(Parameters.ActiveConfiguration.SCLObject, value), value));
					}
				}
			}
			return decimal.One;
		}

		/// <summary>
		/// Gathers the attribute paths of every DOI into MeasuresCircuit, keeping duplicates, and
		/// the setSrcRef of every InRef DOI into InRef. For MSQI, MHAI and MHAN nodes, LNAssociated
		/// is pointed at the node named by the first InRef, which must exist. The description is
		/// "&lt;prefix&gt;&lt;class&gt;&lt;inst&gt;" of that associated node, followed by the unit
		/// for TGSN or by the TypeCircuit label otherwise.
		/// </summary>
		private CircuitThresholdObject GetSourceObject(tLDevice device, tLN ln)
		{
			CircuitThresholdObject circuitThresholdObject = new CircuitThresholdObject();
			circuitThresholdObject.LNAssociated = ln;
			circuitThresholdObject.DeviceAssociated = device;
			circuitThresholdObject.TypeCircuit = GetCircuitTypeFromLN(ln.lnType);
			List<tDOI> dois = ln.DOI.ToList();
			if (dois != null)
			{
				circuitThresholdObject.MeasuresCircuit = new List<string>();
				foreach (tDOI item in dois)
				{
					circuitThresholdObject.MeasuresCircuit = circuitThresholdObject.MeasuresCircuit.Concat(new IEC61850Util(item).paths).ToList();
				}
				List<tDOI> inRefDois = dois.Where((tDOI o) => o.name.Contains("InRef")).ToList();
				if (inRefDois != null)
				{
					circuitThresholdObject.InRef = new List<string>();
					foreach (tDOI inRefDoi in inRefDois)
					{
						circuitThresholdObject.InRef.Add(inRefDoi.DAI.FirstOrDefault((tDAI o) => o.name == "setSrcRef").Val[0].Value);
					}
					if (ln.lnClass == "MSQI" || ln.lnClass == "MHAI" || ln.lnClass == "MHAN")
					{
						string value = circuitThresholdObject.InRef[0];
						circuitThresholdObject.LNAssociated = SCLObjectManagerBase.GetLnAssociated(SCLObjectManagerBase.GetDeviceAssociated(Parameters.ActiveConfiguration.SCLObject, value), value);
					}
				}
				if (circuitThresholdObject.TypeCircuit == "TGSN")
				{
					circuitThresholdObject.Description = $"{circuitThresholdObject.LNAssociated.prefix}{circuitThresholdObject.LNAssociated.lnClass}{circuitThresholdObject.LNAssociated.inst} ({TransducerChannels.GetUnit(circuitThresholdObject.LNAssociated)})";
				}
				else
				{
					circuitThresholdObject.Description = $"{circuitThresholdObject.LNAssociated.prefix}{circuitThresholdObject.LNAssociated.lnClass}{circuitThresholdObject.LNAssociated.inst} {DR60Configurator.Util.Constants.TypeCircuit[circuitThresholdObject.TypeCircuit]}";
				}
			}
			return circuitThresholdObject;
		}

		/// <summary>
		/// Converts a display value to the stored value according to the first name segment. PPV
		/// magnitudes are multiplied by the nominal. PhV and SeqV magnitudes, and all Vol values,
		/// are multiplied by the nominal and divided by LINE_VOLTAGE_FACTOR. Currents are
		/// multiplied by 1000 and powers by 1,000,000, and anything else is stored unchanged. For
		/// example, "A.phsA.cVal.mag.f" at 1.5 stores 1500, and "PPV.phsAB.cVal.mag.f" at 0.9 with
		/// nominal 100 stores 90.
		/// </summary>
		private decimal GetValueCfg(string name, decimal nominalValue, decimal valueUI)
		{
			string[] nameParts = name.Split('.');
			decimal result = valueUI;
			// Names with fewer than three dot segments pass through unchanged. A name with exactly
			// three segments whose prefix is PPV, PhV or SeqV throws here, because nameParts[3] does
			// not exist.
			if (nameParts.Length >= 3)
			{
				switch (nameParts[0])
				{
				case "PPV":
					if (nameParts[3] == "mag")
					{
						result = valueUI * nominalValue;
					}
					break;
				case "PhV":
				case "SeqV":
					if (nameParts[3] == "mag")
					{
						result = valueUI * nominalValue / DR60Configurator.Util.Constants.LINE_VOLTAGE_FACTOR;
					}
					break;
				case "Vol":
					result = valueUI * nominalValue / DR60Configurator.Util.Constants.LINE_VOLTAGE_FACTOR;
					break;
				case "A":
				case "Amp":
				case "SeqA":
					result = valueUI * 1000m;
					break;
				case "TotW":
				case "TotVA":
				case "TotVAr":
				case "Watt":
				case "VolAmpr":
				case "VolAmp":
					result = valueUI * 1000000m;
					break;
				}
			}
			return result;
		}
        /// <summary>
        /// Inverse of GetValueCfg, rounded to four places; for example, stored 1500 for
        /// "A.phsA.cVal.mag.f" gives 1.5. Names with fewer than three segments, and PPV, PhV or
        /// SeqV paths whose fourth segment is not "mag", give 1 instead of the stored value.
        /// </summary>
        private static decimal GetValueUI(string name, decimal nominalValue, decimal valueCFG)
        {
            string[] nameParts = name.Split('.');
            decimal result = decimal.One;
            if (nameParts.Length >= 3)
            {
                switch (nameParts[0])
                {
                    case "PPV":
                        if (nameParts[3] == "mag")
                        {
                            result = (valueCFG / nominalValue);
                        }
                        break;
                    case "PhV":
                    case "SeqV":
                        if (nameParts[3] == "mag")
                        {
                            result = (valueCFG * DR60Configurator.Util.Constants.LINE_VOLTAGE_FACTOR / nominalValue);
                        }
                        break;
                    case "Vol":
                        result = (valueCFG * DR60Configurator.Util.Constants.LINE_VOLTAGE_FACTOR / nominalValue);
                        break;
                    case "A":
                    case "Amp":
                    case "SeqA":
                        result = (valueCFG / 1000m);
                        break;
                    case "TotW":
                    case "TotVA":
                    case "TotVAr":
                    case "Watt":
                    case "VolAmpr":
                    case "VolAmp":
                        result = (valueCFG / 1000000m);
                        break;
                    default:
                        result = valueCFG;
                        break;
                }
            }
            return Decimal.Round(result, 4);
        }

        /// <summary>
        /// Finds the circuit whose LNAssociated is the same tLN object as the node's redirected one
        /// (reference comparison) and appends the node's paths to that circuit's measures. The same
        /// list is returned, and a node with no match leaves it unchanged.
        /// </summary>
        private List<CircuitThresholdObject> UpdateCircuitMeasures(List<CircuitThresholdObject> circuits, tLDevice device, tLN ln)
		{
			CircuitThresholdObject sourceObject = GetSourceObject(device, ln);
			CircuitThresholdObject circuit = circuits.Find((CircuitThresholdObject o) => o.LNAssociated == sourceObject.LNAssociated);
			if (circuit != null)
			{
				circuit.MeasuresCircuit = circuit.MeasuresCircuit.Concat(sourceObject.MeasuresCircuit).ToList();
			}
			return circuits;
		}

		/// <summary>
		/// The first name segment decides the class: SeqA or SeqV gives MSQI, ThdA or ThdPhV gives
		/// MHAI, ThdAmp or ThdVol gives MHAN, and any other name keeps lnClass.
		/// </summary>
		private string GetLnClassByName(string name, string lnClass)
		{
			string doName = name.Split('.')[0];
			if (doName == "SeqA" || doName == "SeqV")
			{
				return "MSQI";
			}
			if (doName == "ThdA" || doName == "ThdPhV")
			{
				return "MHAI";
			}
			if (doName == "ThdAmp" || doName == "ThdVol")
			{
				return "MHAN";
			}
			return lnClass;
		}

		/// <summary>
		/// Builds the report section. Each loaded threshold whose name contains neither phsB nor
		/// phsC becomes one table row, so a three-phase group appears once, with a caption listing
		/// all its instances. The column widths follow the header order. With no thresholds, Field
		/// holds the No_settings text instead. Exceptions are logged, and the section built so far
		/// is returned.
		/// </summary>
		public PDFSection LoadPDFSection()
		{
			PDFSection section = new PDFSection();
			PDFFields fields = new PDFFields();
			try
			{
				section.Fields = new List<PDFFields>();
				section.Subtitle = DR60Configurator.Util.Properties.Resources.Thresholds;
				List<ThresholdObject> thresholds = LoadThresholds();
				if (thresholds.Count > 0)
				{
					fields.HeaderFields = new List<string>
					{
						DR60Configurator.Util.Properties.Resources.Source,
						DR60Configurator.Util.Properties.Resources.Threshold,
						DR60Configurator.Util.Properties.Resources.Logical_Node,
						DR60Configurator.Util.Properties.Resources.Hysteresis,
						DR60Configurator.Util.Properties.Resources.Hold_Time,
						DR60Configurator.Util.Properties.Resources.Dfil
					};
					fields.Rows = new List<List<string>>();
					fields.SizeColumn = new List<int>
					{
						3,
						5,
						4,
						3,
						3,
						4
					};
					fields.LeftIndentTable = "1.5cm";
					foreach (ThresholdObject item in thresholds)
					{
						string source = item.LnAssociated.prefix + item.LnAssociated.lnClass + item.LnAssociated.inst;
						// An Instance of 0 gets a placeholder caption; any other instance goes
						// through GetCaptionRADR, which adds the phase B and C numbers.
						string radrCaption = item.Instance == 0 ? "RADR ---" : GetCaptionRADR(item, thresholds);
						string hysteresis = $"{item.ValueHst} %";
						string holdTime = $"{item.HoldTime} {DR60Configurator.Util.Properties.Resources.Millisecond_Unit}";
						string dfil = $"{item.Dfil} {DR60Configurator.Util.Properties.Resources.Dfil_Unit}";
						if (!item.Name.Contains("phsB") && !item.Name.Contains("phsC"))
						{
							fields.Rows.Add(new List<string>
							{
								source,
								Extra.Utility.GetThresholdName(item),
								radrCaption,
								hysteresis,
								holdTime,
								dfil
							});
						}
					}
					fields.HasUnicodeHex = true;
					fields.IsTable = true;
					section.IsHorizontal = true;
					section.Fields.Add(fields);
				}
				else
				{
					section.Field = DR60Configurator.Util.Properties.Resources.No_settings;
				}
			}
			catch (Exception exception)
			{
				logger.ErrorException("Error loading the Thresholds's section to the configuration report.", exception);
			}
			return section;
		}
	}
}
