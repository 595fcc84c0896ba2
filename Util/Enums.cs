/*
 * Declares the shared enumerations of the DR60Configurator.Util namespace: connection protocols,
 * operation results, tab kinds, matrix cell states, measurement, measure and recorder kinds, timer
 * modes, window kinds and equation pre-filters. Every enum except FilterType lists its distinct
 * values first and then alias names that reuse those values. An alias and its target are therefore
 * the same number: they compare equal, cannot both be case labels in one switch, and Enum.ToString
 * on such a value may return either name. Values are implicit, counting from 0, in
 * CommunicationProtocol, DR60Result, InnerTabType.Val and MatrixStatus, so inserting or reordering
 * members there renumbers every later member. The other enums give explicit numbers.
 */
namespace DR60Configurator.Util
{
    /// <summary>
    /// Ethernet is 0 and Serial is 1, so an unassigned CommunicationProtocol field reads as
    /// Ethernet. SSH, TCP and TCP_IP all equal Ethernet, so a check for Ethernet also matches them,
    /// and Serial is the only other value.
    /// </summary>
    public enum CommunicationProtocol
    {
        Ethernet,
        Serial,
        // Names used by callers, aliases of the members above.
        SSH = Ethernet,
        TCP = Ethernet,
        TCP_IP = Ethernet
    }

    /// <summary>
    /// RESULT_OK is 0, so default(DR60Result) or an unassigned result field reads as success. The
    /// numbers count up one per member in order, which makes RESULT_MATCH_CONFIG_NOK equal to 28.
    /// </summary>
    public enum DR60Result
    {
        RESULT_OK,
        RESULT_NOK,
        RESULT_DISCONNECTED,
        RESULT_AUTHENTICATION_FAIL,
        RESULT_PASSWORD_EXPIRED,
        RESULT_INVALID_MODEL,
        RESULT_INVALID_VERSION,
        RESULT_INVALID_FILE,
        RESULT_INVALID_EQUIPMENT_INFO,
        RESULT_INVALID_DATASET_CONFIGURATION,
        RESULT_INCOMPATIBLE_FIRMWARE_VERSION,
        RESULT_READ_INFO_NOK,
        RESULT_READ_LICENSE_NOK,
        /// <summary>
        /// RESULT_READ_CFG_NOK, RESULT_INVALID_DOWNGRADE, RESULT_INVALID_CRC,
        /// RESULT_INVALID_MAC_ADDRESS and both revision results have no alias below, so callers can
        /// reach them only by these names.
        /// </summary>
        RESULT_READ_CFG_NOK,
        RESULT_INVALID_LOG_RECORD_FORMAT,
        RESULT_INVALID_DOWNGRADE,
        RESULT_BACKUP_CFG_NOK,
        RESULT_BACKUP_LOG_NOK,
        RESULT_UPDATE_CONFIG_NOK,
        RESULT_INVALID_CRC,
        RESULT_INVALID_SERIAL_NUMBER,
        RESULT_INVALID_MAC_ADDRESS,
        RESULT_INVALID_HW_REVISION,
        RESULT_INVALID_FW_REVISION,
        RESULT_INVALID_FILE_EXTRACTION,
        RESULT_RESTORING_CONFIG,
        RESULT_PROCESSING_CONFIG,
        RESULT_ERROR_CONFIG_STATUS,
        RESULT_MATCH_CONFIG_NOK,
        // Results with no RESULT_ member.
        EMPTY_LOG,
        CommunicationDifferent,
        // Names used by callers, aliases of the members above.
        OK = RESULT_OK,
        Ok = RESULT_OK,
        SUCCESS = RESULT_OK,
        Success = RESULT_OK,
        Successful = RESULT_OK,
        ERROR = RESULT_NOK,
        Error = RESULT_NOK,
        Fail = RESULT_NOK,
        COMUNICATION_ERROR = RESULT_NOK,
        NO_CONNECTION_ERROR = RESULT_NOK,
        COULD_NOT_MATCH_MD5 = RESULT_NOK,
        CONNECTION_ERROR = RESULT_DISCONNECTED,
        DEVICE_NOT_FOUND = RESULT_DISCONNECTED,
        DeviceIsNotConnected = RESULT_DISCONNECTED,
        CommunicationFailed = RESULT_DISCONNECTED,
        ERROR_CONNECTION_FAIL = RESULT_DISCONNECTED,
        FailConnection = RESULT_DISCONNECTED,
        ErrorOpenConnection = RESULT_DISCONNECTED,
        USER_NOT_FOUND = RESULT_AUTHENTICATION_FAIL,
        INVALID_PASSWORD = RESULT_AUTHENTICATION_FAIL,
        LOGIN_INCORRECT = RESULT_AUTHENTICATION_FAIL,
        AuthenticationFail = RESULT_AUTHENTICATION_FAIL,
        AuthenticationFailed = RESULT_AUTHENTICATION_FAIL,
        ERROR_AUTHENTICATION = RESULT_AUTHENTICATION_FAIL,
        ErrorInvalidLoginOrPasswordOrUserExpired = RESULT_AUTHENTICATION_FAIL,
        CANCELED = RESULT_AUTHENTICATION_FAIL,
        CommunicationPasswordExpired = RESULT_PASSWORD_EXPIRED,
        PasswordExpired = RESULT_PASSWORD_EXPIRED,
        ErrorPasswordExpired = RESULT_PASSWORD_EXPIRED,
        ERROR_CONNECTION_ABORTED = RESULT_PASSWORD_EXPIRED,
        WRONG_MODEL = RESULT_INVALID_MODEL,
        ConfigDifferent = RESULT_INVALID_MODEL,
        ERROR_WRONG_EQUIPMENT_MODEL = RESULT_INVALID_MODEL,
        InvalidModel = RESULT_INVALID_MODEL,
        ConfigurationVersionNotSupported = RESULT_INVALID_VERSION,
        ERROR_UNSUPPORTED_SOFTWARE_VERSION = RESULT_INVALID_VERSION,
        InvalidOperation = RESULT_INVALID_VERSION,
        CONFIGURATION_INVALID = RESULT_INVALID_FILE,
        INVALID = RESULT_INVALID_FILE,
        ConfigurationFailedDueToInvalidFile = RESULT_INVALID_FILE,
        ERROR_INVALID_CFG = RESULT_INVALID_FILE,
        FailAuthentication = RESULT_INVALID_FILE,
        CompareStatusNotReady = RESULT_INVALID_EQUIPMENT_INFO,
        InvalidDatasetReference = RESULT_INVALID_DATASET_CONFIGURATION,
        ERROR_UNSUPPORTED_FIRMWARE_VERSION = RESULT_INCOMPATIBLE_FIRMWARE_VERSION,
        FailDriver = RESULT_INCOMPATIBLE_FIRMWARE_VERSION,
        ErrorCommunication = RESULT_READ_INFO_NOK,
        UnableToReadInfoFromDevice = RESULT_READ_INFO_NOK,
        UNABLE_TO_READ_INFO_FROM_DEVICE = RESULT_READ_INFO_NOK,
        ERROR_READ_INFO = RESULT_READ_INFO_NOK,
        FailReadInfo = RESULT_READ_INFO_NOK,
        ErrorDeviceInformation = RESULT_READ_INFO_NOK,
        FileError = RESULT_READ_LICENSE_NOK,
        FailReadingFiles = RESULT_READ_LICENSE_NOK,
        Fatal = RESULT_INVALID_LOG_RECORD_FORMAT,
        ERROR_SIZE = RESULT_INVALID_LOG_RECORD_FORMAT,
        Failure = EMPTY_LOG,
        BACKUP_FAIL = RESULT_BACKUP_CFG_NOK,
        ERROR_BACKUP_CFG = RESULT_BACKUP_CFG_NOK,
        FailMakeBackup = RESULT_BACKUP_CFG_NOK,
        ERROR_BACKUP_LOG = RESULT_BACKUP_LOG_NOK,
        TransferConfigurationFail = RESULT_UPDATE_CONFIG_NOK,
        ERROR_WRITING_FILE = RESULT_UPDATE_CONFIG_NOK,
        FailSendConfig = RESULT_UPDATE_CONFIG_NOK,
        InvalidSerialNumber = RESULT_INVALID_SERIAL_NUMBER,
        ERROR_FW_NOT_EXTRACTED = RESULT_INVALID_FILE_EXTRACTION,
        ConfigurationFailed = RESULT_RESTORING_CONFIG,
        DeviceNotReady = RESULT_PROCESSING_CONFIG,
        CheckConfigStatusFailed = RESULT_ERROR_CONFIG_STATUS,
        COULD_NOT_MATCH = RESULT_MATCH_CONFIG_NOK,
        ConfigurationDifferent = RESULT_MATCH_CONFIG_NOK
    }

    /// <summary>
    /// Being static, the class cannot be instantiated and only scopes the nested enum, so values
    /// are written as InnerTabType.Val.Dataset and similar.
    /// </summary>
    public static class InnerTabType
    {
        /// <summary>
        /// Members run from AnalogChannels at 0 to Unknown at 19. Default is an alias of Unknown,
        /// so default(Val) is AnalogChannels and not the member named Default.
        /// </summary>
        public enum Val
        {
            AnalogChannels,
            AnalogCircuits,
            BinaryInputs,
            Communication,
            ConfigurationHistory,
            Dataset,
            DNP3,
            Equations,
            GooseInputs,
            GoosePublisher,
            GooseSubscriber,
            LogicMatrix,
            PhysicalDevice,
            PMU,
            Recorder,
            ReportControlBlock,
            Synchronization,
            Thresholds,
            TransducerChannels,
            Unknown,
            // Names used by callers, aliases of the members above.
            Default = Unknown,
            CommunicationTab = Communication,
            DatasetTab = Dataset,
            GOOSEPublisherTab = GoosePublisher,
            GOOSESubscriberTab = GooseSubscriber,
            ReportControlBlockTab = ReportControlBlock,
            PMUCommunicationTab = PMU,
            DNP3Tab = DNP3,
            PHYSICAL_DEVICE_LPHD = PhysicalDevice,
            CONFIG_DIFFERENCES = ConfigurationHistory,
            RecordingTab = Recorder,
            SynchronizationTab = Synchronization,
            ThresholdsTab = Thresholds,
            EquationsTab = Equations,
            LogicMatrixTab = LogicMatrix,
        }
    }

    /// <summary>
    /// Enabled is 0 and is the default, Disabled is 1, RecorderDisabled is 2 and Mixed is 3. The
    /// alias names differ only by case from their targets in one place: DISABLED equals
    /// RecorderDisabled (2), while OFF and Unchecked equal Disabled (1), so DISABLED and Disabled
    /// are not the same value.
    /// </summary>
    public enum MatrixStatus
    {
        Enabled,
        Disabled,
        RecorderDisabled,
        // Summary of a group whose cells differ.
        Mixed,
        // Names used by callers, aliases of the members above.
        ON = Enabled,
        OFF = Disabled,
        DISABLED = RecorderDisabled,
        CheckedAll = Enabled,
        Unchecked = Disabled,
    }

    /// <summary>
    /// Numbering starts at 1 and NONE is 12. The value 0, which is default(MeasurementsType), has
    /// no name, so it is not NONE and Enum.IsDefined returns false for it.
    /// </summary>
    public enum MeasurementsType
    {
        MHAI = 1,
        MHAN = 2,
        MMXN = 3,
        MMXU = 4,
        MSQI = 5,
        PPMU = 6,
        MPMU = 7,
        MIN_STATISTICS = 8,
        MAX_STATISTICS = 9,
        AVG_STATISTICS = 10,
        RFLO = 11,
        NONE = 12,
        // Names used by callers, aliases of the members above. Each advanced circuits row type
        // is the type of the node it enables: the circuit's own MMXU/MMXN, its MSQI, MHAI or
        // MHAN, a M or P class PMU (prefix M or P), a MIN/MAX/AVG statistics node or a RFLO.
        V_I_Power_Frequency = MMXU,
        PhasorMagnitudeAngleWithInstances = MMXU,
        V_I_Power_Frequency_Swing = MMXN,
        PhasorMagnitude = MMXN,
        Symmetrical_Components = MSQI,
        PhasorMagnitudeAngle = MSQI,
        THD_nth_Harmonic = MHAI,
        HarmonicsAndInterharmonics = MHAI,
        THD_Fundamental = MHAN,
        Harmonics = MHAN,
        PMU_P = PPMU,
        PMU_MMXU = PPMU,
        V_I_Power_Frequency_12_60 = PPMU,
        NegativeSequence = PPMU,
        PMU_M = MPMU,
        PMU_MMXN = MPMU,
        M = MPMU,
        V_I_Power_Frequency_10_30 = MPMU,
        PositiveSequence = MPMU,
        Min = MIN_STATISTICS,
        TransientValues = MIN_STATISTICS,
        Max = MAX_STATISTICS,
        TransientRMS = MAX_STATISTICS,
        Avg = AVG_STATISTICS,
        RMSValues = AVG_STATISTICS,
        FaultLocator = RFLO,
        Fault_Locator = RFLO,
        IFL = RFLO
    }

    /// <summary>
    /// Numbering runs from 1 to 7, so default(MeasuresType) is the unnamed 0. Enum.Parse accepts
    /// any alias name, so parsing "RMS" or "CompBasic" yields Basic, which is 2.
    /// </summary>
    public enum MeasuresType
    {
        Fundamental = 1,
        Basic = 2,
        Derivative = 3,
        SinglePhase = 4,
        SinglePhaseDerivative = 5,
        Others = 6,
        Transducer = 7,
        // Names used by callers, aliases of the members above.
        FUNDAMENTAL = Fundamental,
        FUND = Fundamental,
        FundamentalMeasures = Fundamental,
        CompFund = Fundamental,
        BASIC = Basic,
        RMS = Basic,
        BasicMeasures = Basic,
        CompBasic = Basic,
        DERIVATIVE = Derivative,
        DERIVAD = Derivative,
        DERIVED = Derivative,
        DerivativeMeasures = Derivative,
        SINGLEPHASE = SinglePhase,
        SINGLE_PHASE = SinglePhase,
        SINGLE = SinglePhase,
        SINGLEPHASEDERIVATIVE = SinglePhaseDerivative,
        SINGLE_PHASE_DERIVATIVE = SinglePhaseDerivative,
        SINGLE_DERIVED = SinglePhaseDerivative,
        OTHERS = Others,
        OTHER = Others,
        OtherMeasures = Others,
        CompOthers = Others,
        TRANSDUCER = Transducer
    }

    /// <summary>
    /// Numbering runs from 1 to 5, and 0 is unnamed. Several aliases fold into one kind: parsing
    /// "TR40", "STC" or "TREND_RECORDER" gives Trend (5), and "Oscillography" or "TRC" gives
    /// Disturbance (2).
    /// </summary>
    public enum RecorderType
    {
        Waveform = 1,
        Disturbance = 2,
        ContinuousDisturbance = 3,
        SOE = 4,
        Trend = 5,
        // Names used by callers, aliases of the members above.
        WAVEFORM = Waveform,
        WaveForm = Waveform,
        FAULT_REC = Waveform,
        DigitalRecorder1 = Waveform,
        DisturbanceRecorder = Disturbance,
        Oscillography = Disturbance,
        TRC = Disturbance,
        Event = Disturbance,
        Fault = Disturbance,
        DR60 = Disturbance,
        Disturbance_Data = ContinuousDisturbance,
        ContinuousWaveform = ContinuousDisturbance,
        CRC = ContinuousDisturbance,
        Continuous = ContinuousDisturbance,
        QR40 = ContinuousDisturbance,
        Soe = SOE,
        TREND = Trend,
        TREND_RECORDER = Trend,
        DR60_RECORDER_TREND = Trend,
        STC = Trend,
        TR40 = Trend
    }

    /// <summary>
    /// ON is explicitly 0, so an unassigned TimerType reads as ON. ONOFF (2) is its own value, not
    /// a combination of ON and OFF.
    /// </summary>
    public enum TimerType
    {
        ON = 0,
        OFF = 1,
        ONOFF = 2,
        // Names used by callers, aliases of the members above.
        On = ON,
        TON = ON,
        Off = OFF,
        TOFF = OFF,
        OnOff = ONOFF,
        ON_OFF = ONOFF,
        TONOFF = ONOFF
    }

    /// <summary>
    /// Numbering runs from 1 to 3, so 0 is unnamed. Connect, LOGIN and Mini_Open_Connection all
    /// equal Authentication (3), so opening any of them selects the same window kind.
    /// </summary>
    public enum WindowType
    {
        Log = 1,
        AdminTools = 2,
        Authentication = 3,
        // Names used by callers, aliases of the members above.
        ADMIN = AdminTools,
        ADMINISTRATIVE_TOOLS = AdminTools,
        AUTHENTICATION = Authentication,
        UserAuthentication = Authentication,
        LOGIN = Authentication,
        Connect = Authentication,
        Mini_Open_Connection = Authentication
    }

    /// <summary>
    /// Pre-filter of the equation operands; the value is the key of the pre-filter list.
    /// </summary>
    public enum FilterType
    {
        /// <summary>
        /// Custom is 0 and is the only named member, so default(FilterType) is Custom. Any other
        /// list key cast to FilterType has no name, Enum.IsDefined returns false for it, and
        /// ToString returns its digits.
        /// </summary>
        Custom = 0
    }
}
