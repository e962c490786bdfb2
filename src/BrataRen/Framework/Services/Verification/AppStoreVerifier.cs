/*
 * A verifier that gives the base class its verification endpoint and builds a Receipt from a
 * string dictionary. The two constructors pass either an HTTP adapter or a coroutine controller to
 * the base class.
 */
using System.Collections.Generic;
using BrataRen.Framework.CoroutineController;
using BrataRen.Framework.Http;

namespace BrataRen.Framework.Services.Verification
{
	public class AppStoreVerifier : VerifierAbstract
	{
		public AppStoreVerifier(IHttpAdapter httpAdapter) : base(httpAdapter) {}
		public AppStoreVerifier(ICoroutineController coroutineController) : base(coroutineController) {}

		public override string GetApiUrl()
		{
			return "https://iap.verification.example/android";
		}

		public override IReceipt createReceiptFromDictionary(Dictionary<string, string> dict)
		{
			// Reads six keys in the order of the Receipt constructor's positional parameters and
			// passes string.Empty as the final argument.
			return new Receipt(
				GetReceiptValue(dict,"appId", false),
				GetReceiptValue(dict,"bundleId", false),
				GetReceiptValue(dict,"appVersion", false),
				GetReceiptValue(dict,"userId", false),
				GetReceiptValue(dict,"productId", false),
				GetReceiptValue(dict,"receipt", false),
				string.Empty
			);
		}
	}
}
