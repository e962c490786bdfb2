namespace BrataRen.MergeDragons
{
	/// <summary>
	/// Legacy class.
	/// Kept only to cover analytic enums that don't get logged anymore, but were
	/// used before, so the code still bears reference to them
	/// </summary>
    public class GGAnalyticsProgressionDupe
    {
		/// <summary>
		/// Only the string values matter to analytics, so changing any of them changes what
		/// existing references log.
		/// </summary>
		public const string VISIBLE     = "visible";
		public const string CLICK       = "click";
		public const string PURCHASE_SUCCESS = "purchase_success";
		
		public const string EXPIRED = "expired";

		public const string PURCHASE_FAIL   = "purchase_fail";
    }

}
