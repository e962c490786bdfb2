namespace BrataRen.Framework.Services.Verification
{
    /// <summary>
    /// Result of a verification: true with a null error, or false with what went wrong.
    /// </summary>
    public delegate void VerificationHandler(bool i_isVerified, VerificationError i_error);
}
