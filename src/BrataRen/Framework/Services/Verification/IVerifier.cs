using System.Collections.Generic;

namespace BrataRen.Framework.Services.Verification
{
    /// <summary>
    /// Checks purchase receipts with the verification backend.
    /// </summary>
    public interface IVerifier
    {
        IReceipt createReceiptFromDictionary(Dictionary<string, string> dict);
        void Verify(IReceipt i_receipt, VerificationHandler i_callback, string i_serverRevenueEvent = null);
    }
}
