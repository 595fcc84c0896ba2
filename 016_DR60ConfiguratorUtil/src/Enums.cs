namespace DR60Configurator.Util
{
    public enum CommunicationProtocol
    {
        Ethernet,
        Serial
    }

    /// <summary>
    /// RESULT_OK is 0, so an uninitialized or default DR60Result reads as success. Add new members
    /// at the end so existing members keep their numbers.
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
        RESULT_MATCH_CONFIG_NOK
    }

    public static class InnerTabType
    {
        /// <summary>
        /// The default value is AnalogChannels, not Unknown. Unknown is last, so a tab added after
        /// it would move its number.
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
        }
    }

    public enum MatrixStatus
    {
        Enabled,
        Disabled,
        RecorderDisabled,
    }

    /// <summary>
    /// Numbering starts at 1, so default(MeasurementsType) is 0, which has no named member. Unnamed
    /// values are the ones to check for.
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
        NONE = 12
    }

    public enum MeasuresType
    {
        Fundamental = 1,
        Basic = 2,
        Derivative = 3,
        SinglePhase = 4,
        SinglePhaseDerivative = 5,
        Others = 6,
        Transducer = 7
    }

    /// <summary>
    /// Numbering starts at 1, so 0 means no recorder kind is set.
    /// </summary>
    public enum RecorderType
    {
        Waveform = 1,
        Disturbance = 2,
        ContinuousDisturbance = 3,
        SOE = 4,
        Trend = 5
    }

    /// <summary>
    /// ON is 0, so an unset TimerType reads as ON.
    /// </summary>
    public enum TimerType
    {
        ON = 0,
        OFF = 1,
        ONOFF = 2
    }

    /// <summary>
    /// Numbering starts at 1, so 0 means no window kind is set.
    /// </summary>
    public enum WindowType
    {
        Log = 1,
        AdminTools = 2,
        Authentication = 3
    }
}
