using System.Globalization;
using System.Windows.Media;

namespace Components.Base.Util
{

    /// <summary>
    /// Constants used in the software
    /// </summary>
    public class Constants
    {
        /// <summary>
        /// Serial port speeds (bits per second)
        /// </summary>
        public static System.Collections.Generic.List<string> SerialSpeed
        {
            get { return new System.Collections.Generic.List<string> { "1200", "2400", "4800", "9600", "19200", "38400", "57600", "115200" }; }
        }

        /// <summary>
        /// Default DST time zone..
        /// </summary>
        public const string DEFAULT_DST_TIMEZONE = "E. South America Standard Time";

        /// <summary>
        /// Grid solutions link
        /// </summary>
        public const string GE_GS_URL = "http://www.contoso-grid.example";

        /// <summary>
        /// Company link
        /// </summary>
        public const string GE_URL = "http://www.contoso.example";

        /// <summary>
        /// Energy company link
        /// </summary>
        public const string GE_DRATEVIK_URL = "https://www.contoso-energy.example";
        /// <summary>
        /// Company namespace prefix
        /// </summary>
        public const string GE_NAMESPACE_PREFIX = "eGE";

        /// <summary>
        /// Manufacturer name (Legacy)
        /// </summary>
        public const string MANUFACTURER = "Contoso";

        /// <summary>
        /// Manufacturer name
        /// </summary>
        public const string MANUFACTURER_GE_DRATEVIK = "Contoso Energy";

        /// <summary>
        /// Company name
        /// </summary>
        public const string COMPANY_NAME = "Contoso Energy";

        /// <summary>
        /// Allowed characters to construct a valid name
        /// </summary>
        public const string CHARACTERS_ALLOWED = @"a-z, A-Z, 0-9, _";
        /// <summary>
        /// Allowed characters to construct a valid name of file system, (window, bay,...)
        /// </summary>
        public const string NAME_CHARACTERS_ALLOWED = @"a-z, A-Z, , 0-9, _, -";

        public const string EMPTY_STR = @"empty";

        /// <summary>
        /// Allowed characters to construct a valid mac address
        /// </summary>
        public const string MAC_ADDRESS_CHARACTERS_ALLOWED = @"0-9, a-f, A-F, -";

        /// <summary>
        /// Pattern to identify prefix of a signal name
        /// </summary>
        public const string NAME_PREFIX_PATTERN = @"^([a-zA-Z]+[a-zA-Z0-9_]*)${1}";

        /// <summary>
        /// Pattern used to check if a value is an integer. 
        /// </summary>
        public const string INT_PATTERN = @"[^0-9]";

        /// <summary>
        /// Pattern that must match with any name, for example: signal name, iid name
        /// </summary>
        public const string ID_PATTERN = @"[^a-zA-Z0-9_]";

        /// <summary>
        /// Pattern that must match with any name of the file system, ied name, bay name, 
        /// </summary>
        public const string NAME_PATTERN = @"[^a-zA-Z0-9_\-\s]";

        /// <summary>
        /// Pattern for any hexadecimal number
        /// </summary>
        public const string HEXA_PATTERN = @"^[a-fA-F0-9]";

        /// <summary>
        /// Prefix for hexa values
        /// </summary>
        public const string HEXA_PREFIX = @"0x";

        ///<summary>
        /// Pattern to indentify a mac address.
        /// </summary>
        public const string MAC_ADDRESS_PATTERN = @"^[a-fA-F0-9\-]+$";

        /// <summary>
        /// Default configuration name
        /// </summary>
        public const string DEFAULT_FILENAME = @"configuration";

        /// <summary>
        /// Default Configuration file name
        /// </summary>
        public const string DEFAULT_CFG_NAME = @"cfg";

        /// <summary>
        /// Default extref file name
        /// </summary>
        public const string DEFAULT_EXTREF_NAME = @"references";

        /// <summary>
        /// Default DNP3 file name
        /// </summary>
        public const string DEFAULT_DNP3_NAME = @"dnp3";

        /// <summary>
        /// Default DNP3 extension
        /// </summary>
        public const string DEFAULT_DNP3_EXTENSION = ".xml";

        /// <summary>
        /// Default extref file extension
        /// </summary>
        public const string DEFAULT_EXTREF_EXTENSION = @".extref";

        /// <summary>
        /// Default Configuration extension
        /// </summary>
        public const string DEFAULT_CID_EXTENSION = @".cid";

        /// <summary>
        /// Tar file name
        /// </summary>
        public const string TAR_FILENAME = @"cfg.tar";

        /// <summary>
        /// Text to be removed after the name of the variable
        /// </summary>
        public const string PARAMETER_NAME = @"ParameterName";

        /// <summary>
        /// Name of the Label
        /// </summary>
        public const string NAME_LABEL = @"Name";

        /// <summary>
        /// Minimum VLAN ID in decimal base
        /// </summary>
        public const int VLAN_ID_DECIMAL_MIN = 0;

        /// <summary>
        /// Maximum VLAN ID in decimal base
        /// </summary>
        public const int VLAN_ID_DECIMAL_MAX = 4095;

        /// <summary>
        /// Length of the VLAN ID
        /// </summary>
        public const int VLAN_ID_MAX_LENGTH = 4;

        /// <summary>
        /// Length of the VLAN ID in Configuration File
        /// </summary>
        public const int VLAN_ID_CID_LENGTH = 3;

        /// <summary>
        /// Minimum priority for VLANs
        /// </summary>
        public const int VLAN_PRIORITY_MIN = 0;

        /// <summary>
        /// Maximum priority for VLANs
        /// </summary>
        public const int VLAN_PRIORITY_MAX = 7;

        /// <summary>
        /// Length of the VLAN priority
        /// </summary>
        public const int VLAN_PRIORITY_LENGTH = 1;

        /// <summary>
        /// Length of the VLAN app ID in Configuration File
        /// </summary>
        public const int VLAN_APPID_CID_LENGTH = 4;

        /// <summary>
        /// Length of the user label
        /// </summary>
        public const int USER_LABEL_LENGTH = 12;

        /// <summary>
        /// Length of the new user label
        /// </summary>
        public const int NEW_USER_LABEL_LENGTH = 32;

        /// <summary>
        /// Hexa Base Number
        /// </summary>
        public const int HEXA_BASE = 16;

        /// <summary>
        /// Private string to identify the reasons for binary inputs in the config file
        /// </summary>
        public const string PRIVATE_BINARY_INPUTS = "REASON_BINARY_INPUTS";

        /// <summary>
        /// 	Private string to identify network redundancy data
        /// </summary>
        public const string PRIVATE_REASON_NETWORK_REDUNDANCY = "REASON_NETWORK_REDUNDANCY";

        /// <summary>
        /// Network redundancy element
        /// </summary>
        public const string PRIVATE_NETWORK_REDUNDANCY = "NetworkRedundancy";

        /// <summary>
        /// Name of the Binary Inputs element.
        /// </summary>
        public const string BINARY_INPUTS = @"BinaryInputs";

        /// <summary>
        /// Name of the attribute hold the value to check if the debounce is enabled or not.
        /// </summary>
        public const string ATTRIBUTE_DEBOUNCE_ENABLE = @"debounceEnable";

        /// <summary>
        /// Name of the attribute hold value of time to debounce.
        /// </summary>
        public const string ATTRIBUTE_DEBOUNCE_TIME = @"debounceTime";

        /// <summary>
        /// Name of the attribute hold the value to check if the pickup is enabled or not.
        /// </summary>
        public const string ATTRIBUTE_PICKUP_ENABLE = @"pickupEnable";

        /// <summary>
        /// Name of the attribute hold value of time to pickup.
        /// </summary>
        public const string ATTRIBUTE_PICKUP_TIME = @"pickupTime";

        /// <summary>
        /// Name of the attribute hold the value to check if the dropoff is enabled or not.
        /// </summary>
        public const string ATTRIBUTE_DROPOFF_ENABLE = @"dropoffEnable";

        /// <summary>
        /// Name of the attribute hold value of time to dropoff.
        /// </summary>
        public const string ATTRIBUTE_DROPOFF_TIME = @"dropoffTime";

        /// <summary>
        /// Minimum value for binary time.
        /// </summary>
        public const int MIN_BINARY_TIME = 1;

        /// <summary>
        /// Maximun value for debounce time.
        /// </summary>
        public const int MAX_DEBOUNCE_TIME = 1000;

        /// <summary>
        /// Maximun value for pickup time.
        /// </summary>
        public const int MAX_PICKUP_TIME = 60000;

        /// <summary>
        /// Maximun value for dropoff time.
        /// </summary>
        public const int MAX_DROPOFF_TIME = 60000;

        /// <summary>
        /// Value used as default for debounce time.
        /// </summary>
        public const int DEFAULT_DEBOUNCE_TIME = 11;

        /// <summary>
        /// Value used as default for pickup time
        /// </summary>
        public const int DEFAULT_PICKUP_TIME = 100;

        /// <summary>
        /// Value used as default for dropoff  time.
        /// </summary>
        public const int DEFAULT_DROPOFF_TIME = 100;

        /// <summary>
        /// The name of the unit used in the binary input.
        /// </summary>
        public const string UNIT_MS = "ms";

        #region Environment Configuration
        /// <summary>
        /// Evergreen Color
        /// </summary>
        public static readonly System.Windows.Media.Color EVERGREEN_COLOR =
            System.Windows.Media.Color.FromRgb(0, 94, 96);

        /// <summary>
        /// Urgency Green Color
        /// </summary>
        public static readonly System.Windows.Media.Color URGENCY_GREEN_COLOR =
            System.Windows.Media.Color.FromRgb(200, 255, 8);
        #endregion

        #region Theme Configuration
        /// <summary>
        ///DayColor
        /// </summary>
        public static readonly System.Windows.Media.Color DAY_COLOR =
            System.Windows.Media.Color.FromRgb(255, 255, 255);

        /// <summary>
        /// NightColor
        /// </summary>
        public static readonly System.Windows.Media.Color NIGHT_COLOR =
            System.Windows.Media.Color.FromRgb(33, 33, 33);

        #region Primary Colors
        /// <summary>
        /// PrimaryRedDarkColor
        /// </summary>
        public static readonly System.Windows.Media.Color PRIMARY_RED_DARK_COLOR =
            System.Windows.Media.Color.FromRgb(223, 38, 40);

        /// <summary>
        /// Gray1
        /// </summary>
        public static readonly System.Windows.Media.Color GRAY_1_COLOR =
            System.Windows.Media.Color.FromRgb(250, 250, 250);

        /// <summary>
        /// Gray2Color
        /// </summary>
        public static readonly System.Windows.Media.Color GRAY_2_COLOR =
            System.Windows.Media.Color.FromRgb(227, 227, 227);

        /// <summary>
        /// Gray3Color
        /// </summary>
        public static readonly System.Windows.Media.Color GRAY_3_COLOR =
            System.Windows.Media.Color.FromRgb(204, 204, 204);

        /// <summary>
        /// Gray4Color
        /// </summary>
        public static readonly System.Windows.Media.Color GRAY_4_COLOR =
            System.Windows.Media.Color.FromRgb(105, 105, 105);

        /// <summary>
        /// Gray5Color
        /// </summary>
        public static readonly System.Windows.Media.Color GRAY_5_COLOR =
            System.Windows.Media.Color.FromRgb(72, 72, 72);
        #endregion

        #region Expanded Secondary Colors

        /// <summary>
        /// SecondarySkyColor
        /// </summary>
        public static readonly System.Windows.Media.Color SECONDARY_SKY_COLOR =
            System.Windows.Media.Color.FromRgb(89, 245, 245);

        /// <summary>
        /// SecondaryForestColor
        /// </summary>
        public static readonly System.Windows.Media.Color SECONDARY_FOREST_COLOR =
            System.Windows.Media.Color.FromRgb(117, 202, 100);

        /// <summary>
        /// SecondaryEarthColor
        /// </summary>
        public static readonly System.Windows.Media.Color SECONDARY_EARTH_COLOR =
            System.Windows.Media.Color.FromRgb(191, 166, 130);

        /// <summary>
        /// SecondaryDarkSkyColor
        /// </summary>
        public static readonly System.Windows.Media.Color SECONDARY_DARK_SKY_COLOR =
            System.Windows.Media.Color.FromRgb(67, 146, 151);

        /// <summary>
        /// SecondaryDarkForestColor
        /// </summary>
        public static readonly System.Windows.Media.Color SECONDARY_DARK_FOREST_COLOR =
            System.Windows.Media.Color.FromRgb(88, 152, 75);

        /// <summary>
        /// SecondaryDarkEarthColor
        /// </summary>
        public static readonly System.Windows.Media.Color SECONDARY_DARK_EARTH_COLOR =
            System.Windows.Media.Color.FromRgb(143, 125, 98);

        /// <summary>
        /// EvergreenTint3Color
        /// </summary>
        public static readonly System.Windows.Media.Color EVERGREEN_TINT_3_COLOR_ =
            System.Windows.Media.Color.FromRgb(199, 219, 219);

        /// <summary>
        /// EvergreenTint2Color
        /// </summary>
        public static readonly System.Windows.Media.Color EVERGREEN_TINT_2_COLOR_ =
            System.Windows.Media.Color.FromRgb(150, 189, 189);

        /// <summary>
        /// EvergreenTint1Color
        /// </summary>
        public static readonly System.Windows.Media.Color EVERGREEN_TINT_1_COLOR_ =
            System.Windows.Media.Color.FromRgb(69, 138, 138);

        /// <summary>
        /// DefaultColor
        /// </summary>
        public static readonly System.Windows.Media.Color DEFAULT_COLOR =
            System.Windows.Media.Color.FromRgb(0, 92, 185);

        /// <summary>
        /// Gradient 
        /// </summary>
        public static readonly System.Windows.Media.Color GRADIENT_COLOR =
            System.Windows.Media.Color.FromRgb(3, 84, 148);
        #endregion

        #region Expanded Neutral Colors

        /// <summary>
        /// GrayLightest
        /// </summary>
        public static readonly System.Windows.Media.Color GRAY_LIGHTEST_COLOR =
            System.Windows.Media.Color.FromRgb(233, 233, 233);

        /// <summary>
        /// GrayLighter
        /// </summary>
        public static readonly System.Windows.Media.Color GRAY_LIGHTER_COLOR =
            System.Windows.Media.Color.FromRgb(212, 212, 212);

        /// <summary>
        /// GrayLight
        /// </summary>
        public static readonly System.Windows.Media.Color GRAY_LIGHT_COLOR =
            System.Windows.Media.Color.FromRgb(188, 188, 188);

        /// <summary>
        /// Gray
        /// </summary>
        public static readonly System.Windows.Media.Color GRAY_COLOR =
            System.Windows.Media.Color.FromRgb(134, 134, 134);

        /// <summary>
        /// GrayDark
        /// </summary>
        public static readonly System.Windows.Media.Color GRAY_DARK_COLOR =
            System.Windows.Media.Color.FromRgb(87, 87, 87);

        /// <summary>
        /// GrayDarker
        /// </summary>
        public static readonly System.Windows.Media.Color GRAY_DARKER_COLOR =
            System.Windows.Media.Color.FromRgb(65, 65, 65);

        /// <summary>
        /// GrayDarkest
        /// </summary>
        public static readonly System.Windows.Media.Color GRAY_DARKEST_COLOR =
            System.Windows.Media.Color.FromRgb(43, 43, 43);

        /// <summary>
        /// Black
        /// </summary>
        public static readonly System.Windows.Media.Color BLACK_COLOR =
            System.Windows.Media.Color.FromRgb(20, 20, 20);

        /// <summary>
        /// OffWhite
        /// </summary>
        public static readonly System.Windows.Media.Color OFF_WHITE_COLOR =
            System.Windows.Media.Color.FromRgb(245, 245, 245);

        /// <summary>
        /// White
        /// </summary>
        public static readonly System.Windows.Media.Color WHITE_COLOR =
            System.Windows.Media.Color.FromRgb(255, 255, 255);
        #endregion

        #region Accent Colors

        /// <summary>
        /// BlueCircle
        /// </summary>
        public static readonly System.Windows.Media.Color BLUE_CIRCLE_COLOR =
            System.Windows.Media.Color.FromRgb(200, 231, 251);

        /// <summary>
        /// AccentGreen
        /// </summary>
        public static readonly System.Windows.Media.Color ACCENT_GREEN_COLOR =
            System.Windows.Media.Color.FromRgb(0, 191, 111);

        #endregion
        #endregion

        #region Date Time Format
        /// <summary>
        /// The date time format
        /// </summary>
        public static readonly string DATETIME_UI_FORMAT_FULL = CultureInfo.CurrentUICulture.DateTimeFormat.ShortDatePattern + @" HH:mm:ss.fff";
        #endregion
    }
}
