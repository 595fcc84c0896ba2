using System;

namespace Components.ConfigurationHistory.Objects
{
    /// <summary>
    /// This public class defines the Object that store ConfigurationHistoryObject 
    /// Data.
    /// </summary>
    public class ConfigurationHistoryObject
    {
        /// <summary>
        /// Gets or sets the Version of the SCL at the time of the Revision.
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// Gets or sets the Date when the change was made.
        /// </summary>
        public string When { get; set; }

        /// <summary>
        /// Gets or sets the Description of the change.
        /// </summary>
        public string What { get; set; }

        /// <summary>
        /// Gets or sets the User who made this change.
        /// </summary>
        /// <value>
        /// The Who.
        /// </value>
        public string Who { get; set; }
    }
}
