namespace BrataRen.Framework.Services.ABTest
{
    /// <summary>
    /// The calls of the A/B test backend. Each result comes back through one of its two handlers.
    /// </summary>
    internal interface IABTestAPIAdapter
    {
        void Register(RegisterRequest i_request, ABTestServiceConsts.InternalRegisterSuccessHandler i_successHandler, ABTestServiceConsts.InternalRegisterErrorHandler i_errorHandler);
    }
}
