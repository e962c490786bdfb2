/*
 * Plain property holders for a store receipt. The outer object carries the store, transaction id
 * and payload text, its androidReceipt holds a JSON string and a signature, and that holds an
 * object with the purchaseToken.
 */
namespace BrataRen.MergeDragons
{
    public class UnityReceiptObject
    {
        public UnityReceiptObject()
        {}

        public string Store { get; set; }
        public string TransactionID { get; set; }
        public string Payload { get; set; }

        public UnityAndroidReceiptPayloadObject androidReceipt { get; set; }
    }

    public class UnityAndroidReceiptPayloadObject
    {
        public UnityAndroidReceiptPayloadObject()
        {}

        public string Json { get; set; }
        public string Signature { get; set; }

        public UnityAndroidReceiptJsonObject jsonObject { get; set; }
    }

    public class UnityAndroidReceiptJsonObject
    {
		public UnityAndroidReceiptJsonObject()
		{}

        public string purchaseToken { get; set; }
    }
}
