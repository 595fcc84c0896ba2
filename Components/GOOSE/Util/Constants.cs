using System;

namespace Components.GOOSE.Util
{
    /// <summary>
    /// Class for coding customized constant values. 
    /// </summary>
    public class Constants
    {
        /// <summary>
        /// Private Section references GOOSE name
        /// </summary>
        public const string PRIVATE_GOOSE_REFERENCES = "REASON_GOOSE_REFERENCES";

        /// <summary>
        /// Private Secition GOOSE inputs name
        /// </summary>
        public const string PRIVATE_GOOSE_INPUTS = "REASON_GOOSE_INPUTS";

        /// <summary>
        /// Goose string prefix
        /// </summary>
        public const string PREFIX_GOOSE = "GOOSE";

        /// <summary>
        /// Default MAC Address
        /// </summary>
        public const string DEFAULT_MAC_ADDRESS = "00-00-00-00-00-00";

        /// <summary>
        /// Goose Application id minimum value
        /// </summary>
        public const Int32 GOOSE_APP_ID_DECIMAL_MIN = 0;
        /// <summary>
        /// Goose Application id maximum value
        /// </summary>
        public const Int32 GOOSE_APP_ID_DECIMAL_MAX = 16383;

        /// <summary>
        /// Default priority for GSE Control
        /// </summary>
        public const int GSECONTROL_DEFAULT_VLAN_PRIORITY = 4;
        /// <summary>
        /// Default read live time for GSE Control
        /// </summary>
        public const int GSECONTROL_DEFAUL_MAX_TIME = 1000;

        /// <summary>
        /// MU320 Model name
        /// </summary>
        public const string MU320_MODEL = "MU320";

        /// <summary>
        /// DR60 Model name
        /// </summary>
        public const string DR60_MODEL = "DR60";

        /// <summary>
        /// Default name for SubNetwork
        /// </summary>
        public const string SUBNETWORK_NAME_DEFAULT = "W01";

        /// <summary>
        /// FCDA string format with attribute doName
        /// </summary>
        public const string FCDA_FORMAT_WITH_DONAME = "{0}{1}{2}.{3}";

        /// <summary>
        /// FCDA string format with attribute daName
        /// </summary>
        public const string FCDA_FORMAT_WITH_DANAME = "{0}{1}{2}.{3}.{4}";

        /// <summary>
        /// MU320 GOOSE inputs
        /// </summary>
        public const int GOOSE_INPUTS_MU320 = 32;

        /// <summary>
        /// Goose Input prefix
        /// </summary>
        public const string GOOSE_INPUT = "GooseInput";

        /// <summary>
        /// Goose Inputs prefix
        /// </summary>
        public const string GOOSE_INPUTS = "GooseInputs";

        /// <summary>
        /// Default value for GOOSE Input
        /// </summary>
        public const string ATTRIBUTE_DEFAULT_VALUE = "defaultValue";

        /// <summary>
        /// Off value
        /// </summary>
        public const string OFF = "OFF";

        /// <summary>
        /// On value
        /// </summary>
        public const string ON = "ON";

        /// <summary>
        /// Latest value
        /// </summary>
        public const string LATEST = "LATEST";
    }
}
