/*
 * Carries one verification result; Json.NET maps status and error type through their own
 * converters, while message is plain text.
 */
using UnityEngine;
using Newtonsoft.Json;

namespace BrataRen.Framework.Services.Verification
{
    public sealed class VerificationResponse
    {
        #region Public members
        [JsonConverter(typeof(VerificationStatusConverter))]
        public VerificationStatus status;

        [JsonConverter(typeof(VerificationErrorConverter))]
        public VerificationErrorType type;

        public string message;
        #endregion

        public VerificationResponse(VerificationStatus status, VerificationErrorType type, string message)
        {
            this.message = message;
            this.status = status;
            this.type = type;
        }
    }
}
