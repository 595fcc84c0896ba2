/*
 * Numeric limits the report control block view model uses to check integrity period, buffer time
 * and instance count, to build its range tooltips and to cap the message name length.
 */
namespace Components.ReportControlBlock.Util
{
    public class Constants
    {
        public const int REPORT_CONTROL_MIN_INTEGRIT_PERIOD = 1000;
        public const int REPORT_CONTROL_MAX_INTEGRIT_PERIOD = 3600000;
        public const int REPORT_CONTROL_MIN_BUFFER_TIME = 1;
        public const int REPORT_CONTROL_MAX_BUFFER_TIME = 3600000;

        public const int REPORT_CONTROL_MIN_INSTANCES = 1;

        public const int MAX_LENGTH_MESSAGE_NAME = 32;
    }
}
