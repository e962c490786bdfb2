/*
 * Immutable pair of a VerificationErrorType and a message, both set once by the constructor.
 */
namespace BrataRen.Framework.Services.Verification
{
    public sealed class VerificationError
    {
        public readonly VerificationErrorType type;
        public readonly string message;

        public VerificationError(VerificationErrorType type, string message)
        {
            this.type = type;
            this.message = message;
        }

    }
}
