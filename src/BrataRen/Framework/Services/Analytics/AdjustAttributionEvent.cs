/*
 * Carries an ad id in an implementation event tagged TYPE, with null as the second base argument.
 */
namespace BrataRen.Framework.Services.Analytics {
    public class AdjustAttributionEvent : AnalyticsImplementationEvent  {
        public const string TYPE = "AdjustAttributionEvent";

        public AdjustAttributionEvent(string adId) : base (TYPE, null) {
            this.adId = adId;
        }
        public string adId { get; internal set; }
    }
}
