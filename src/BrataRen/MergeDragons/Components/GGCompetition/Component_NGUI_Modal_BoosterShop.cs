/*
 * Shows a popup shop for one of three boosters: shovel, bomb or swapper. Show stores the requested
 * booster type, turns on only that type's header, description and buy buttons, and writes its
 * single and bundle prices from Currencies. The two purchase handlers read the stored type to pick
 * a price and a booster currency. They pass these to PurchaseAndCreditBooster, which charges
 * premium currency, logs the spend, plays a sound, credits the boosters and hides the popup. Show
 * must therefore run before either purchase button is used.
 */
using UnityEngine;
using I2.Loc;
using BrataRen.MergeDragons.BrataRen.Game.EventsKind2;

namespace BrataRen.MergeDragons.Components.GGCompetition
{
    public class Component_NGUI_Modal_BoosterShop : MonoBehaviour
    {
        public GameObject headerShovel;
        public GameObject headerBomb;
        public GameObject headerSwapper;

        public UILabel labelCostOfOne;
        public UILabel labelCostOfBundle;

        public GameObject descriptionShovel;
        public GameObject descriptionBomb;
        public GameObject descriptionSwapper;

        public GameObject shovelOne;
        public GameObject shovelBundle;
        
        public GameObject bombOne;
        public GameObject bombBundle;

        public GameObject swapperOne;
        public GameObject swapperBundle;

        public Component_NGUI_UITransition m_transitioner;

        /// <summary>
        /// Written by Show and read by both purchase handlers. Inside Show, the parameter with the
        /// same name hides this field, which is why Show assigns it through this.
        /// </summary>
        GGBoosterType GGBoosterType;

        public void Show(GGBoosterType GGBoosterType)
        {
            this.GGBoosterType = GGBoosterType;

            shovelOne.SetActive(GGBoosterType == GGBoosterType.ShovelSelected);
            shovelBundle.SetActive(GGBoosterType == GGBoosterType.ShovelSelected);
            descriptionShovel.SetActive(GGBoosterType == GGBoosterType.ShovelSelected);

            bombOne.SetActive(GGBoosterType == GGBoosterType.BombSelected);
            bombBundle.SetActive(GGBoosterType == GGBoosterType.BombSelected);
            descriptionBomb.SetActive(GGBoosterType == GGBoosterType.BombSelected);

            swapperOne.SetActive(GGBoosterType == GGBoosterType.SwapperSelected);
            swapperBundle.SetActive(GGBoosterType == GGBoosterType.SwapperSelected);
            descriptionSwapper.SetActive(GGBoosterType == GGBoosterType.SwapperSelected);

            headerShovel.SetActive(GGBoosterType == GGBoosterType.ShovelSelected);
            headerBomb.SetActive(GGBoosterType == GGBoosterType.BombSelected);
            headerSwapper.SetActive(GGBoosterType == GGBoosterType.SwapperSelected);

            // If the type matches none of the three branches, both cost labels keep whatever text
            // they had before.
            if (GGBoosterType == GGBoosterType.ShovelSelected)
            {
                labelCostOfOne.text = "" + Currencies.k_PremiumCostShovel;
                labelCostOfBundle.text = "" + Currencies.k_PremiumCostBundleShovel;
            }
            else if (GGBoosterType == GGBoosterType.BombSelected)
            {
                labelCostOfOne.text = "" + Currencies.k_PremiumCostBomb;
                labelCostOfBundle.text = "" + Currencies.k_PremiumCostBundleBomb;
            }
            else if (GGBoosterType == GGBoosterType.SwapperSelected)
            {
                labelCostOfOne.text = "" + Currencies.k_PremiumCostSwapper;
                labelCostOfBundle.text = "" + Currencies.k_PremiumCostBundleSwapper;
            }
            
            m_transitioner.Show();
        }
   

        public void ClosePopup()
        {
            m_transitioner.Hide();
        }

        public void OnPurchaseSingleClicked()
        {
            // These defaults are used only when the stored type matches no case; the purchase then
            // credits a shovel at this cost.
            int cost = 5;
            CurrencyID boosterType = CurrencyID.Booster_Shovel;

            switch (GGBoosterType)
            {
                case GGBoosterType.ShovelSelected: cost = Currencies.k_PremiumCostShovel;
                    boosterType = CurrencyID.Booster_Shovel; break;
                case GGBoosterType.BombSelected: cost = Currencies.k_PremiumCostBomb;
                    boosterType = CurrencyID.Booster_Bomb; break;
                case GGBoosterType.SwapperSelected: cost = Currencies.k_PremiumCostSwapper;
                    boosterType = CurrencyID.Booster_Swapper; break;
            }
            // A single purchase always credits exactly one booster of the chosen kind.
            PurchaseAndCreditBooster(1, cost, boosterType);
        }

        public void OnPurchaseBundleClicked()
        {
            int cost = 5;
            CurrencyID boosterType = CurrencyID.Booster_Shovel;

            switch (GGBoosterType)
            {
                case GGBoosterType.ShovelSelected: cost = Currencies.k_PremiumCostBundleShovel;
                    boosterType = CurrencyID.Booster_Shovel; break;
                case GGBoosterType.BombSelected: cost = Currencies.k_PremiumCostBundleBomb;
                    boosterType = CurrencyID.Booster_Bomb; break;
                case GGBoosterType.SwapperSelected: cost = Currencies.k_PremiumCostBundleSwapper;
                    boosterType = CurrencyID.Booster_Swapper; break;
            }
            // A bundle credits 5 boosters for the bundle price; for example, a bomb bundle costs
            // k_PremiumCostBundleBomb and adds 5 Booster_Bomb.
            PurchaseAndCreditBooster(5, cost, boosterType);
        }

        void PurchaseAndCreditBooster(int quantity, int cost, CurrencyID currencyId)
        {
            // If the player cannot afford it, nothing is charged or credited; the
            // not-enough-currency prompt is shown and this popup closes.
            if (!Currencies.CanAfford(CurrencyID.Premium, cost))
            {
                Currencies.ShowNotEnoughPremiumCurrency(false);
                ClosePopup();
                return;
            }

            // The charge happens before the credit, so the boosters are added only after the
            // premium cost has been taken.
            Currencies.Charge(CurrencyID.Premium, cost);
            // The analytics level id is "World_Map" when no level is loaded; otherwise it is the
            // current level's id.
            string levelId = Game.Instance.CurrentLevel == null ? "World_Map" : Game.Instance.CurrentLevel.Data.LevelID;
            GGAnalyticsHelper.SendEconSpendEvent(CurrencyID.Premium, EnumEconSpendType.BOOSTER_PURCHASE, levelId, null, -1, cost);
            Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_BuyBoost);
            Currencies.Credit(currencyId, quantity);
            m_transitioner.Hide();
        }
    }
}
