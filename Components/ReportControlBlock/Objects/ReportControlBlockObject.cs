/*
 * Plain data holder for one report control block as edited and saved by the view model: name and
 * dataset, timing and instance settings, five trigger flags and eight optional-field flags.
 */
namespace Components.ReportControlBlock.Objects
{
    public class ReportControlBlockObject
    {
        public string MessageName { get; set; }
        public string Description { get; set; }
        public string Dataset { get; set; }
        public string ReportID { get; set; }
        /// <summary>
        /// Filled from the IntegrityPeriod text on save and set to 0 when that text does not parse;
        /// its range is checked only while the integrity trigger is on.
        /// </summary>
        public uint IntegritPeriod { get; set; }
        public uint ConfRev { get; set; }
        public bool Bufferd { get; set; }
        public uint BuferTime { get; set; }
        public bool Indexed { get; set; }
        public uint NumInstances { get; set; }

        public bool DChgTrigger { get; set; }
        public bool QChgTrigger { get; set; }
        public bool DUpdTrigger { get; set; }
        public bool IntegrityTrigger { get; set; }
        public bool GiTrigger { get; set; }

        public bool SeqNumOpt { get; set; }
        public bool ReportTimeStampOpt { get; set; }
        public bool DataSetNameOpt { get; set; }
        public bool ReasonForInclusionOpt { get; set; }
        public bool DataRefOpt { get; set; }
        public bool EntryIdOpt { get; set; }
        public bool ConfigRefOpt { get; set; }
        public bool BufOvflOpt { get; set; }
    }
}
