/*
 * Drives the victory chest room modal. On each enable it registers itself as the shared static
 * instance, subscribes to VictoryChestManager.UpdatedChests and pushes every inventory slot into
 * its matching chest item. Later inventory changes then redraw the slots until the modal is
 * disabled and unsubscribes.
 */
namespace BrataRen.MergeDragons.Components
{
    using UnityEngine;
    using System.Collections.Generic;
    using global::BrataRen.MergeDragons.BrataRen.Game.RetentionChests.Victory;

    public class Component_NGUI_ModalVictoryChestRoom : MonoBehaviour
    {
        /// <summary>
        /// Set on enable, so CloseWindow can hide the room from other components that hold no
        /// reference to it.
        /// </summary>
        private static Component_NGUI_ModalVictoryChestRoom Instance;
        public List<Component_NGUI_VictoryChestRoom_ChestItem> chestItems;
        public UILabel title;
        public UILabel description;
        public Component_NGUI_UITransition transitioner;
        public Component_NGUI_UITransition transitionerForPurchaseConfirmation;

        void OnEnable()
        {
            Instance = this;

            Debug.Log("[BRATAREN] Setting chests in chest room");
            VictoryChestManager.UpdatedChests += RefreshChests;
            RefreshChests();
            title.text = "宝箱室";
        }

        void OnDisable()
        {
            VictoryChestManager.UpdatedChests -= RefreshChests;
        }

        public void RefreshChests()
        {
            // Inventory slot i is bound to chestItems[i], so the list must hold at least
            // chestCount entries. With a count of 0 nothing is touched.
            var chestCount = VictoryChestManager.chestCount;
            for (int i = 0; i < chestCount; i++)
            {
                Component_NGUI_VictoryChestRoom_ChestItem item = chestItems[i];
                item.chestIndex = i;
                item.SetChest();

            }
        }

        public void Hide()
        {
            transitioner.Hide();
        }

        public static void CloseWindow()
        {
            if (Instance != null)
                Instance.Hide();
        }
    }
}
