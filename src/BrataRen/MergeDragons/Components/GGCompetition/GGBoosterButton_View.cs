/*
 * Each frame, syncs one booster button with GGBoostersController and Currencies. It shows the
 * selected state and rays while this button's booster is selected, writes the booster count, and
 * shows the purchase button when that count is zero.
 */
using UnityEngine;

using BrataRen.MergeDragons;

using BrataRen.MergeDragons.BrataRen.Game.EventsKind2;


namespace BrataRen.MergeDragons.Components.GGCompetition
{
    public class GGBoosterButton_View : MonoBehaviour
    {
		public GGBoosterType GGBoosterType;
        public GameObject SelectedState;
		public GameObject PurchaseButton;
        public GameObject Rays;
        public UILabel Quantity;
        

        // Update is called once per frame
        void Update()
        {


            // Each && pair binds before the ||, so only the branch for this button's own
            // GGBoosterType can turn the selection on. Any other type always takes the else path.
            if (GGBoosterType == GGBoosterType.ShovelSelected && GGBoostersController.Instance.IsShovelSelected()
                                                || GGBoosterType == GGBoosterType.BombSelected && GGBoostersController.Instance.IsBombSelected()
                                                || GGBoosterType == GGBoosterType.SwapperSelected && GGBoostersController.Instance.IsSwapperSelected())
            {
                // The object is toggled only when its state differs, so an unchanged frame makes
                // no SetActive calls.
                if (!SelectedState.activeSelf)
                {
                    SelectedState.SetActive(true);
                    Rays.SetActive (true);
                }
            }
            else
            {
                if (SelectedState.activeSelf)
                {
                    SelectedState.SetActive(false);
					Rays.SetActive(false);
                }
            }



            // A type other than the three boosters leaves Quantity unchanged.
            if (GGBoosterType == GGBoosterType.ShovelSelected)
                Quantity.text = string.Empty + Currencies.Booster_Shovel;
            else if(GGBoosterType == GGBoosterType.BombSelected)		
                Quantity.text = string.Empty + Currencies.Booster_Bomb;		
            else if (GGBoosterType == GGBoosterType.SwapperSelected)		
                Quantity.text = string.Empty + Currencies.Booster_Swapper;



			// The count is read through GetCurrencyAmount here, not the Currencies property used
			// for the label.
			if (GGBoosterType == GGBoosterType.ShovelSelected && Currencies.GetCurrencyAmount(CurrencyID.Booster_Shovel)  == 0
			    || GGBoosterType == GGBoosterType.BombSelected && Currencies.GetCurrencyAmount(CurrencyID.Booster_Bomb) == 0
			    || GGBoosterType == GGBoosterType.SwapperSelected && Currencies.GetCurrencyAmount(CurrencyID.Booster_Swapper) == 0  )
			{
				if (!PurchaseButton.activeSelf)
					PurchaseButton.SetActive(true);
			}
			else
			{
				if (PurchaseButton.activeSelf)
					PurchaseButton.SetActive(false);
			}
        }
    }
}
