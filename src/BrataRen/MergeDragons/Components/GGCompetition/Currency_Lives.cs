/*
 * Each frame, writes Currencies.Life into the label, so the lives counter follows the currency.
 */
using UnityEngine;

using BrataRen.MergeDragons;

using BrataRen.MergeDragons.BrataRen.Game.EventsKind2;

namespace BrataRen.MergeDragons.Components.GGCompetition
{
    public class Currency_Lives : MonoBehaviour
    {

        public UILabel label;


        public void Update()
        {

            label.text = string.Format("{0}", Currencies.Life);
        }
    }

}
