/*
 * Manages the report control blocks kept on one logical device's LN0 node of an SCL model,
 * converting between SCL tReportControl records and ReportControlBlockObject view objects. Loading
 * maps each record to an object and sorts by name, saving builds a record from an object and
 * appends it, and removal filters records by name. Every method works on the device and capacity
 * passed to the constructor, and each write swaps in a new LN0.ReportControl array rather than
 * editing the old one. The load, save, remove and name-check methods catch exceptions, log them
 * and return an empty list or false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Components.ReportControlBlock.Objects;
using IEC61850.SCL;
using NLog;

namespace Components.ReportControlBlock.Model
{
    public class ReportControlBlockModel
    {
        private static Logger logger = LogManager.GetLogger("Components.ReportControlBlock.Model.ReportControlBlock");
        private global::IEC61850.SCL.tLDevice device;
        /// <summary>
        /// Its max is the instance budget shared by all report blocks on this device, consumed as
        /// AvailableReportInstances computes.
        /// </summary>
        private tServiceConfReportControl confReportControl;

        public ReportControlBlockModel(global::IEC61850.SCL.tLDevice device, tServiceConfReportControl confReportControl)
        {
            this.device = device;
            this.confReportControl = confReportControl;
        }

        /// <summary>
        /// Counts used instances: a non-indexed block uses one, and an indexed block uses its
        /// RptEnabled.max, or one if RptEnabled is absent. For example, with a budget of 10, one
        /// non-indexed block plus one indexed block with max 5 uses 6, leaving 4.
        /// </summary>
        public uint AvailableReportInstances
        {
            get
            {
                uint count = 0;
                if (device.LN0.ReportControl != null)
                {
                    count = (uint)device.LN0.ReportControl.Sum(item => (long)(item.indexed ? (item.RptEnabled == null ? 1 : item.RptEnabled.max) : 1));
                }

                // Comparing first keeps the unsigned subtraction from wrapping. If 12 instances
                // are used against a budget of 10, this returns 0 instead of a huge value.
                return count >= confReportControl.max ? 0 : confReportControl.max - count;
            }
        }

        /// <summary>
        /// Returns the names of LN0's datasets. The list is empty when the device or its DataSet
        /// array is null, or when reading fails.
        /// </summary>
        public List<string> LoadDatasets()
        {
            List<string> list = new List<string>();
            try
            {
                if (device != null && device.LN0.DataSet != null)
                {
                    list = device.LN0.DataSet.Select(o => o.name).ToList();
                }
            }
            catch (Exception ex)
            {
                logger.ErrorException("Error loading Dataset.", ex);
            }

            return list;
        }

        /// <summary>
        /// Passes only while at least one instance of the budget is still free.
        /// </summary>
        public bool ValidateNewReportControlBlock()
        {
            return AvailableReportInstances != 0;
        }

        /// <summary>
        /// The result is ordered by MessageName. After an error it is an empty list, not a partial
        /// one.
        /// </summary>
        public List<ReportControlBlockObject> LoadReport()
        {
            List<ReportControlBlockObject> list = new List<ReportControlBlockObject>();
            try
            {
                if (device != null && device.LN0.ReportControl != null)
                {
                    list = device.LN0.ReportControl.Select(o => CreateReportControlBlockObject(o)).ToList();
                }
            }
            catch (Exception ex)
            {
                logger.ErrorException("Error loading Report Control Block.", ex);
                list = new List<ReportControlBlockObject>();
            }

            return list.OrderBy(o => o.MessageName).ToList();
        }

        /// <summary>
        /// Appends a new record with confRev 1 without checking for an existing name;
        /// ValidateNewMessageName is the separate check for that.
        /// </summary>
        public bool SaveReport(ReportControlBlockObject objReport)
        {
            try
            {
                tReportControl newReportControl = new tReportControl();
                newReportControl.confRev = 1;
                newReportControl.name = objReport.MessageName;
                newReportControl.datSet = objReport.Dataset;
                newReportControl.desc = objReport.Description;
                newReportControl.buffered = objReport.Bufferd;
                // bufTime is set only for buffered blocks, and intgPd only when the integrity
                // trigger is on. Otherwise they keep the defaults of a new tReportControl.
                if (objReport.Bufferd)
                {
                    newReportControl.bufTime = objReport.BuferTime;
                }

                if (objReport.IntegrityTrigger)
                {
                    newReportControl.intgPd = objReport.IntegritPeriod;
                }

                newReportControl.indexed = objReport.Indexed;
                // An empty ID becomes null, so the record carries no rptID value rather than an
                // empty one.
                newReportControl.rptID = string.IsNullOrEmpty(objReport.ReportID) ? null : objReport.ReportID;
                List <tReportControl> rptControlList;
                if (device.LN0.ReportControl != null)
                {
                    rptControlList = device.LN0.ReportControl.ToList();
                }
                else
                {
                    rptControlList = new List<tReportControl>();
                }

                tTrgOps tTrgOps = new tTrgOps();
                tTrgOps.dchg = objReport.DChgTrigger;
                tTrgOps.qchg = objReport.QChgTrigger;
                tTrgOps.dupd = objReport.DUpdTrigger;
                tTrgOps.period = objReport.IntegrityTrigger;
                tTrgOps.gi = objReport.GiTrigger;
                // TrgOps is attached only when some flag differs from a default tTrgOps.
                // CreateReportControlBlockObject reads a missing TrgOps as defaults, so the flags
                // come back the same either way.
                if (!Compare(tTrgOps, new tTrgOps()))
                {
                    newReportControl.TrgOps = tTrgOps;
                }

                tReportControlOptFields tReportControlOptFields = new tReportControlOptFields();
                tReportControlOptFields.seqNum = objReport.SeqNumOpt;
                tReportControlOptFields.timeStamp = objReport.ReportTimeStampOpt;
                tReportControlOptFields.dataSet = objReport.DataSetNameOpt;
                tReportControlOptFields.reasonCode = objReport.ReasonForInclusionOpt;
                tReportControlOptFields.dataRef = objReport.DataRefOpt;
                tReportControlOptFields.entryID = objReport.EntryIdOpt;
                tReportControlOptFields.configRef = objReport.ConfigRefOpt;
                tReportControlOptFields.bufOvfl = objReport.BufOvflOpt;
                // Unlike TrgOps, OptFields is always attached, even when every option is off.
                newReportControl.OptFields = tReportControlOptFields;

                // Only indexed blocks get RptEnabled. Its max is the instance count that
                // AvailableReportInstances adds up.
                if (objReport.Indexed)
                {
                    newReportControl.RptEnabled = new tRptEnabled();
                    newReportControl.RptEnabled.max = objReport.NumInstances;
                }

                rptControlList.Add(newReportControl);
                // The array is rebuilt from the list with the new record last, replacing the old
                // array as a whole.
                device.LN0.ReportControl = rptControlList.ToArray();
                return true;
            }
            catch(Exception ex)
            {
                logger.ErrorException("Error saving Report Control Block.", ex);
                return false;
            }
        }

        /// <summary>
        /// Field-by-field equality over the five trigger flags; it is used to tell whether any
        /// trigger differs from the default.
        /// </summary>
        private static bool Compare(tTrgOps a, tTrgOps b)
        {
            if (a.dchg != b.dchg) return false;
            if (a.qchg != b.qchg) return false;
            if (a.dupd != b.dupd) return false;
            if (a.period != b.period) return false;
            if (a.gi != b.gi) return false;
            return true;
        }

        /// <summary>
        /// Removes every block whose name matches, ignoring case through ToUpper, so duplicates go
        /// together. When LN0 has no ReportControl array, ToList throws inside the try and the
        /// method returns false.
        /// </summary>
        public bool RemoveReport(ReportControlBlockObject objReport)
        {
            try
            {
                List<tReportControl> rptControlList = device.LN0.ReportControl.ToList();

                rptControlList.RemoveAll(t => t.name.ToUpper() == objReport.MessageName.ToUpper());

                device.LN0.ReportControl = rptControlList.ToArray();
                return true;
            }
            catch (Exception ex)
            {
                logger.ErrorException("Error removing Report Control Block.", ex);
                return false;
            }
        }

        /// <summary>
        /// Returns true when no block other than editName has this name, ignoring case. With blocks
        /// Rpt1 and Rpt2, name rpt1 with editName Rpt1 passes, while name rpt2 with editName Rpt1
        /// fails. The empty default editName excludes nothing unless a block has an empty name.
        /// Errors return false.
        /// </summary>
        public bool ValidateNewMessageName(string name, string editName = "")
        {
            List<tReportControl> rptControlList = new List<tReportControl>();
            try
            {
                if (device.LN0.ReportControl != null)
                {
                    rptControlList = device.LN0.ReportControl.Where(t => t.name.ToUpper() == name.ToUpper() && t.name.ToUpper() != editName.ToUpper()).ToList();
                }
            }
            catch (Exception ex)
            {
                logger.ErrorException("Error validating message name.", ex);
                return false;
            }

            return rptControlList.Count == 0;
        }

        /// <summary>
        /// Copies one record into a view object. A missing TrgOps, OptFields or RptEnabled is
        /// replaced by a fresh default instance, so its flags and NumInstances read as defaults
        /// instead of throwing.
        /// </summary>
        private ReportControlBlockObject CreateReportControlBlockObject(tReportControl rptControl)
        {
            ReportControlBlockObject objReport = new ReportControlBlockObject();
            objReport.MessageName = rptControl.name;
            objReport.Description = rptControl.desc;
            objReport.Dataset = rptControl.datSet;
            objReport.ReportID = rptControl.rptID;
            objReport.ConfRev = rptControl.confRev;
            objReport.Bufferd = rptControl.buffered;
            objReport.BuferTime = rptControl.bufTime;
            objReport.Indexed = rptControl.indexed;
            objReport.IntegritPeriod = rptControl.intgPd;

            tTrgOps tTrgOps = rptControl.TrgOps == null ? new tTrgOps() : rptControl.TrgOps;
            objReport.DChgTrigger = tTrgOps.dchg;
            objReport.QChgTrigger = tTrgOps.qchg;
            objReport.DUpdTrigger = tTrgOps.dupd;
            objReport.IntegrityTrigger = tTrgOps.period;
            objReport.GiTrigger = tTrgOps.gi;

            tReportControlOptFields tReportControlOptFields = rptControl.OptFields == null ? new tReportControlOptFields() : rptControl.OptFields;
            objReport.SeqNumOpt = tReportControlOptFields.seqNum;
            objReport.ReportTimeStampOpt = tReportControlOptFields.timeStamp;
            objReport.DataSetNameOpt = tReportControlOptFields.dataSet;
            objReport.ReasonForInclusionOpt = tReportControlOptFields.reasonCode;
            objReport.DataRefOpt = tReportControlOptFields.dataRef;
            objReport.EntryIdOpt = tReportControlOptFields.entryID;
            objReport.ConfigRefOpt = tReportControlOptFields.configRef;
            objReport.BufOvflOpt = tReportControlOptFields.bufOvfl;

            tRptEnabled rptInstance = rptControl.RptEnabled == null ? new tRptEnabled() : rptControl.RptEnabled;
            objReport.NumInstances = rptInstance.max;

            return objReport;
        }
    }
}
