/*
 * Connection outcome codes; each alias shares a RESULT_ value, so Error, Failed and RESULT_NOK
 * compare equal and convert interchangeably.
 */
namespace Connections.Base
{
    public enum Result
    {
        RESULT_OK,
        RESULT_NOK,
        RESULT_DISCONNECTED,
        RESULT_AUTHENTICATION_FAIL,
        RESULT_PASSWORD_EXPIRED,

        // names the connection implementations use
        Success = RESULT_OK,
        Error = RESULT_NOK,
        Failed = RESULT_NOK,
        Error_ConnectionBroken = RESULT_DISCONNECTED,
        ConnectionClosed = RESULT_DISCONNECTED,
        Error_ConnectionCredentials = RESULT_AUTHENTICATION_FAIL,
        Error_PasswordExpired = RESULT_PASSWORD_EXPIRED
    }
}
