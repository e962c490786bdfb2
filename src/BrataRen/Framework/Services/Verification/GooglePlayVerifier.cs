/*
 * Supplies the Android verification endpoint and builds a receipt from seven dictionary entries,
 * while the rest of the verification flow comes from VerifierAbstract.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BrataRen.Framework.Services.Verification
{
    public class GooglePlayVerifier : VerifierAbstract
    {
        /// <summary>
        /// The two constructors differ only in what the base class is given, an HTTP adapter or a
        /// coroutine controller.
        /// </summary>
        public GooglePlayVerifier(BrataRen.Framework.Http.IHttpAdapter httpAdapter) : base(httpAdapter){}
        public GooglePlayVerifier(BrataRen.Framework.CoroutineController.ICoroutineController coroutineController) : base(coroutineController){}

        public override string GetApiUrl()
        {
            return "https://iap.verification.example/android";
        }
        

        /// <summary>
        /// The key order must match the Receipt constructor's parameter order, because values are
        /// passed by position.
        /// </summary>
        public override IReceipt createReceiptFromDictionary(Dictionary<string, string> dict)
        {
            return new Receipt(
                GetReceiptValue(dict, "appId", false),  
                GetReceiptValue(dict, "bundleId", false),  
                GetReceiptValue(dict, "appVersion", false),
                GetReceiptValue(dict, "userId", false),
                GetReceiptValue(dict, "productId", false),
                GetReceiptValue(dict, "receipt", false),
                GetReceiptValue(dict, "signature", false)
            );
        }


    }
}
