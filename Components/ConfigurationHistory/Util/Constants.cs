namespace Components.ConfigurationHistory.Util
{
    /// <summary>
    /// This is a public class which provides static constants used
    /// within the Configuration History component.
    /// </summary>
    public class Constants
    {
        /// <summary>
        /// Dates are stored and parsed with the invariant culture in this fixed month-first 24-hour
        /// form, e.g. "03/14/2021 17:30:00".
        /// </summary>
        public static readonly string DATETIME_FORMAT = "MM/dd/yyyy HH:mm:ss";
    }
}
