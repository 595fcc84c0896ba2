/*
 * Edits the device's synchronization settings: the time source with its PTP parameters, plus
 * timezone and daylight-saving rules, exposed as bindable properties over two Synchronization
 * model objects. Load fills both models from stored settings, works out the PTP panel state and
 * then announces every property so a bound view refreshes. Changing TimeSource, Profile,
 * NetworkProtocol or VLAN raises notices for the dependent enabled flags. Several of those flag
 * getters write profile-specific values into the model as a side effect when they are read.
 * OkClick validates and saves both models and ends the edit, or shows the error and asks the view
 * to focus the field named by the exception.
 */
using Components.Base.ViewModel;
using DR60Configurator.Model;
using DR60Configurator.Util;
using DR60Configurator.Util.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using Services;
using Extra = DR60Configurator.Extra;
using Communication = Components.Communication.Model.Communication;
using NetworkRedundancyType = Components.Communication.Util.NetworkRedundancyType;
using Utility = Components.Base.Util.Utility;
using Model = DR60Configurator.Model;
using Util = DR60Configurator.Util;

namespace DR60Configurator.ViewModel
{
    public class SynchronizationViewModel : ControlViewModelBase
    {
        /// <summary>
        /// Backing model for the time-source and PTP properties; Load and OkClick load, validate
        /// and save it only through its time-source methods.
        /// </summary>
        Synchronization TSource = new Synchronization();
        /// <summary>
        /// A second, separate instance that holds the timezone and daylight-saving properties and
        /// is handled only through the local-time methods.
        /// </summary>
        Synchronization LocalTime = new Synchronization();

        /// <summary>
        /// Written only through the private PanelPTPEnabled setter, which also seeds default ID and
        /// Priority values.
        /// </summary>
        private bool panelPTPEnabled;

        public string SynchronizationLabel { get { return Resources.Synchronization; } }
        public string TimeSourceLabel { get { return Resources.Time_Source; } }
        public string HoldoverTimeLabel { get { return Resources.Holdover_Time; } }
        public string ProfileLabel { get { return Resources.Profile; } }
        public string NetworkInterfaceLabel { get { return Resources.Network_Interface; } }
        public string DomainNumberLabel { get { return Resources.Domain_Number; } }
        public string NetworkProtocolLabel { get { return Resources.Network_Protocol; } }
        public string VLANLabel { get { return Resources.VLAN; } }
        public string IDLabel { get { return Resources.ID; } }
        public string PriorityLabel { get { return Resources.Priority; } }
        public string OperationModeLabel { get { return Resources.Operation_Mode; } }
        public string DelayMechanismLabel { get { return Resources.Delay_Mechanism; } }
        public string GrandmasterPriorityLabel { get { return Resources.Grandmaster_Priority; } }
        public string AnnounceReceiptTimeoutLabel { get { return Resources.Announce_Receipt_Timeout; } }
        public string SecondsUnitLabel { get { return "s"; } }
        public string TimezoneLabel { get { return Resources.Timezone; } }
        public string AutoLabel { get { return Resources.Auto_IRIG_B_with_extensions_or_PTP; } }
        public string ManualLabel { get { return Resources.Manual; } }
        public string DaylightSavingTimeLabel { get { return Resources.Daylight_saving_time; } }
        public string DisabledLabel { get { return Resources.Disabled; } }
        public string StartLabel { get { return Resources.Start; } }
        public string EndsLabel { get { return Resources.Ends; } }
        public string HourUnit { get { return Resources.Hour_Unit; } }
        public string MinuteUnit { get { return Resources.Minute_Unit; } }

        public Dictionary<int, string> TimeSourceItemSource
        {
            get
            {
                // When the BSE device of the active configuration reports Failover redundancy, key
                // 1 is removed before the list reaches the view.
                var source = Model.Synchronization.GetTimeSourceItemSource();
                if(Communication.GetNetworkRedundancy(Model.Parameters.ActiveConfiguration.GetLDevice("BSE"), Model.Parameters.ActiveConfiguration.SCLObject) == NetworkRedundancyType.Failover)
                {
                    source.Remove(1);
                }

                return source;
            }
        }
        public Dictionary<int, string> ProfileItemSource { get { return Model.Synchronization.GetProfileItemSource(); } }
        public Dictionary<int, string> NetworkInterfaceItemSource { get { return Model.Synchronization.GetNetworkInterfaceItemSource(); } }
        public Dictionary<int, string> NetworkProtocolItemSource { get { return Model.Synchronization.GetNetworkProtocolItemSource(); } }
        public Dictionary<int, string> OperationModeItemSource { get { return Model.Synchronization.GetOperationModeItemSource(); } }
        public Dictionary<int, string> DelayMechanismItemSource { get { return Model.Synchronization.GetDelayMechanismItemSource(); } }
        /// <summary>
        /// Domain numbers offered are 0 through 3, because Range(0, 4) yields four values starting
        /// at 0.
        /// </summary>
        public List<int> DomainNumberItemSource { get { return Enumerable.Range(0, 4).ToList(); } }
        public List<int> HourItemSource { get { return Utility.HourItemsSource(); } }
        public List<int> MinuteItemSource { get { return Utility.MinuteItemsSource(); } }
        public Dictionary<int, string> ManualTimeZoneItemSource { get { return Constants.TimeZones; } }
        public Dictionary<int, string> ManualTimeZoneMinutesItemSource { get { return Constants.TimeZoneMinutes; } }
        public Dictionary<int, string> WeekItemSource { get { return Model.Synchronization.GetWeeksOfMonth(); } }
        public Dictionary<int, string> DayOfWeekItemSource { get { return Model.Synchronization.GetDaysOfWeek(); } }
        public Dictionary<int, string> MonthItemSource { get { return Model.Synchronization.GetMonthsOfYear(); } }

        public string IDTooltip { get { return Extra.Utility.GetVlanIDTooltip(); } }
        /// <summary>
        /// Range hints shown as text: holdover "5 - 60" and, below, priority "0 - 7".
        /// </summary>
        public string HoldoverTimeTooltip { get { return string.Format("{0} - {1}", 5, 60); } }
        public string PriorityTooltip { get { return string.Format("{0} - {1}", 0, 7); } }
        /// <summary>
        /// Assigned only by GrandMasterPriorityEnabled for the SMPTE profile and raised there; for
        /// every other profile it stays null.
        /// </summary>
        public string GrandmasterPriorityTooltip { get; private set; }
        /// <summary>
        /// Assigned only by AnnounceReceiptTimeoutEnabled, with a different text per profile.
        /// </summary>
        public string AnnounceReceiptTimeoutTooltip { get; private set; }

        /// <summary>
        /// False only when the time source is the internal clock; the TimeSource setter raises this
        /// notice after each change.
        /// </summary>
        public bool HoldoverEnabled { get { return !(TimeSource == (int)Model.Parameters.TimeProtocolType.INTERNAL_CLOCK); } }
        public bool DomainNumberEnabled
        {
            get
            {
                // Reading this flag has a side effect: for the IEC 61850-9-3 profile it forces
                // DomainNumber to 0 and announces it, so the field is both disabled and reset.
                if (Profile == (int)Model.Parameters.NetworkProfileType.IEC_61850_9_3)
                {
                    DomainNumber = 0;
                    RaisePropertyChanged("DomainNumber");
                    return false;
                }
                return true;
            }
        }

        public bool NetworkProtocolEnabled
        {
            get
            {
                // For the power utility profile the getter pins NetworkProtocol to 1 and disables
                // the field; the NetworkProtocol setter then raises VLANEnabled, which evaluates
                // to true because 1 == 1.
                if (Profile == (int)Model.Parameters.NetworkProfileType.POWER_UTILITY_PROFILE)
                {
                    NetworkProtocol = 1;
                    RaisePropertyChanged("NetworkProtocol");
                    return false;
                }
                return true;
            }
        }
        /// <summary>
        /// Typed bool? but never null here; VLAN options are offered only when NetworkProtocol is
        /// 1, and VLANParamsEnabled then follows the VLAN checkbox.
        /// </summary>
        public bool? VLANEnabled { get { return NetworkProtocol == 1; } }
        public bool? VLANParamsEnabled { get { return VLAN; } }

        public bool OperationModeEnabled
        {
            get
            {
                // The power utility profile forces OperationMode to 0 and locks it.
                if (Profile == (int)Model.Parameters.NetworkProfileType.POWER_UTILITY_PROFILE)
                {
                    OperationMode = 0;
                    RaisePropertyChanged("OperationMode");
                    return false;
                }
                return true;
            }
        }

        public bool DelayMechanismEnabled
        {
            get
            {
                // The power utility profile forces DelayMechanism to 1 and locks it.
                if (Profile == (int)Model.Parameters.NetworkProfileType.POWER_UTILITY_PROFILE)
                {
                    DelayMechanism = 1;
                    RaisePropertyChanged("DelayMechanism");
                    return false;
                }
                return true;
            }
        }

        public bool GrandMasterPriorityEnabled
        {
            get
            {
                // Fixed grandmaster priorities per profile: power utility gets 255/255 and IEC
                // 61850-9-3 gets 128/128. SMPTE keeps the user's values, fills only blanks with
                // 128, and is the only profile that sets the tooltip and returns true. Any other
                // profile value leaves both priorities untouched.
                switch (Profile)
                {
                    case (int)Model.Parameters.NetworkProfileType.POWER_UTILITY_PROFILE:
                        GrandmasterPriority1 = 255.ToString();
                        GrandmasterPriority2 = 255.ToString();
                        break;
                    case (int)Model.Parameters.NetworkProfileType.IEC_61850_9_3:
                        GrandmasterPriority1 = "128";
                        GrandmasterPriority2 = "128";
                        break;
                    case (int)Model.Parameters.NetworkProfileType.SMPTE_ST_2059_2:
                        if (string.IsNullOrEmpty(GrandmasterPriority1))
                            GrandmasterPriority1 = "128";
                        if (string.IsNullOrEmpty(GrandmasterPriority2))
                            GrandmasterPriority2 = "128";
                        GrandmasterPriorityTooltip = string.Format("{0} - {1}", 0, 255);
                        break;
                }
                // Raised whichever branch ran, so the view picks up any value forced above.
                RaisePropertyChanged("GrandmasterPriority1");
                RaisePropertyChanged("GrandmasterPriority2");
                RaisePropertyChanged("GrandmasterPriorityTooltip");
                return Profile == (int)Model.Parameters.NetworkProfileType.SMPTE_ST_2059_2;
            }
        }
        public bool AnnounceReceiptTimeoutEnabled
        {
            get
            {
                // Power utility fixes the timeout at 3 and clears the hint. IEC 61850-9-3 shows "2
                // - 10" and SMPTE "2 - 255", and both keep the user's value.
                switch (Profile)
                {
                    case (int)Model.Parameters.NetworkProfileType.POWER_UTILITY_PROFILE:
                        AnnounceReceiptTimeout = "3";
                        AnnounceReceiptTimeoutTooltip = string.Empty;
                        break;
                    case (int)Model.Parameters.NetworkProfileType.IEC_61850_9_3:
                        AnnounceReceiptTimeoutTooltip = string.Format("{0} - {1}", 2, 10);
                        break;
                    case (int)Model.Parameters.NetworkProfileType.SMPTE_ST_2059_2:
                        AnnounceReceiptTimeoutTooltip = string.Format("{0} - {1}", 2, 255);
                        break;
                }
                // A blank timeout becomes 3 for every profile; for example, a new SMPTE setup
                // shows 3 with the hint "2 - 255".
                if (string.IsNullOrEmpty(AnnounceReceiptTimeout))
                    AnnounceReceiptTimeout = "3";
                RaisePropertyChanged("AnnounceReceiptTimeout");
                RaisePropertyChanged("AnnounceReceiptTimeoutTooltip");
                // Editable for every profile except power utility.
                return Profile != (int)Model.Parameters.NetworkProfileType.POWER_UTILITY_PROFILE;
            }
        }
        /// <summary>
        /// Raises no notice of its own; the TimeSource setter and Load raise PanelPTPEnabled after
        /// assigning it.
        /// </summary>
        public bool PanelPTPEnabled
        {
            get
            {
                return panelPTPEnabled;
            }
            private set
            {
                panelPTPEnabled = value;
                // Whatever value is assigned, blank PTP fields are seeded: ID becomes "0x0", which
                // is 0 formatted as hex, and Priority becomes "7". These values therefore exist
                // even while the panel is disabled.
                if (string.IsNullOrEmpty(ID))
                {
                    ID = string.Format("0x{0:X}", 0);
                    RaisePropertyChanged("ID");
                }
                if (string.IsNullOrEmpty(Priority))
                {
                    Priority = 7.ToString();
                    RaisePropertyChanged("Priority");
                }
            }
        }

        public int TimeSource
        {
            get { return TSource.TimeSource; }
            set
            {
                TSource.TimeSource = value;
                // Recomputed from the stored value, so the panel state and the seeded defaults
                // follow the new source before the notices below.
                PanelPTPEnabled = TimeSource == (int)Model.Parameters.TimeProtocolType.PTP;
                RaisePropertyChanged("HoldoverEnabled");
                RaisePropertyChanged("PanelPTPEnabled");
            }
        }
        public string HoldoverTime { get { return TSource.HoldoverTime; } set { TSource.HoldoverTime = value; } }
        public int Profile
        {
            get { return TSource.Profile; }
            set
            {
                // Only the enabled-flag notices are raised here. When the view re-reads those
                // getters, they apply the profile's forced values and raise the value notices
                // themselves.
                TSource.Profile = value;
                RaisePropertyChanged("DomainNumberEnabled");
                RaisePropertyChanged("NetworkProtocolEnabled");
                RaisePropertyChanged("OperationModeEnabled");
                RaisePropertyChanged("DelayMechanismEnabled");
                RaisePropertyChanged("GrandMasterPriorityEnabled");
                RaisePropertyChanged("AnnounceReceiptTimeoutEnabled");
            }
        }
        public int NetworkInterface { get { return TSource.NetworkInterface; } set { TSource.NetworkInterface = value; } }
        public int DomainNumber { get { return TSource.DomainNumber; } set { TSource.DomainNumber = value; } }
        public int NetworkProtocol
        {
            get { return TSource.NetworkProtocol; }
            set
            {
                TSource.NetworkProtocol = value;
                // VLAN availability depends only on NetworkProtocol being 1, so the flag is
                // refreshed here.
                RaisePropertyChanged("VLANEnabled");
            }
        }
        public bool VLAN
        {
            get { return TSource.VLAN; }
            set
            {
                TSource.VLAN = value;
                RaisePropertyChanged("VLANParamsEnabled");
            }
        }
        public string ID { get { return TSource.ID; } set { TSource.ID = value; } }
        public string Priority { get { return TSource.Priority; } set { TSource.Priority = value; } }
        public int OperationMode { get { return TSource.OperationMode; } set { TSource.OperationMode = value; } }
        public int DelayMechanism { get { return TSource.DelayMechanism; } set { TSource.DelayMechanism = value; } }
        public string GrandmasterPriority1 { get { return TSource.GrandmasterPriority1; } set { TSource.GrandmasterPriority1 = value; } }
        public string GrandmasterPriority2 { get { return TSource.GrandmasterPriority2; } set { TSource.GrandmasterPriority2 = value; } }
        public string AnnounceReceiptTimeout { get { return TSource.AnnounceReceiptTimeout; } set { TSource.AnnounceReceiptTimeout = value; } }

        /// <summary>
        /// The local-time properties delegate straight to LocalTime and raise no notices; Load
        /// announces all of them at once.
        /// </summary>
        public bool ManualTimeZone { get { return LocalTime.ManualTimeZone; } set { LocalTime.ManualTimeZone = value; } }
        public bool AutoTimeZone { get { return LocalTime.AutoTimeZone; } set { LocalTime.AutoTimeZone = value; } }
        public int ManualTimeZoneValue { get { return LocalTime.ManualTimeZoneValue; } set { LocalTime.ManualTimeZoneValue = value; } }
        public int ManualTimeZoneMinutesValue { get { return LocalTime.ManualTimeZoneMinutesValue; } set { LocalTime.ManualTimeZoneMinutesValue = value; } }
        public bool DisableDst { get { return LocalTime.DisableDst; } set { LocalTime.DisableDst = value; } }
        public bool AutoDst { get { return LocalTime.AutoDst; } set { LocalTime.AutoDst = value; } }
        public bool ManualDst { get { return LocalTime.ManualDst; } set { LocalTime.ManualDst = value; } }
        public int StartHour { get { return LocalTime.StartHour; } set { LocalTime.StartHour = value; } }
        public int StartMinute { get { return LocalTime.StartMinute; } set { LocalTime.StartMinute = value; } }
        public int StartWeek { get { return LocalTime.StartWeek; } set { LocalTime.StartWeek = value; } }
        public int StartDayOfWeek { get { return LocalTime.StartDayOfWeek; } set { LocalTime.StartDayOfWeek = value; } }
        public int StartMonth { get { return LocalTime.StartMonth; } set { LocalTime.StartMonth = value; } }
        public int EndHour { get { return LocalTime.EndHour; } set { LocalTime.EndHour = value; } }
        public int EndMinute { get { return LocalTime.EndMinute; } set { LocalTime.EndMinute = value; } }
        public int EndWeek { get { return LocalTime.EndWeek; } set { LocalTime.EndWeek = value; } }
        public int EndDayOfWeek { get { return LocalTime.EndDayOfWeek; } set { LocalTime.EndDayOfWeek = value; } }
        public int EndMonth { get { return LocalTime.EndMonth; } set { LocalTime.EndMonth = value; } }

        /// <summary>
        /// Reads both models, then announces item sources, enabled flags, time-source values and
        /// local-time values, in that order. Enabled-flag getters may overwrite values such as
        /// DomainNumber or GrandmasterPriority1, so the plain values are announced after them.
        /// </summary>
        public void Load()
        {
            TSource.LoadTimeSource();
            LocalTime.LoadLocalTimeSettings();
            // Set here as well as in the TimeSource setter, because loading does not go through
            // that setter; this also seeds a blank ID and Priority.
            PanelPTPEnabled = TimeSource == (int)Model.Parameters.TimeProtocolType.PTP;

            RaisePropertyChanged("TimeSourceItemSource");
            RaisePropertyChanged("ProfileItemSource");
            RaisePropertyChanged("NetworkInterfaceItemSource");
            RaisePropertyChanged("NetworkProtocolItemSource");
            RaisePropertyChanged("OperationModeItemSource");
            RaisePropertyChanged("DelayMechanismItemSource");
            RaisePropertyChanged("IDTooltip");
            RaisePropertyChanged("GrandmasterPriorityTooltip");
            RaisePropertyChanged("AnnounceReceiptTimeoutTooltip");


            RaisePropertyChanged("HoldoverEnabled");
            RaisePropertyChanged("DomainNumberEnabled");
            RaisePropertyChanged("NetworkProtocolEnabled");
            RaisePropertyChanged("VLANEnabled");
            RaisePropertyChanged("VLANParamsEnabled");
            RaisePropertyChanged("OperationModeEnabled");
            RaisePropertyChanged("DelayMechanismEnabled");
            RaisePropertyChanged("GrandMasterPriorityEnabled");
            RaisePropertyChanged("AnnounceReceiptTimeoutEnabled");
            RaisePropertyChanged("PanelPTPEnabled");


            RaisePropertyChanged("TimeSource");
            RaisePropertyChanged("HoldoverTime");
            RaisePropertyChanged("Profile");
            RaisePropertyChanged("NetworkInterface");
            RaisePropertyChanged("DomainNumber");
            RaisePropertyChanged("NetworkProtocol");
            RaisePropertyChanged("VLAN");
            RaisePropertyChanged("ID");
            RaisePropertyChanged("Priority");
            RaisePropertyChanged("OperationMode");
            RaisePropertyChanged("DelayMechanism");
            RaisePropertyChanged("GrandmasterPriority1");
            RaisePropertyChanged("GrandmasterPriority2");
            RaisePropertyChanged("AnnounceReceiptTimeout");


            RaisePropertyChanged("ManualTimeZone");
            RaisePropertyChanged("AutoTimeZone");
            RaisePropertyChanged("ManualTimeZoneValue");
            RaisePropertyChanged("ManualTimeZoneMinutesValue");
            RaisePropertyChanged("DisableDst");
            RaisePropertyChanged("AutoDst");
            RaisePropertyChanged("ManualDst");
            RaisePropertyChanged("StartHour");
            RaisePropertyChanged("StartMinute");
            RaisePropertyChanged("StartWeek");
            RaisePropertyChanged("StartDayOfWeek");
            RaisePropertyChanged("StartMonth");
            RaisePropertyChanged("EndHour");
            RaisePropertyChanged("EndMinute");
            RaisePropertyChanged("EndWeek");
            RaisePropertyChanged("EndDayOfWeek");
            RaisePropertyChanged("EndMonth");
        }

        protected override void OkClick()
        {
            try
            {
                // The time source is validated and saved first. If a later local-time step throws,
                // the time-source changes are already saved and RaiseEditEnded is skipped.
                TSource.ValidateTimeSource();
                TSource.SaveTimeSource();

                // Runs before the checks below, which read the AutoTimeZone and ManualDst flags
                // from LocalTime.
                LocalTime.LoadLocalTimeFromDefault();
                // With an automatic timezone, the manual timezone entries are removed before
                // saving.
                if (LocalTime.AutoTimeZone)
                {
                    LocalTime.RemoveTimezoneManual();
                }
                // Manual DST rules are validated only when manual DST is chosen; otherwise they
                // are removed, so disabled or automatic DST is saved without them.
                if (LocalTime.ManualDst)
                {
                    LocalTime.ValidateLocalTimeSettings();
                }
                else
                {
                    LocalTime.RemoveDaylightTimeManual();
                }
                LocalTime.SaveLocalTimeSettings();
                RaiseEditEnded();
            }
            catch (Exception ex)
            {
                // A failure shows its message and leaves the edit open. If the exception carries a
                // ParameterName entry, the view is asked to focus that field.
                GetService<IMessageBoxService>().ShowErrorMessage(ex.Message);
                if (ex.Data.Contains("ParameterName"))
                    RaiseSetFocusRequested(ex.Data["ParameterName"].ToString());
            }
        }
    }
}
