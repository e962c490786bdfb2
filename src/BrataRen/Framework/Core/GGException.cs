using System;

namespace BrataRen.Framework.Core
{
    /// <summary>
    /// Custom exception type.
    /// </summary>
    public class GGException : Exception
    {
        /// <summary>
        /// The error code
        /// </summary>
        public readonly int ErrorCode;

        /// <summary>
        /// The source (optional)
        /// </summary>
        public readonly string Source;

        /// <summary>
        /// Initializes a new instance of the <see cref="BrataRen.Framework.Core.GGException"/> class.
        /// </summary>
        /// <param name="i_errorCode">Error code.</param>
        /// <param name="i_message">Message.</param>
        public GGException(int i_errorCode, string i_message) : base(i_message)
        {
            // Source is never assigned here, so it stays null for exceptions built by this
            // constructor.
            this.ErrorCode = i_errorCode;
        }
    }
}
