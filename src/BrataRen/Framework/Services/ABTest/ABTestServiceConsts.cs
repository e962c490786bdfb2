namespace BrataRen.Framework.Services.ABTest
{
    /// <summary>
    /// Handlers of the A/B test backend calls. Each gets the parsed response and the raw text
    /// (or error payload) it came from.
    /// </summary>
    internal static class ABTestServiceConsts
    {
        public delegate void InternalRegisterSuccessHandler(RegisterResponse i_response, string i_rawResponse);
        public delegate void InternalRegisterErrorHandler(ErrorResponse i_error, string i_errorPayload);

        public delegate void InternalNotifyStatusSuccessHandler(NotifyStatusResponse i_response, string i_rawResponse);
        public delegate void InternalNotifyStatusErrorHandler(ErrorResponse i_error, string i_errorPayload);

        public delegate void InternalGetTestStatusSuccessHandler(GetTestStatusResponse i_response, string i_rawResponse);
        public delegate void InternalGetTestStatusErrorHandler(ErrorResponse i_error, string i_errorPayload);
    }
}
