namespace Connections.Base
{
    public enum Result
    {
        /// <summary>
        /// RESULT_OK is zero, so default(Result) reads as success.
        /// </summary>
        RESULT_OK,
        RESULT_NOK,
        RESULT_DISCONNECTED,
        RESULT_AUTHENTICATION_FAIL,
        RESULT_PASSWORD_EXPIRED
    }
}
