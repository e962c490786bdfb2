/*
 * Carries a timed event offer's resource, gold and gem amounts in public fields that the
 * constructor sets and any code may later overwrite.
 */
using UnityEngine;

namespace BrataRen
{
    namespace MergeDragons
    {
        public class GGTimedEventOffer
        {
            public int resourceAmount;
            public int goldAmount;
            public int gemAmount;

            public GGTimedEventOffer(int resourceAmount, int goldAmount, int gemAmount)
            {
                this.resourceAmount = resourceAmount;
                this.goldAmount = goldAmount;
                this.gemAmount = gemAmount;
            }
        }
    }
}
