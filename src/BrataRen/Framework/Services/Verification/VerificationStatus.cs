namespace BrataRen.Framework.Services.Verification
{
    /// <summary>
    /// Verdict of the verification backend; sent as "success" or "error". Error comes first,
    /// so a response that leaves the status out is not taken for a success.
    /// </summary>
    public enum VerificationStatus
    {
        Error,
        Success
    }
}
