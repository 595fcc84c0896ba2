/*
 * Reads and writes a device's clock synchronization, time zone and daylight saving settings,
 * moving them between flat properties and nodes of the active SCL configuration. The time-source
 * path parses one comma-separated setVal string on the LTMS node into properties and rebuilds it
 * on save, with the holdover kept separately on the LPHD node. The local-time path reads several
 * LTIM data objects and uses weekday and month enumerations from the default configuration to turn
 * stored text into integer keys and back. Validate methods throw with a ParameterName entry, load
 * and save methods log errors instead, and LoadPDFSection reloads both paths before building
 * report text.
 */
using DR60Configurator.Extra;
using System;
using System.Collections.Generic;
using System.Linq;
using IEC61850.SCL;
using NLog;
using DR60Configurator.Util;
using DR60Configurator.Util.Properties;
using Utility = DR60Configurator.Extra.Utility;

namespace DR60Configurator.Model
{
    /// <summary>
    /// Holds editable values as integer keys of the dictionaries below, or as text for numeric
    /// fields the validator parses; LoadLocalTimeSettings must run before SaveLocalTimeSettings,
    /// because the weekday and month lookups it fills start empty.
    /// </summary>
    public class Synchronization
    {
        /// <summary>
        /// Logger
        /// </summary>
        private static Logger logger = LogManager.GetLogger("Model.Synchronization");

        #region Properties
        /// <summary>
        /// These integers hold the keys of the matching Get...ItemSource dictionaries; for example
        /// TimeSource 1 is PTP and 2 is the internal clock, and the code branches on exactly these
        /// values.
        /// </summary>
        public int TimeSource { get; set; }
        public int Profile { get; set; }
        public int NetworkInterface { get; set; }
        public int DomainNumber { get; set; }
        public int NetworkProtocol { get; set; }
        public int OperationMode { get; set; }
        public int DelayMechanism { get; set; }
        public bool VLAN { get; set; }
        public string ID { get; set; }
        /// <summary>
        /// Priority, both grandmaster priorities and AnnounceReceiptTimeout are decimal text, while
        /// ID is hexadecimal text with a 0x prefix once loaded.
        /// </summary>
        public string Priority { get; set; }
        public string GrandmasterPriority1 { get; set; }
        public string GrandmasterPriority2 { get; set; }
        public string AnnounceReceiptTimeout { get; set; }
        public string HoldoverTime { get; set; }

        /// <summary>
        /// Loading keeps AutoTimeZone and ManualTimeZone opposite; ManualTimeZoneValue holds whole
        /// hours carrying the sign, and ManualTimeZoneMinutesValue holds the non-negative remaining
        /// minutes.
        /// </summary>
        public bool AutoTimeZone { get; set; }
        public bool ManualTimeZone { get; set; }
        public int ManualTimeZoneValue { get; set; }
        public int ManualTimeZoneMinutesValue { get; set; }

        /// <summary>
        /// Whenever the TmUseDT object exists, loading sets exactly one of these three flags; the
        /// Start and End fields use the keys of GetWeeksOfMonth, GetDaysOfWeek and GetMonthsOfYear,
        /// with hours and minutes as plain numbers.
        /// </summary>
        public bool DisableDst { get; set; }
        public bool AutoDst { get; set; }
        public bool ManualDst { get; set; }
        public int StartHour { get; set; }
        public int StartMinute { get; set; }
        public int StartWeek { get; set; }
        public int StartDayOfWeek { get; set; }
        public int StartMonth { get; set; }
        public int EndHour { get; set; }
        public int EndMinute { get; set; }
        public int EndWeek { get; set; }
        public int EndDayOfWeek { get; set; }
        public int EndMonth { get; set; }
        #endregion 
        #region Enums
        /// <summary>
        /// Each call builds a fresh dictionary, so callers may change the result; the keys are the
        /// values held in TimeSource, which Constants.TimeSource turns into stored text.
        /// </summary>
        public static Dictionary<int, string> GetTimeSourceItemSource()
        {
            Dictionary<int, string> source = new Dictionary<int, string>
            {
                {0, "IRIG-B"},
                {1, "PTP"},
                {2, Resources.Internal_Clock}
            };     
            return source;
        }
        public static Dictionary<int, string> GetProfileItemSource()
        {
            return new Dictionary<int, string>
            {
                {0, "Power"},
                {1, "P2P Default"},
                {2, Resources.Custom }
            };
        }
        public static Dictionary<int, string> GetNetworkInterfaceItemSource()
        {
            Dictionary<int, string> source = new Dictionary<int, string>
            {
                {0, string.Format("{0} 1", Resources.Ethernet)},
                {1, string.Format("{0} 2", Resources.Ethernet)}
            };
            return source;
        }
        public static Dictionary<int, string> GetNetworkProtocolItemSource()
        {
            return new Dictionary<int, string>
            {
                {0, "UDP"},
                {1, "Ethernet Level 2"}
            };
        }
        public static Dictionary<int, string> GetOperationModeItemSource()
        {
            return new Dictionary<int, string>
            {
                {0, "One Step"},
                {1, "Two Step"}
            };
        }
        public static Dictionary<int, string> GetDelayMechanismItemSource()
        {
            return new Dictionary<int, string>
            {
                {0, "End-to-End"},
                {1, "Peer-to-Peer"}
            };
        }
        /// <summary>
        /// Keys 1 to 7 run Monday to Sunday, the same numbering SetDefaultDaylightSavingTime
        /// computes.
        /// </summary>
        public static Dictionary<int, string> GetDaysOfWeek()
        {
            return new Dictionary<int, string>
            {
                {1, Resources.Monday},
                {2, Resources.Tuesday},
                {3, Resources.Wednesday},
                {4, Resources.Thursday},
                {5, Resources.Friday},
                {6, Resources.Saturday},
                {7, Resources.Sunday}
            };
        }
        /// <summary>
        /// Key 5 is the last occurrence of a weekday in the month rather than a fifth one; these
        /// keys are stored unchanged as the occ value.
        /// </summary>
        public static Dictionary<int, string> GetWeeksOfMonth()
        {
            return new Dictionary<int, string>
            {
                {1, Resources.First},
                {2, Resources.Second},
                {3, Resources.Third},
                {4, Resources.Fourth},
                {5, Resources.Last}
            };
        }
        /// <summary>
        /// Keys follow calendar month numbers, so a transition month such as 3 maps directly to
        /// March.
        /// </summary>
        public static Dictionary<int, string> GetMonthsOfYear()
        {
            return new Dictionary<int, string>
            {
                {1, Resources.January},
                {2, Resources.February},
                {3, Resources.March},
                {4, Resources.April},
                {5, Resources.May},
                {6, Resources.June},
                {7, Resources.July},
                {8, Resources.August},
                {9, Resources.September},
                {10, Resources.October},
                {11, Resources.November},
                {12, Resources.December}
            };
        }

        #endregion
        
        #region Methods

        /// <summary>
        /// Fills the time-source properties from the configuration; a missing node or item, such as
        /// an empty ToList()[0], or a bad number throws and is logged, leaving properties assigned
        /// before the failure updated and the rest unchanged.
        /// </summary>
        public void LoadTimeSource()
        {
            try
            {
                tLDevice device = Parameters.ActiveConfiguration.GetLDevice("BSE");
                var operational = (tAnyLN)device.LN.FirstOrDefault(o => o.lnClass.ToUpper() == "LPHD");
                // The holdover lives on the NamHoldRtg val item of LPHD, apart from the LTMS
                // string that carries every other time-source setting.
                var holdover = operational.DOI.Where(o => o.name == "NamHoldRtg").ToList()[0].DAI.Where(o => o.name == "val").ToList()[0];

                var timeSource = (tAnyLN)device.LN.FirstOrDefault(o => o.lnClass.ToUpper() == "LTMS");
                var value = timeSource.DOI.Where(o => o.name == "TmSrcSet1").ToList()[0].DAI.Where(o => o.name == "setVal").ToList()[0];
                // Element 0 is the source name; for PTP, elements 1 to 12 follow in the order
                // SaveTimeSource writes them, so no field may itself contain a comma.
                string[] parameters = value.Val[0].Value.Split(',');

                // Maps the stored source name back to its integer key; if no entry matches,
                // FirstOrDefault returns a default pair whose Key is 0.
                TimeSource = Constants.TimeSource.FirstOrDefault(x => x.Value == parameters[0]).Key;
                HoldoverTime = holdover.Val[0].Value;

                // Only the PTP form carries extra fields; for other sources the PTP properties
                // keep whatever values they held before.
                if (TimeSource == 1)
                {
                    NetworkInterface = Convert.ToInt32(parameters[1]);
                    Profile = Convert.ToInt32(parameters[2]);
                    DomainNumber = Convert.ToInt32(parameters[3]);
                    NetworkProtocol = Convert.ToInt32(parameters[4]);
                    OperationMode = Convert.ToInt32(parameters[5]);
                    DelayMechanism = Convert.ToInt32(parameters[6]);
                    GrandmasterPriority1 = parameters[7];
                    GrandmasterPriority2 = parameters[8];
                    AnnounceReceiptTimeout = parameters[9];
                    VLAN = bool.Parse(parameters[10]);
                    // The stored VLAN ID is decimal and becomes 0x-prefixed hex, e.g. "100"
                    // becomes "0x64"; SaveTimeSource reverses this.
                    ID = string.Format("{0}{1:X}", "0x", Convert.ToInt32(parameters[11]));
                    Priority = parameters[12]; 
                }
            }
            catch (Exception e)
            {
                logger.ErrorException("Error loading time source parameters.", e);
            }
        }

        /// <summary>
        /// Writes the properties as they stand, with range checks left to ValidateTimeSource; an
        /// error is logged, and MustSave is still set because it sits after the catch.
        /// </summary>
        public void SaveTimeSource()
        {
            try
            {
                tLDevice device = Parameters.ActiveConfiguration.GetLDevice("BSE");
                var operational = (tAnyLN)device.LN.FirstOrDefault(o => o.lnClass.ToUpper() == "LPHD");
                var holdover = operational.DOI.Where(o => o.name == "NamHoldRtg").ToList()[0].DAI.Where(o => o.name == "val").ToList()[0];

                var timeSource = (tAnyLN)device.LN.FirstOrDefault(o => o.lnClass.ToUpper() == "LTMS");
                var value = timeSource.DOI.Where(o => o.name == "TmSrcSet1").ToList()[0].DAI.Where(o => o.name == "setVal").ToList()[0];

                holdover.Val[0].Value = HoldoverTime;
                // Indexing throws KeyNotFoundException for a TimeSource with no Constants entry,
                // which ends the save after only the holdover has been written.
                string val = Constants.TimeSource[TimeSource];
                if (TimeSource == 1)
                {
                    // Fields go out in the order LoadTimeSource reads them; VLAN is lowercased to
                    // true or false, and ID is parsed as hexadecimal, where Convert.ToInt32 with
                    // base 16 accepts the 0x prefix, so "0x64" is stored as 100.
                    val += string.Format(",{0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10},{11}", NetworkInterface, Profile, DomainNumber, NetworkProtocol, OperationMode, DelayMechanism, 
                                    GrandmasterPriority1, GrandmasterPriority2, AnnounceReceiptTimeout, VLAN.ToString().ToLower(), Convert.ToInt32(ID, 16), Priority);
                }
                value.Val[0].Value = val;


            }
            catch (Exception e)
            {
                logger.ErrorException("Error saving time source parameters.", e);
            }
            Parameters.MustSave = true;
        }
        /// <summary>
        /// Checks the properties, correcting some in place, and throws an Exception whose
        /// Data["ParameterName"] names the first bad field; text that is not a number makes
        /// Convert.ToInt32 throw a FormatException instead.
        /// </summary>
        public void ValidateTimeSource()
        {
            // IsNullOrEmpty is tested first so the conversions never see empty text; the accepted
            // range is 5 to 60 inclusive, so "4" or "61" fail.
            if (string.IsNullOrEmpty(HoldoverTime) ||Convert.ToInt32(HoldoverTime) < 5 || Convert.ToInt32(HoldoverTime) > 60)
            {
                // For the internal clock an out-of-range holdover is replaced by 5 rather than
                // rejected.
                if (TimeSource == 2)
                    HoldoverTime = 5.ToString();
                else
                    throw new Exception(Resources.Invalid_Parameter) { Data = { { "ParameterName", "HoldoverTime" } } };
            }

            if (TimeSource == 1)
            {
                // Only the upper bound of 255 is checked for each grandmaster priority.
                if (string.IsNullOrEmpty(GrandmasterPriority1) || Convert.ToInt32(GrandmasterPriority1) > 255)
                    throw new Exception(Resources.Invalid_Parameter) { Data = { { "ParameterName", "GrandmasterPriority" + 1.ToString() } } };

                if (string.IsNullOrEmpty(GrandmasterPriority2) || Convert.ToInt32(GrandmasterPriority2) > 255)
                    throw new Exception(Resources.Invalid_Parameter) { Data = { { "ParameterName", "GrandmasterPriority" + 2.ToString() } } };

                // With VLAN enabled a bad ID or priority is an error; with it disabled they are
                // reset to 0 and 7 so the string SaveTimeSource builds still holds numbers.
                if (VLAN)
                {
                    // After Utility.ValidateVlanId accepts the format, the value is capped at
                    // 4095, which is 0xFFF.
                    if (!Utility.ValidateVlanId(ID) || Convert.ToInt32(ID, 16) > 4095)
                        throw new Exception(Resources.Invalid_Parameter) { Data = { { "ParameterName", "ID" } } };

                    if (string.IsNullOrEmpty(Priority) || Convert.ToInt32(Priority) > 7)
                        throw new Exception(Resources.Invalid_Parameter) { Data = { { "ParameterName", "Priority" } } };
                }
                else
                {
                    if (string.IsNullOrEmpty(ID) || Convert.ToInt32(ID, 16) > 4095)
                        ID = 0.ToString();

                    if (string.IsNullOrEmpty(Priority) || Convert.ToInt32(Priority) > 7)
                        Priority = 7.ToString();
                }

                // The accepted AnnounceReceiptTimeout range depends on Profile: 2 to 10 for P2P
                // Default (1), 2 to 255 for Custom (2), and for Power (0) only a non-empty value
                // is required; 12, for example, fails under profile 1 but passes under profile 2.
                if (string.IsNullOrEmpty(AnnounceReceiptTimeout) 
                    || (Profile == 1 && (Convert.ToInt32(AnnounceReceiptTimeout) < 2 || Convert.ToInt32(AnnounceReceiptTimeout) > 10))
                    || (Profile == 2 && (Convert.ToInt32(AnnounceReceiptTimeout) < 2 || Convert.ToInt32(AnnounceReceiptTimeout) > 255)))
                    throw new Exception(Resources.Invalid_Parameter) { Data = { { "ParameterName", "AnnounceReceiptTimeout" } } };
            }          
        }
        #region Local Time
        /// <summary>
        /// Map enumeration ord values to their stored text; they stay empty until
        /// LoadLocalTimeSettings fills them, and SaveLocalTimeSettings and LoadPDFSection index
        /// them.
        /// </summary>
        Dictionary<int, string> daysOfWeek = new Dictionary<int, string>();
        Dictionary<int, string> monthsOfYear = new Dictionary<int, string>();
        /// <summary>
        /// Fills the time zone and daylight saving properties from the LTIM node; each block is
        /// skipped when its data object is absent, and any other failure is logged with the
        /// properties set so far left as they are.
        /// </summary>
        public void LoadLocalTimeSettings()
        {
            try
            {                
                daysOfWeek = getEnumTypesOfTime("WeekdayKind");
                monthsOfYear = getEnumTypesOfTime("MonthKind");

                // Without an active configuration only the two lookup dictionaries are refreshed.
                if (Parameters.ActiveConfiguration != null)
                {
                    var ltim = Parameters.ActiveConfiguration.GetLDevice("BSE").LN.FirstOrDefault(o => o.lnClass == "LTIM");
                    if (ltim != null)
                    {
                        var tmAutoTmOfset = ltim.DOI.FirstOrDefault(o => o.name == "AutoTmOfsTmm");
                        if (tmAutoTmOfset != null)
                        {
                            AutoTimeZone = bool.Parse(tmAutoTmOfset.DAI.FirstOrDefault(o => o.name == "setVal").Val[0].Value);
                            ManualTimeZone = !AutoTimeZone;
                            int val = 0;
                            // The offset in minutes is read only in manual mode; automatic mode
                            // reports -3 hours and 0 minutes without reading TmOfsTmm.
                            if (ManualTimeZone)
                                val = Convert.ToInt32(ltim.DOI.FirstOrDefault(o => o.name == "TmOfsTmm").DAI.FirstOrDefault(o => o.name == "setVal").Val[0].Value);
                            // Integer division and remainder truncate toward zero, so an offset of
                            // -210 minutes gives -3 hours and Math.Abs(-30) = 30 minutes, which
                            // SaveLocalTimeSettings turns back into -210.
                            ManualTimeZoneValue = AutoTimeZone ? -3 : Convert.ToInt32(val) / 60;
                            ManualTimeZoneMinutesValue = Math.Abs(AutoTimeZone ? 0 : Convert.ToInt32(val) % 60);
                        }

                        tDOI tmUse = ltim.DOI.FirstOrDefault(o => o.name == "TmUseDT");
                        if (tmUse != null)
                        {
                            // All three flags are cleared first so that exactly one is set in the
                            // branches below.
                            ManualDst = AutoDst = DisableDst = false;
                            if (bool.Parse(tmUse.DAI.FirstOrDefault(o => o.name == "setVal").Val[0].Value))
                            {
                                var tmMyoDT = ltim.DOI.FirstOrDefault(o => o.name == "TmChgDayTm");
                                var tmMynDT = ltim.DOI.FirstOrDefault(o => o.name == "TmChgStdTm");

                                // Manual daylight saving needs both change objects; without them
                                // an enabled rule is treated as automatic and the fields get
                                // computed defaults.
                                if (tmMyoDT != null && tmMynDT != null)
                                {
                                    ManualDst = true;

                                    var tDaySetCalnode = tmMyoDT.SDI.FirstOrDefault(o => o.name == "setCal");
                                    var tStdSetCalnode = tmMynDT.SDI.FirstOrDefault(o => o.name == "setCal");
                                    // If either setCal structure is absent, ManualDst is still set
                                    // but the start and end fields keep their earlier values.
                                    if (tDaySetCalnode != null && tStdSetCalnode != null)
                                    {
                                        // occ is read as a number, while weekDay and month are
                                        // stored as enumeration text and mapped back to keys by
                                        // value; text with no match gives key 0.
                                        StartWeek = Convert.ToInt32(tDaySetCalnode.DAI.FirstOrDefault(o => o.name == "occ").Val[0].Value);
                                        StartDayOfWeek = daysOfWeek.FirstOrDefault(o => o.Value == tDaySetCalnode.DAI.FirstOrDefault(t => t.name == "weekDay").Val[0].Value).Key;
                                        StartMonth = monthsOfYear.FirstOrDefault(o => o.Value == tDaySetCalnode.DAI.FirstOrDefault(t => t.name == "month").Val[0].Value).Key;
                                        StartHour = Convert.ToInt32(tDaySetCalnode.DAI.FirstOrDefault(o => o.name == "hr").Val[0].Value);
                                        StartMinute = Convert.ToInt32(tDaySetCalnode.DAI.FirstOrDefault(o => o.name == "mn").Val[0].Value);

                                        EndWeek = Convert.ToInt32(tStdSetCalnode.DAI.FirstOrDefault(o => o.name == "occ").Val[0].Value);
                                        EndDayOfWeek = daysOfWeek.FirstOrDefault(o => o.Value == tStdSetCalnode.DAI.FirstOrDefault(t => t.name == "weekDay").Val[0].Value).Key;
                                        EndMonth = monthsOfYear.FirstOrDefault(o => o.Value == tStdSetCalnode.DAI.FirstOrDefault(t => t.name == "month").Val[0].Value).Key;
                                        EndHour = Convert.ToInt32(tStdSetCalnode.DAI.FirstOrDefault(o => o.name == "hr").Val[0].Value);
                                        EndMinute = Convert.ToInt32(tStdSetCalnode.DAI.FirstOrDefault(o => o.name == "mn").Val[0].Value);
                                    }
                                }
                                else
                                {
                                    AutoDst = true;
                                    SetDefaultDaylightSavingTime();
                                }
                            }
                            else
                            {
                                // Disabled daylight saving still fills the start and end fields
                                // with computed defaults.
                                DisableDst = true;
                                SetDefaultDaylightSavingTime();
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                logger.ErrorException("Error loading local time settings", e);
            }
        }

        /// <summary>
        /// Writes the properties back into LTIM; keys missing from the lookup dictionaries throw
        /// KeyNotFoundException, which is logged and stops the save part-way with earlier items
        /// already written.
        /// </summary>
        public void SaveLocalTimeSettings()
        {
            try
            {
                var ltim = Parameters.ActiveConfiguration.GetLDevice("BSE").LN.FirstOrDefault(o => o.lnClass == "LTIM");
                if (ltim != null)
                {
                    // Written as lowercase true or false, the form bool.Parse reads back on load.
                    ltim.DOI.FirstOrDefault(o => o.name == "AutoTmOfsTmm").DAI.FirstOrDefault(o => o.name == "setVal").Val[0].Value = AutoTimeZone.ToString().ToLower();

                    // In automatic mode the stored TmOfsTmm is left untouched.
                    if (ManualTimeZone)
                    {
                        // The minutes take the sign of the hours, so -3 h 30 m gives -180 + -30 =
                        // -210, and 5 h 30 m gives 330.
                        var sign = ManualTimeZoneValue < 0 ? -1 : 1;
                        string val = ((ManualTimeZoneValue * 60) + (ManualTimeZoneMinutesValue * sign)).ToString();

                        ltim.DOI.FirstOrDefault(o => o.name == "TmOfsTmm").DAI.FirstOrDefault(o => o.name == "setVal").Val[0].Value = val;
                    }

                    var tmUseDT = ltim.DOI.FirstOrDefault(o => o.name == "TmUseDT");
                    // Manual writes true plus both calendar entries, automatic writes true only,
                    // and disabled writes ManualDst, which is false in that branch; with no flag
                    // set, TmUseDT is not written.
                    if (ManualDst)
                    {
                        tmUseDT.DAI.FirstOrDefault(o => o.name == "setVal").Val[0].Value = ManualDst.ToString().ToLower();

                        var tmMyoDT = ltim.DOI.FirstOrDefault(o => o.name == "TmChgDayTm");
                        var tDaySetCalnode = tmMyoDT.SDI.FirstOrDefault(o => o.name == "setCal");
                        tDaySetCalnode.DAI.FirstOrDefault(o => o.name == "occ").Val[0].Value = StartWeek.ToString();
                        // Keys are turned back into the enumeration text that
                        // LoadLocalTimeSettings matched on, so a save followed by a load gives the
                        // same keys.
                        tDaySetCalnode.DAI.FirstOrDefault(t => t.name == "weekDay").Val[0].Value = daysOfWeek[StartDayOfWeek];
                        tDaySetCalnode.DAI.FirstOrDefault(t => t.name == "month").Val[0].Value = monthsOfYear[StartMonth];
                        tDaySetCalnode.DAI.FirstOrDefault(o => o.name == "hr").Val[0].Value = StartHour.ToString();
                        tDaySetCalnode.DAI.FirstOrDefault(o => o.name == "mn").Val[0].Value = StartMinute.ToString();

                        var tmMynDT = ltim.DOI.FirstOrDefault(o => o.name == "TmChgStdTm");
                        var tStdSetCalnode = tmMynDT.SDI.FirstOrDefault(o => o.name == "setCal");
                        tStdSetCalnode.DAI.FirstOrDefault(o => o.name == "occ").Val[0].Value = EndWeek.ToString();
                        tStdSetCalnode.DAI.FirstOrDefault(t => t.name == "weekDay").Val[0].Value = daysOfWeek[EndDayOfWeek];
                        tStdSetCalnode.DAI.FirstOrDefault(t => t.name == "month").Val[0].Value = monthsOfYear[EndMonth];
                        tStdSetCalnode.DAI.FirstOrDefault(o => o.name == "hr").Val[0].Value = EndHour.ToString();
                        tStdSetCalnode.DAI.FirstOrDefault(o => o.name == "mn").Val[0].Value = EndMinute.ToString();
                    }
                    else if (AutoDst)
                        tmUseDT.DAI.FirstOrDefault(o => o.name == "setVal").Val[0].Value = AutoDst.ToString().ToLower();
                    else if (DisableDst)
                        tmUseDT.DAI.FirstOrDefault(o => o.name == "setVal").Val[0].Value = ManualDst.ToString().ToLower();                    
                }
                // Unlike in SaveTimeSource, the flag is set only when the save completes without
                // an exception.
                Parameters.MustSave = true;
            }
            catch (Exception e)
            {
                logger.ErrorException("Error saving local time settings", e);
            }
        }

        /// <summary>
        /// Rejects a rule whose start and end fall on the same week, weekday and month; hours and
        /// minutes are not compared, so 02:00 and 03:00 on the same day still fail.
        /// </summary>
        public void ValidateLocalTimeSettings()
        {
            if (StartWeek == EndWeek && StartDayOfWeek == EndDayOfWeek && StartMonth == EndMonth)
                throw new Exception(Resources.The_start_and_end_dates_of_daylight_saving_time_must_be_different);
        }

        private void SetDefaultDaylightSavingTime()
        {
            // this function set auto daylight saving time
            var daylightSaving = Utility.GetDaylightSavingTime(DateTime.Now.Year,Constants.DEFAULT_DST_TIMEZONE);
            // When no rule is returned for Constants.DEFAULT_DST_TIMEZONE in the current year,
            // every start and end field falls back to 1.
            if (daylightSaving != null)
            {
                // The start time is fixed at 00:00.
                StartHour = 0;
                StartMinute = 0;
                StartMonth = daylightSaving.DaylightTransitionStart.Month;
                StartWeek = daylightSaving.DaylightTransitionStart.Week;
                // DayOfWeek counts Sunday as 0 and Monday as 1, so Sunday is moved to 7 to match
                // the 1-based weekday keys. For example, Sunday becomes 7.
                StartDayOfWeek = ((int) daylightSaving.DaylightTransitionStart.DayOfWeek + 6) % 7 + 1;
                // When the rule ends in an earlier month than it starts, as with a start in
                // October and an end in April, the end is taken from the following year's rule,
                // the year in which that period closes.
                if (daylightSaving.DaylightTransitionEnd.Month < daylightSaving.DaylightTransitionStart.Month)
                {
                    daylightSaving = Utility.GetDaylightSavingTime(DateTime.Now.Year + 1, Constants.DEFAULT_DST_TIMEZONE);
                    if (daylightSaving != null)
                    {
                        EndHour = 0;
                        EndMinute = 0;
                        EndMonth = daylightSaving.DaylightTransitionEnd.Month;
                        EndWeek = daylightSaving.DaylightTransitionEnd.Week;
                        EndDayOfWeek = ((int)daylightSaving.DaylightTransitionEnd.DayOfWeek + 6) % 7 + 1;
                    }
                    else
                    { 
                        // If the following year has no rule, every date falls back to 1, replacing
                        // the start values just computed.
                        StartMonth = 1;
                        EndMonth = 1;
                        StartWeek = 1;
                        EndWeek = 1;
                        StartDayOfWeek = 1;
                        EndDayOfWeek = 1;
                    }
                }
                else
                {
                    EndMonth = daylightSaving.DaylightTransitionEnd.Month;
                    EndWeek = daylightSaving.DaylightTransitionEnd.Week;
                    EndDayOfWeek = ((int)daylightSaving.DaylightTransitionEnd.DayOfWeek + 6) % 7 + 1;
                }

            }
            else
            {
                StartMonth = 1;
                EndMonth = 1;
                StartWeek = 1;
                EndWeek = 1;
                StartDayOfWeek = 1;
                EndDayOfWeek = 1;
            }
        }

        /// <summary>
        /// Replaces the LTIM data objects and the LTIM type definition of the active configuration
        /// with those of the default configuration, by assigning the default's arrays directly;
        /// failures are logged.
        /// </summary>
        public void LoadLocalTimeFromDefault()
        {
            try
            {        
                tLDevice deviceDefault = Parameters.DefaultConfiguration.GetLDevice("BSE");
                // Even without a default BSE device, the type template below is still replaced.
                if (deviceDefault != null)
                {
                    tDOI[] tltim = deviceDefault.LN.FirstOrDefault(o => o.lnClass == "LTIM").DOI;
                    Parameters.ActiveConfiguration.GetLDevice("BSE").LN.FirstOrDefault(o => o.lnClass == "LTIM").DOI = tltim;
                }

                tLNodeType lt_data = Parameters.DefaultConfiguration.SCLObject.Configuration.DataTypeTemplates.LNodeType.FirstOrDefault(o => o.lnClass == "LTIM");
                if (lt_data != null)
                {
                    Parameters.ActiveConfiguration.SCLObject.Configuration.DataTypeTemplates.LNodeType.FirstOrDefault(o => o.lnClass == "LTIM").DO = lt_data.DO;
                }
            }
            catch (Exception e)
            {
                logger.ErrorException("Error Loading Local Time configuration from template.", e);
            }
        }

        /// <summary>
        /// Both removals delegate to the active configuration and then mark the configuration as
        /// needing to be saved.
        /// </summary>
        public void RemoveDaylightTimeManual()
        {
            Parameters.ActiveConfiguration.RemoveDaylightTimeDates();
            Parameters.MustSave = true;
        }

        public void RemoveTimezoneManual()
        {
            Parameters.ActiveConfiguration.RemoveTimezoneManual();
            Parameters.MustSave = true;
        }
        #endregion
        /// <summary>
        /// Builds an ord-to-text map from the default configuration's enumeration with the given
        /// id; it is empty without a default configuration, while a missing enumeration or a
        /// repeated ord throws.
        /// </summary>
        private Dictionary<int, string> getEnumTypesOfTime(string idEnum)
        {
            var enums = new Dictionary<int, string>();            
            if (Parameters.DefaultConfiguration != null)
            {
                var weekdayKind = Parameters.DefaultConfiguration.SCLObject.Configuration.DataTypeTemplates.EnumType.FirstOrDefault(o => o.id == idEnum);
                foreach (tEnumVal type in weekdayKind.EnumVal)
                {
                    enums.Add(Convert.ToInt32(type.ord), type.Value);
                }
            }
            return enums;
        }

        /// <summary>
        /// Builds one report section with three field groups: time source, time zone and daylight
        /// saving. It first reloads both setting paths from the configuration, so property values
        /// are replaced by the stored ones, and any error is logged and yields an empty list.
        /// </summary>
        public List<PDFSection> LoadPDFSection()
        {
            var pDfConfigs = new List<PDFSection>();
            var pDfConfig = new PDFSection();
            var values = new Dictionary<string, string>();
            var pDfFields = new PDFFields();
            try
            {                                
                pDfConfig.Fields = new List<PDFFields>();
                LoadTimeSource();
                // A TimeSource outside 0 to 2 gives a group with no entries.
                switch (TimeSource)
                {
                    case 0:
                        values.Add(Resources.Source, "IRIG-B");
                        // Values carry a unit and a trailing space, e.g. "30s ".
                        values.Add(Resources.Holdover_Time, string.Format("{0}{1} ", HoldoverTime, "s"));
                        break;
                    case 1:
                        values.Add(Resources.Source, "PTP");
                        values.Add(Resources.Holdover_Time, string.Format("{0}{1} ", HoldoverTime, "s"));
                        // Indexing the item-source dictionaries throws for a stored value with no
                        // entry, which ends the whole report section.
                        values.Add(Resources.Network_Interface, GetNetworkInterfaceItemSource()[NetworkInterface]);
                        values.Add(Resources.Profile, GetProfileItemSource()[Profile]);
                        values.Add(Resources.Domain_Number, DomainNumber.ToString());
                        values.Add(Resources.Network_Protocol, GetNetworkProtocolItemSource()[NetworkProtocol]);
                        values.Add(Resources.VLAN, VLAN? Components.LanguageResources.Properties.Resources.Enabled: Resources.Disabled);
                        if (VLAN)
                        {
                            // The ID text is shown with the result of ConvertToHexa in
                            // parentheses.
                            values.Add(Resources.VLAN_ID, string.Format("{0} ({1})", ID, Components.Base.Util.Utility.ConvertToHexa(ID)));
                            values.Add(Resources.Priority, Priority);
                        }
                        values.Add(Resources.Operation_Mode, GetOperationModeItemSource()[OperationMode]);
                        values.Add(Resources.Delay_Mechanism, GetDelayMechanismItemSource()[DelayMechanism]);
                        values.Add(Resources.Grandmaster_Priority, string.Format("#1 : {0} - #2 : {1} ", GrandmasterPriority1, GrandmasterPriority2));
                        values.Add(Resources.Announce_Receipt_Timeout, string.Format("{0}{1} ", AnnounceReceiptTimeout, "s"));
                        break;
                    case 2:
                        values.Add(Resources.Source, Resources.Internal_Clock);
                        break;
                }
                pDfFields.TextFields = values;
                pDfFields.TitleFields = Resources.Time_Source;
                pDfConfig.Fields.Add(pDfFields);

                pDfFields = new PDFFields();
                values = new Dictionary<string, string>();
                LoadLocalTimeSettings();
                if (AutoTimeZone)
                {
                    values.Add(Components.LanguageResources.Properties.Resources.Mode, Resources.Auto_IRIG_B_with_extensions_or_PTP);
                }
                else
                {
                    // For an offset of -210 minutes this shows the Manual text followed by "-3h
                    // 30m ".
                    values.Add(Components.LanguageResources.Properties.Resources.Mode, string.Format("{0} {1}{2} {3}{4} ", Resources.Manual, ManualTimeZoneValue, "h", ManualTimeZoneMinutesValue, "m"));
                }
                pDfFields.TitleFields = Resources.Timezone;
                pDfFields.TextFields = values;
                pDfConfig.Fields.Add(pDfFields);

                pDfFields = new PDFFields();
                values = new Dictionary<string, string>();
                if (ManualDst)
                {
                    values.Add(Components.LanguageResources.Properties.Resources.Mode, Resources.Manual);
                    // D2 pads each number to two digits, so 7 and 5 print as 07:05; the weekday
                    // and month enumeration text serves as a resource key for the displayed name.
                    values.Add(Resources.Start, String.Format("{0,0:D2}:{1,0:D2} - {2} {3} {4}",
                                    StartHour, StartMinute, GetWeeksOfMonth()[StartWeek], Resources.ResourceManager.GetString(daysOfWeek[StartDayOfWeek]), Resources.ResourceManager.GetString(monthsOfYear[StartMonth])));
                    values.Add(Resources.Ends, String.Format("{0,0:D2}:{1,0:D2} - {2} {3} {4}",
                                    EndHour, EndMinute, GetWeeksOfMonth()[EndWeek], Resources.ResourceManager.GetString(daysOfWeek[EndDayOfWeek]), Resources.ResourceManager.GetString(monthsOfYear[EndMonth])));
                }
                else
                {
                    // Non-manual modes show only whether daylight saving is automatic or disabled.
                    values.Add(Components.LanguageResources.Properties.Resources.Mode, AutoDst ? Resources.Auto_IRIG_B_with_extensions_or_PTP : Resources.Disabled);
                }
                pDfFields.TextFields = values;
                pDfFields.TitleFields = Resources.Daylight_saving_time;
                pDfConfig.Fields.Add(pDfFields);
                pDfConfigs.Add(pDfConfig);
            }
            catch (Exception e)
            {
                logger.ErrorException("Error loading the Synchronization section to the configuration report.", e);
            }
            return pDfConfigs;
        }

        #endregion
    }
}
