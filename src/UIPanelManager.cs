/*
 * A singleton exposing one field for each of the game's main UI panels.
 */
using UnityEngine;


public class UIPanelManager : Singleton<UIPanelManager>
    {
    public UIPanel HUDPanel;
    public UIPanel ModalPanel;
    public UIPanel ObjectInfoBarPanel;
    public UIPanel TomeTipPanel;
    public UIPanel ShopPanel;

    public UIPanel PremiumPanel;
    }
