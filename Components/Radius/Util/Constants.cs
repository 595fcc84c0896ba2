/*
 * Holds shared RADIUS values: configuration command strings, default server and secret, and
 * timeout and secret-length bounds.
 */
namespace Components.Radius.Util
{
	/// <summary>
	/// A static class that defines constants for easier management.
	/// </summary>
	public static class Constants
	{
		public const string LOAD_RADIUS_CONFIG = "sudo radiusupdate getRadiusInfo";
		/// <summary>
		/// The {0} placeholder takes string.Format arguments after the update command.
		/// </summary>
		public const string SAVE_RADIUS_CONFIG = "sudo radiusupdate {0}";

		public const string LOOPBACK_ADDRESS = "127.0.0.1";
		public const string DEFAULT_RADIUS_SERVER = LOOPBACK_ADDRESS;
		public const string DEFAULT_RADIUS_SECRET = "secret";

		public const int MAX_TOTAL_RADIUS_TIMEOUT = 270;
		/// <summary>
		/// Loopback targets get a lower minimum and default, 1 instead of 3, and
		/// DEFAULT_RADIUS_SERVER is the loopback address.
		/// </summary>
		public const int MINIMUM_RADIUS_TIMEOUT_FOR_LOOPBACK = 1;
		public const int MINIMUM_RADIUS_TIMEOUT = 3;
		public const int DEFAULT_RADIUS_TIMEOUT = 3;
		public const int DEFAULT_RADIUS_TIMEOUT_FOR_LOOPBACK = 1;
		public const int MAXIMUM_RADIUS_TIMEOUT = 60;

		public const int MINIMUM_RADIUS_SECRET_LENGTH = 3;
		public const int MAXIMUM_RADIUS_SECRET_LENGTH = 127;
	}
}
