namespace BrataRen.Framework.Services.Verification
{
    /// <summary>
    /// What made a verification fail. None goes with a successful one.
    /// </summary>
    public enum VerificationErrorType
    {
        None,
        Timeout,
        Http,
        Unknown
    }
}
