/*
 * Reads and writes recorder settings and measure lists kept as logical nodes inside the "REC"
 * logical device of the active configuration. Each instance looks up that device once, in its
 * constructor. The Load methods then fill the parameter properties from the matching node, and the
 * Save and Validate methods act on those properties, so a Load call must come before them.
 * Measures are the setSrcRef values of the node's InRef data objects. The static helpers build a
 * temporary Recorder, load its list, change it and save it back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using DR60Configurator.Util;
using IEC61850.SCL;
using DR60Configurator.Util.Properties;
using Components.IEC61850.Util;

namespace DR60Configurator.Model
{
    public class Recorder
    {
		//Logger
		private static Logger logger = LogManager.GetLogger("Model.Recorder");

		/// <summary>
		/// Fixed at construction. It chooses which node type and instance the Load and Save methods
		/// look up.
		/// </summary>
		public RecorderType              RecorderType            { get; private set; }

        public DAIParameter              PreTriggerTime          { get; set; }
        public DAIParameter              PostTriggerTime         { get; set; }
        public DAIParameter              MaximumTime             { get; set; }
        public DAIParameter              DisableTime             { get; set; }
        public DAIParameter              TriggerCount            { get; set; }
        public DAIParameter              TriggerWindow           { get; set; }
        public DAIParameter              SampleRate              { get; set; }
        public bool                      Enabled                 { get; set; }
        public bool                      Retrigger               { get; set; }
        /// <summary>
        /// Built from both the logical device and the recorder node, and saved together with the
        /// other settings in SaveGeneric.
        /// </summary>
        public PeriodicTrigger           PeriodicTrigger         { get; set; }
        public DAIParameter              AggregationPeriod       { get; set; }
        /// <summary>
        /// True only when the SOE node's Mod/stVal is exactly "on"; set by LoadSOE.
        /// </summary>
        public bool                      SoeEnabled              { get; set; }

        //DataSet *file format
        public List<String>              MeasuresList;

        //Model
        private tLDevice device;

        /// <summary>
        /// Matches by substring, so any stored reference that contains measureType counts as
        /// linked.
        /// </summary>
        public static bool MeasureIsLinked(string measureType, RecorderType recorderType)
        {
            Recorder recorder = new Recorder(recorderType);
            return recorder.LoadMeasures().Exists(p => p.Contains(measureType));
        }

        /// <summary>
        /// Drops every reference containing measureType, together with the measures derived from
        /// it, then saves the list and refreshes the shared data type template. It returns false
        /// only when an exception is caught and logged.
        /// </summary>
        public static bool RemoveLinkedMeasure(string measureType, RecorderType recorderType)
        {
            try
            {
                Recorder recorder = new Recorder(recorderType);
                List<string> measuresList = recorder.LoadMeasures();
                measuresList = measuresList.Where(p => !p.Contains(measureType)).ToList();

                // Removing the MMXU type also removes its MSQI and MHAI references. For example,
                // "MMXU1" also removes references containing "MSQI1" and "MHAI1"; an MMXN type
                // likewise removes its MHAN references.
                if (measureType.Contains("MMXU"))
                {
                    string msqiType = measureType.Replace("MMXU", "MSQI");
                    string mhaiType = measureType.Replace("MMXU", "MHAI");
                    measuresList = measuresList.Where(p => (!p.Contains(msqiType)) && (!p.Contains(mhaiType))).ToList();

                }
                else if (measureType.Contains("MMXN"))
                {
                    string mhanType = measureType.Replace("MMXN", "MHAN");
                    measuresList = measuresList.Where(p => !p.Contains(mhanType)).ToList();
                }

                // SaveMeasures renumbers the remaining references from InRef1. The template update
                // that follows must run after it so it sees the new InRef count.
                recorder.SaveMeasures(measuresList);
                recorder.UpdateDisturbanceDataTypeTemplate();
                return true;
            }
            catch (Exception ex)
            {
                logger.ErrorException(string.Format("Error removing measures of the {0} recorder.", recorderType), ex);
                return false;
            }
        }

        /// <summary>
        /// Returns true only when the expected node exists. It returns false when there is no
        /// active configuration, no device or LN array, or when an exception is caught.
        /// </summary>
        public static bool RecorderIsEnabledByCortec(RecorderType recorderType)
        {
            try
            {
                if (Parameters.ActiveConfiguration == null)
                {
                    return false;
                }

                // These defaults cover the disturbance recorder and every type the switch does not
                // list: device "REC", disturbance node type, instance "1".
                string pLtDevice = "REC";
                string recType = "RDRE_DISTURBANCE_TYPE";
                string recInst = "1";

                switch (recorderType)
                {
                    case RecorderType.TREND:
                        pLtDevice = "TRE";
                        recType = "RDRE_TREND_TYPE";
                        recInst = "1";
                        break;
                    // The continuous recorder shares the disturbance node type but is told apart by
                    // instance "2".
                    case RecorderType.ContinuousDisturbance:
                        recInst = "2";
                        break;
                    case RecorderType.WAVEFORM:
                        recType = "RDRE_WAVEFORM_TYPE";
                        break;
                }

                tLDevice device = Parameters.ActiveConfiguration.GetLDevice(pLtDevice);

                if (device == null || device.LN == null)
                    return false;

                // The node type is compared without regard to case, but the instance string must
                // match exactly.
                return device.LN.FirstOrDefault(o => o.lnType.ToUpper() == recType.ToUpper() && o.inst == recInst) != null;
            }
            catch (Exception ex)
            {
                logger.ErrorException(string.Format("Error checking if {0} recorder is enabled by Cortec.", recorderType), ex);
                return false;
            }
        }

        /// <summary>
        /// Rewrites only the references that point into the "MET" device, using the node that
        /// SCLObjectManagerBase finds for each one. Other references pass through unchanged and the
        /// order is kept. Errors are logged and nothing is returned.
        /// </summary>
        public static void UpdateMeasureReferences(RecorderType recorderType)
        {
            try
            {
                //Get the published LD
                tLDevice pubLDdevice = Parameters.ActiveConfiguration.GetLDevice("MET");
                List<string> measures;

                Recorder recorder = new Recorder(recorderType);

                measures = recorder.LoadMeasures();
                List<string> newMeasures = new List<string>();

                string deviceRef = "@MET/";
                foreach (string signal in measures)
                {
                    if (signal.Contains(deviceRef))
                    {
                        tLN subnetwork = SCLObjectManagerBase.GetLnAssociated(pubLDdevice, signal);
                        newMeasures.Add(SCLObjectManagerBase.UpdateMeasureReferences(signal, subnetwork));
                    }
                    else
                    {
                        newMeasures.Add(signal);
                    }
                }
                // The list is saved even when no reference changed, which also sets
                // Parameters.MustSave.
                recorder.SaveMeasures(newMeasures);
            }
            catch (Exception ex)
            {
                logger.ErrorException(string.Format("Error updating the measure references of the {0} recorder.", recorderType), ex);
            }
        }

        public Recorder(RecorderType recorderType)
        {
			RecorderType = recorderType;
			if (Parameters.ActiveConfiguration != null)
			{
				device = Parameters.ActiveConfiguration.GetLDevice("REC");
			}
			else
			{
				device = null;
			}
		}

        /// <summary>
        /// Returns without changing anything when there is no device or no matching node. Only
        /// WAVEFORM selects the waveform node type and only ContinuousDisturbance selects instance
        /// "2"; every other type reads disturbance instance "1".
        /// </summary>
        public void LoadGeneric()
		{
            int minSOETime = 10;

			try
			{
				if (device != null)
				{
                    string recType  = (RecorderType == RecorderType.WAVEFORM) ? "RDRE_WAVEFORM_TYPE"   : "RDRE_DISTURBANCE_TYPE";
                    string recInst  = (RecorderType == RecorderType.ContinuousDisturbance)      ? "2"                     : "1";
                    // The factor passed only to the three trigger-time parameters: 1 for waveform
                    // and 60 otherwise. The other parameters pass 1 or the constructor default.
                    decimal unit    = (RecorderType == RecorderType.WAVEFORM) ? 1 : 60;

					tLN recorder = device.LN.FirstOrDefault(o => o.lnType.ToUpper() == recType.ToUpper() && o.inst == recInst);
					if (recorder == null)
					{
						return;
					}
					var mod = recorder.DOI.FirstOrDefault(o => o.name == "Mod").DAI.FirstOrDefault(p => p.name == "stVal");
					this.Enabled = mod.Val[0].Value == "on";

					tDOI reTrgMode = recorder.DOI.FirstOrDefault(o => o.name == "ReTrgMod");

                    // ReTrgMod is optional. When it is absent, Retrigger keeps its previous value.
                    // bool.Parse accepts "true" or "false" in any case.
                    if (reTrgMode != null)
                    {
                        Retrigger = bool.Parse(reTrgMode.DAI.FirstOrDefault(p => p.name == "setVal").Val[0].Value);
                    }

					this.PreTriggerTime  = new DAIParameter(recorder, Resources.Pre_Trigger_Time, "PreTmms", true, unit);
					this.PostTriggerTime = new DAIParameter(recorder, Resources.Post_Trigger_Time, "PstTmms", true, unit);

					this.MaximumTime     = new DAIParameter(recorder, Resources.Maximum_Time, "MaxTmms", true, unit);
                    // For SOE, the lower bound of MaximumTime is replaced by 10.
                    if (RecorderType == RecorderType.SOE)
                    {
                        this.MaximumTime.ParameterMin = minSOETime;
                    }

                    this.DisableTime        = new DAIParameter(recorder, Resources.Disable_for, "InhTmm", false, 1);
					this.TriggerCount       = new DAIParameter(recorder, Resources.Triggers_occurs_in_the_last, "InhTrgCnt", false, 1);
					this.TriggerWindow      = new DAIParameter(recorder, Resources.Seconds, "InhTrgWinTms", false);
					this.SampleRate         = new DAIParameter(recorder, Resources.Sample_Rate, "StoRte", false, 1);

                    this.PeriodicTrigger    = new PeriodicTrigger(device, recorder);

			    }
			}
			catch (Exception ex)
			{
                logger.ErrorException(string.Format("Error loading {0} recorder.", RecorderType), ex);
			}
		}

		/// <summary>
		/// Uses the same node lookup as LoadGeneric. Any exception, including a missing node, is
		/// logged and the remaining saves are skipped.
		/// </summary>
		public void SaveGeneric()
		{
			try
			{				
				if (device != null)
				{
                    string recType = (RecorderType == RecorderType.WAVEFORM) ? "RDRE_WAVEFORM_TYPE"   : "RDRE_DISTURBANCE_TYPE";
                    string recInst = (RecorderType == RecorderType.ContinuousDisturbance)      ? "2"                     : "1";

					tLN recorder = device.LN.FirstOrDefault(o => o.lnType.ToUpper() == recType.ToUpper() && o.inst == recInst);
					var mod = recorder.DOI.FirstOrDefault(o => o.name == "Mod").DAI.FirstOrDefault(p => p.name == "stVal");
					mod.Val[0].Value = this.Enabled ? "on" : "off";

					tDOI reTrgMode = recorder.DOI.FirstOrDefault(o => o.name == "ReTrgMod");
                    if (reTrgMode != null)
                    {
                        var reTrg = reTrgMode.DAI.FirstOrDefault(p => p.name == "setVal");
                        // bool.ToString gives "True" or "False", so lowering the case writes
                        // "true" or "false", which bool.Parse reads back in LoadGeneric.
                        reTrg.Val[0].Value = Retrigger.ToString().ToLower();
                    }

					// These properties are set only by LoadGeneric, so it must have run on this
					// instance first.
					this.PreTriggerTime.Save();
					this.PostTriggerTime.Save();
					this.MaximumTime.Save();
                    this.DisableTime.Save();
					this.TriggerCount.Save();
					this.TriggerWindow.Save();
					this.SampleRate.Save();
                    
                    this.PeriodicTrigger.Save();
				}
			}
			catch (Exception ex)
			{
                logger.ErrorException(string.Format("Error saving {0} recorder.", RecorderType), ex);
			}
		}

		/// <summary>
		/// Always reads the disturbance node type: instance "2" for ContinuousDisturbance and "1"
		/// for everything else. Values come back in the order of the DOI array. On an exception,
		/// the list gathered so far is returned.
		/// </summary>
		public List<String> LoadMeasures()
		{
			MeasuresList = new List<string>();
			try
			{
				var lnInst = (this.RecorderType == RecorderType.ContinuousDisturbance) ? "2" : "1";
				//Load DataSet
                tLN disturbanceRecorder = device.LN.FirstOrDefault(o => o.lnType.ToUpper() == "RDRE_DISTURBANCE_TYPE".ToUpper() && o.inst == lnInst);
				if (disturbanceRecorder == null)
				{
					return MeasuresList;
				}

				List<tDOI> refsList = disturbanceRecorder.DOI.Where(p => p.name.StartsWith("InRef")).ToList();

				foreach (var item in refsList)
				{
					MeasuresList.Add(item.DAI.FirstOrDefault(p => p.name == "setSrcRef").Val[0].Value);
				}
			}
			catch (Exception ex)
			{
                logger.ErrorException(string.Format("Error loading measures of the {0} recorder.", this.RecorderType), ex);
			}
			return MeasuresList;
		}

		/// <summary>
		/// Replaces all InRef data objects of the node with new ones built from measuresList, in
		/// list order. Returns false when the node is missing or an exception occurs, and true when
		/// there is no device at all.
		/// </summary>
		public bool SaveMeasures(List<string> measuresList)
		{
			try
			{
				if (device != null)
				{
                    var lnInst = (this.RecorderType == RecorderType.ContinuousDisturbance) ? "2" : "1";
                    //Load DataSet
                    tLN disturbanceRecorder = device.LN.FirstOrDefault(o => o.lnType.ToUpper() == "RDRE_DISTURBANCE_TYPE".ToUpper() && o.inst == lnInst);
                    if (disturbanceRecorder == null)
                    {
                        return false;
                    }

					List<tDOI> newRefs = new List<tDOI>();
                    int i = 1;
                    int inRefAddr = 100;
                    foreach (var measure in measuresList)
					{
                        // Names start at InRef1 and addresses start at 100. For example, ["a","b"]
                        // on instance "2" gives InRef1 with "21|1|100|0" and InRef2 with
                        // "21|1|101|0".
                        newRefs.Add(CreateInRef($"InRef{i++}", measure, 21, int.Parse(disturbanceRecorder.inst), inRefAddr++));
					}
                    // Merge new and old lists
                    var newList = disturbanceRecorder.DOI.Where(p => !p.name.StartsWith("InRef")).ToList();
                    // Other data objects keep their order, and the new InRefs follow them.
                    newList = newList.Concat(newRefs).Distinct().ToList();

                    disturbanceRecorder.DOI = newList.ToArray();
                    Parameters.MustSave = true;
				}
			}
			catch (Exception ex)
			{
                logger.ErrorException(string.Format("Error saving measures in the {0} recorder.", this.RecorderType), ex);
				return false;
			}
			return true;
		}

        /// <summary>
        /// Calls Validate on each property that LoadGeneric sets, so LoadGeneric must run first.
        /// </summary>
        public void ValidateGeneric()
        {
            PreTriggerTime.Validate();
            PostTriggerTime.Validate();
            MaximumTime.Validate();
            DisableTime.Validate();
            TriggerCount.Validate();
            TriggerWindow.Validate();
            SampleRate.Validate();
        }

        /// <summary>
        /// Both disturbance instances use one lnType, so the template is sized from whichever
        /// instance has more InRefs. For example, 3 against 5 passes instance "2"; a tie also
        /// passes instance "2". Returns early when no configuration or driver is active.
        /// </summary>
        public void UpdateDisturbanceDataTypeTemplate()
        {
            if (Parameters.ActiveConfiguration == null || Parameters.ActiveDriver == null)
            {
                return;
            }
            var activeDataTypeTemplates = Parameters.ActiveConfiguration.SCLObject.Configuration.DataTypeTemplates;
            var recTypeTemplates = Parameters.ActiveDriver.MeasurementDataTypeTemplates;

            const string RDRE_DISTURBANCE_TYPE = "RDRE_DISTURBANCE_TYPE";
            var countLn1 = 0;
            var countLn2 = 0;
            var lnRdre1 = SCLObjectManagerBase.GetLNbyType(device, RDRE_DISTURBANCE_TYPE, "1");
            if (lnRdre1 != null)
            {
                countLn1 = lnRdre1.DOI.Where(p => p.name.StartsWith("InRef")).Select(p => p.name).ToList().Count;
            }
            
            var lnRdre2 = SCLObjectManagerBase.GetLNbyType(device, RDRE_DISTURBANCE_TYPE, "2");
            if (lnRdre2 != null)
            {
                countLn2 = lnRdre2.DOI.Where(p => p.name.StartsWith("InRef")).Select(p => p.name).ToList().Count;
            }

            SCLObjectManagerBase.UpdateLNDataTypeTemplateInRefs(countLn1 > countLn2 ? lnRdre1 : lnRdre2, activeDataTypeTemplates, recTypeTemplates, RDRE_DISTURBANCE_TYPE);
        }

		#region " SOE "

		/// <summary>
		/// Takes the first node of the SOE type whatever its instance. AggregationPeriod is read
		/// with factor 60.
		/// </summary>
		public void LoadSOE()
		{
			try
			{
				if (device != null)
				{

					tLN recorder = device.LN.FirstOrDefault(o => o.lnType.ToUpper() == "RDRE_SOE_TYPE".ToUpper());

					if (recorder == null)
					{
						return;
					}
					var mod = recorder.DOI.FirstOrDefault(o => o.name == "Mod").DAI.FirstOrDefault(p => p.name == "stVal");
					this.SoeEnabled = mod.Val[0].Value == "on";

					this.AggregationPeriod  = new DAIParameter(recorder, Resources.Aggregation_Period, "AggrPerTms", false, 60);

				}
			}
			catch (Exception ex)
			{
                logger.ErrorException("Error loading SOE recorder.", ex);
			}
        }

		/// <summary>
		/// Expects the SOE node to exist and LoadSOE to have set AggregationPeriod. Otherwise the
		/// exception is caught and logged.
		/// </summary>
		public void SaveSOE()
		{
			try
			{				
				if (device != null)
				{
					tLN soeRecorder = device.LN.FirstOrDefault(o => o.lnType.ToUpper() == "RDRE_SOE_TYPE".ToUpper());
					var mod = soeRecorder.DOI.FirstOrDefault(o => o.name == "Mod").DAI.FirstOrDefault(p => p.name == "stVal");
					mod.Val[0].Value = this.SoeEnabled ? "on" : "off";

					this.AggregationPeriod.Save();
				}
			}
			catch (Exception ex)
			{
                logger.ErrorException("Error saving SOE recorder.", ex);
			}
        }


        /// <summary>
        /// Needs AggregationPeriod, which only LoadSOE sets.
        /// </summary>
        public void ValidateSOE()
        {
            AggregationPeriod.Validate();
        }

		#endregion

        /// <summary>
        /// Builds one InRef data object holding a single setSrcRef attribute. The instance stored
        /// in the value kind is one less than lnInst; for instance 1 and address 100 it is
        /// "21|0|100|0".
        /// </summary>
        private tDOI CreateInRef(string name, string value, int lnAddr, int lnInst, int inRefAddr)
        {
            string valKind = $"{lnAddr}|{lnInst-1}|{inRefAddr}|0"; // LNAddress|LNInst-1|DOIAddress|DAIAddress

            tDAI srcRef = SCLObjectManagerBase.CreateDAI("setSrcRef", valKind, null, value);
            var inRef = SCLObjectManagerBase.CreateDOI(name, null, null, new List<tDAI> { srcRef });
            return inRef;
        }
	}
}
