/*
 * Lists outcome codes for connection operations, from success to specific failure kinds.
 */
namespace Components.Radius.Util
{
	public enum RadiusResult
	{
		RESULT_OK,
		RESULT_NOK,
		RESULT_DISCONNECTED,
		RESULT_AUTHENTICATION_FAIL,
		RESULT_PASSWORD_EXPIRED,
		RESULT_READ_INFO_NOK,
	}
}
