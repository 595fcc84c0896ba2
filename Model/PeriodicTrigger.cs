/*
 * Converts a recorder's periodic-trigger settings between the seconds values stored in its logical
 * node and the hour and minute fields shown for editing. The constructor sets defaults, then Load
 * builds a waveform or disturbance node from the parent node's prefix and reads the interval and
 * start time. Save turns the fields back into seconds, sets limits and unit, and swaps the
 * matching DOI entries in the parent node. Errors in Load and Save are logged rather than thrown.
 */
using DR60Configurator.Util;
using NLog;
using System;
using System.Linq;

namespace DR60Configurator.Model
{
    public class PeriodicTrigger
    {
        /// <summary>
        /// All limits are in seconds: one minute minimum and step, one day maximum.
        /// </summary>
        private const int MIN_VALUE = 1 * 60; //1 min
        private const int MAX_VALUE = 24 * 3600; //24 h
        private const int STEP_SIZE_VALUE = 1 * 60; //1 min

        private string description;

        private int hourToSeconds;
        private int minutesToSeconds;

        private global::IEC61850.SCL.tLN parentNode;

        private IEC61850.RdreWaveformDisturbanceLN rdreNode;

        /// <summary>
        /// Enable periodic trigger
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Interval hours
        /// </summary>
        public int IntervalHour { get; set; }

        /// <summary>
        /// Interval minutes
        /// </summary>
        public int IntervalMinute { get; set; }

        /// <summary>
        /// Start time hours
        /// </summary>
        public int StartTimeHour { get; set; }

        /// <summary>
        /// Start time minutes
        /// </summary>
        public int StartTimeMinute { get; set; }

        public PeriodicTrigger(global::IEC61850.SCL.tLDevice device, global::IEC61850.SCL.tLN parentNode)
        {
            this.parentNode = parentNode;

            hourToSeconds = 60 * 60;
            minutesToSeconds = 60;

            // Used only in log messages, for example "WAVEFORMRDRE1" built from prefix, class and
            // instance.
            description = parentNode == null ? String.Empty : parentNode.prefix + parentNode.lnClass + parentNode.inst;

            Enabled = false;
            IntervalHour = 0;
            IntervalMinute = 0;

            StartTimeHour = 0;
            StartTimeMinute = 0;

            // Defaults are set first, so if loading fails the trigger stays disabled with all
            // fields at zero.
            Load(device);
        }

        private void Load(global::IEC61850.SCL.tLDevice device)
        {
            try
            {
                if (parentNode.prefix == "WAVEFORM")
                {
                    rdreNode = new IEC61850.RdreWaveformLN(parentNode.inst);
                }
                else
                {
                    rdreNode = new IEC61850.RdreDisturbanceLN(parentNode.inst);
                }

                rdreNode.Load(device);

                // The trigger counts as enabled only when both the interval and the start-time
                // data objects exist.
                Enabled = rdreNode.PerTrgTms.Exists && rdreNode.PerTrgStrs.Exists;

                if (Enabled)
                {
                    int n = rdreNode.PerTrgTms.setVal.val;

                    // An interval of MAX_VALUE (86400) or more reads as 0 h 0 min; for example
                    // 5400 s gives 1 h and 30 min.
                    IntervalHour = n >= MAX_VALUE ? 0 : (n / hourToSeconds);
                    IntervalMinute = n >= MAX_VALUE ? 0 : (n % hourToSeconds) / minutesToSeconds;

                    n = rdreNode.PerTrgStrs.setVal.val;

                    // The start time is not capped, so 3660 s reads as 1 h 1 min.
                    StartTimeHour = n / hourToSeconds;
                    StartTimeMinute = (n % hourToSeconds) / minutesToSeconds;
                }
            }
            catch (Exception ex)
            {
                logger.ErrorException($"Error loading Periodic Trigger of the {description} recorder.", ex);
            }
        }

        public void Save()
        {
            try
            {
                int n = IntervalHour * hourToSeconds;
                int k = IntervalMinute * minutesToSeconds;

                int r = n + k;

                // A zero total is stored as MAX_VALUE, which Load reads back as 0 h 0 min, so a
                // blank interval means once a day.
                rdreNode.PerTrgTms.setVal.val = r <= 0 ? MAX_VALUE : r;
                SetMinMaxStepSizeUnit(rdreNode.PerTrgTms);

                n = StartTimeHour * hourToSeconds;
                k = StartTimeMinute * minutesToSeconds;

                rdreNode.PerTrgStrs.setVal.val = n + k;
                SetMinMaxStepSizeUnit(rdreNode.PerTrgStrs);

                // The old entries are always removed, so turning the trigger off deletes them from
                // the parent node.
                var aux = parentNode.DOI.Where(o => o.name == rdreNode.PerTrgTms.name || o.name == rdreNode.PerTrgStrs.name).ToList();
                parentNode.DOI = parentNode.DOI.Except(aux).ToArray();

                if(Enabled)
                {
                    // When enabled, new entries are taken from a fresh SCL object built from the
                    // updated values.
                    aux = rdreNode.CreateSCLObject().DOI.Where(o => o.name == rdreNode.PerTrgTms.name || o.name == rdreNode.PerTrgStrs.name).ToList();
                    parentNode.DOI = parentNode.DOI.Concat(aux).ToArray();
                }
            }
            catch (Exception ex)
            {
                logger.ErrorException($"Error saving Periodic Trigger of the {description} recorder.", ex);
            }
        }

        private void SetMinMaxStepSizeUnit(Components.IEC61850.Base.IngUnitsDOI doi)
        {
            doi.minVal.val = MIN_VALUE;
            doi.maxVal.val = MAX_VALUE;
            doi.stepVal.val = STEP_SIZE_VALUE;

            // Every value set above is in seconds.
            doi.unit.SIUnit.val = global::IEC61850.SCL.tSIUnitEnum.s.ToString();
        }

        #region Private variables

        /// <summary>
        /// the logger class.
        /// </summary>
        private static Logger logger = LogManager.GetLogger("Model.Recorder.PeriodicTrigger");

        #endregion
    }
}
