using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using BrataRen.Framework.Context;
using BrataRen.Framework.Core;
using BrataRen.Framework.Core.App;
using BrataRen.Framework.CoroutineController;
using BrataRen.Framework.Services.GameBackend;
using BrataRen.Framework.Services.Verification;

namespace BrataRen.MergeDragons
{
    /// <summary>
    /// Store-side helpers for premium purchases: which catalogue rows the current A/B test offers,
    /// reading the store's receipt, and checking a purchase with the receipt verification server.
    /// Nothing is credited here; Billing credits only after a purchase the store reported as made.
    /// </summary>
    public static class GGIAPStoreHelper
    {
        private static IVerifier verifier;

        /// <summary>
        /// Sets up the receipt verifier; must run before the first purchase is processed.
        /// </summary>
        public static void Init()
        {
            verifier = VerifierFactory.create(GameBackendServiceUtils.GetPlatform(), new CoroutineContollerImpl());
        }

        /// <summary>
        /// A row without tags is offered in every test; a tagged row only when one of its tags is
        /// active. The active tags come from the A/B test data (see GGABTestUtils); without any,
        /// the "default" tag is active.
        /// </summary>
        public static bool IsValidTag(List<string> i_tags)
        {
            if (i_tags == null || i_tags.Count == 0)
                return true;

            List<string> activeTags = Context.GetInstance().GetData(MDConsts.SETTINGS__CONTEXT_KEY, MDConsts.IAP_AB_TEST_DATA_KEY) as List<string>;
            if (activeTags == null || activeTags.Count == 0)
                activeTags = new List<string>() { MDConsts.TAG_FIELD_DEFAULT };

            foreach (string tag in i_tags)
            {
                if (activeTags.Contains(tag))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Reads the store receipt of a product; for Google Play it also reads the purchase data
        /// and signature in its payload and the purchase token in that data. Null when the receipt
        /// is empty or not readable.
        /// </summary>
        public static UnityReceiptObject ResolveUnityReceiptObject(string i_receipt)
        {
            if (string.IsNullOrEmpty(i_receipt))
                return null;

            UnityReceiptObject unityReceipt = GGJson.Deserialize<UnityReceiptObject>(i_receipt);
            if (unityReceipt == null)
                return null;

            if (unityReceipt.Store == GooglePlay.Name && !string.IsNullOrEmpty(unityReceipt.Payload))
            {
                unityReceipt.androidReceipt = GGJson.Deserialize<UnityAndroidReceiptPayloadObject>(unityReceipt.Payload);

                if (unityReceipt.androidReceipt != null && !string.IsNullOrEmpty(unityReceipt.androidReceipt.Json))
                    unityReceipt.androidReceipt.jsonObject = GGJson.Deserialize<UnityAndroidReceiptJsonObject>(unityReceipt.androidReceipt.Json);
            }

            return unityReceipt;
        }

        /// <summary>
        /// Sends the purchase's receipt to the verification server. i_onSuccess runs only when the
        /// server confirms it; any other outcome runs i_onFail with the reason. Returns whether the
        /// request was sent; when it was not, i_onFail has already run.
        /// </summary>
        public static bool VerifyPurchase(PurchaseEventArgs i_args, Action<string, PurchaseEventArgs> i_onSuccess, Action<string, PurchaseEventArgs> i_onFail)
        {
            if (verifier == null)
            {
                i_onFail?.Invoke("The store helper is not initialized.", i_args);
                return false;
            }

            Product product = i_args.purchasedProduct;
            UnityReceiptObject unityReceipt = ResolveUnityReceiptObject(product.receipt);
            if (unityReceipt == null || unityReceipt.androidReceipt == null)
            {
                i_onFail?.Invoke("The purchase receipt could not be read.", i_args);
                return false;
            }

            Dictionary<string, string> receiptData = new Dictionary<string, string>()
            {
                { "appId", Context.GetInstance().GetData("CoreApp", "GGAppID") as string },
                { "bundleId", AppSettings.bundleIdentifier },
                { "appVersion", GGApp.AppVersion },
                { "userId", GameBackendServiceUtils.GetServogramUserID() },
                { "productId", product.definition.storeSpecificId },
                { "receipt", unityReceipt.androidReceipt.Json },
                { "signature", unityReceipt.androidReceipt.Signature },
            };

            try
            {
                verifier.Verify(verifier.createReceiptFromDictionary(receiptData), (isVerified, error) =>
                {
                    if (isVerified)
                    {
                        i_onSuccess?.Invoke(string.Empty, i_args);
                    }
                    else
                    {
                        string reason = error != null ? error.message : "Verification failed.";
                        Debug.Log("[IAP] Purchase of " + product.definition.id + " not verified: " + reason);
                        i_onFail?.Invoke(reason, i_args);
                    }
                });
            }
            catch (ArgumentException e)
            {
                // The verifier refuses a receipt with a missing field before sending anything.
                i_onFail?.Invoke(e.Message, i_args);
                return false;
            }

            return true;
        }
    }
}
