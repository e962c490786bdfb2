/*
 * Handles the daily pass HUD button. A static accessor finds the button through the world-map or
 * in-level UI handler. Pressing it shows the daily gems dialog and then refreshes HUD button
 * visibility.
 */
using UnityEngine;

public class Component_NGUI_DailyPassHudButton : MonoBehaviour
{
  public static GameObject DailyPassButtonObj
  {
    get
    {
      if (Game.InWorld) return Singleton<WorldMap_UIEventHandler>.Instance.DailyPassHudButton;
      if (Game.InLevelOrHome) return Singleton<InLevel_UIEventHandler>.Instance.DailyPassHudButton;
      // Returns null outside the world, level and home contexts.
      return null;
    }
  }

  public void Pressed()
  {
    DailyPass.ShowDailyGemsCollectedDialogAndTryGiveGems();
    HUDButtonSpotManager.Instance.UpdateButtonVisibility();
  }

  public void Show()
  {
  }  
}
