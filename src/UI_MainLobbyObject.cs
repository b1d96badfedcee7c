/*
 * Shows the lobby background that matches the current game mode and handles the Escape key in the
 * lobby. On Escape it does nothing while any loading, message, item, purchase, upgrade, save,
 * combine or tutorial flag is set. Otherwise it hides the open lobby panel, or shows the quit box
 * when no panel is open.
 */
using UnityEngine;

public class UI_MainLobbyObject : MonoBehaviour {

    public GameObject[] ModeObject;
    private int selectIdx;
    public void SetActive(bool _Active)
    {
        this.gameObject.SetActive(_Active);
    }

    /// <summary>
    /// Maps STANDARD, RETURNSHOT and INFINITY to ModeObject indices 0, 1 and 2. Any other mode
    /// returns early and leaves the objects as they were.
    /// </summary>
    public void ChageGameMode_ApplyLobbyBG()
    {
        switch (GameManager.GameMode)
        {
            case G_GameMode.STANDARD:
                selectIdx = 0;
                break;
            case G_GameMode.RETURNSHOT:
                selectIdx = 1;
                break;
            case G_GameMode.INFINITY:
                selectIdx = 2;
                break;
            default:
                return;
        }

        // Only the object at selectIdx stays enabled; INFINITY, for example, activates
        // ModeObject[2] and deactivates every other entry.
        for (int i = 0; i < ModeObject.Length; i++)
        {
           ModeObject[i].SetActive(i == selectIdx);
        }
    }


    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (UILoadingPanel.BlockEscapeKey)
                return;

            if (UI_MsgWindow.BlockEscapeKey)
                return;

            if (GetItemPanel.BlockEscapeKey)
                return;

            if (InAppPurchaseManager.IsDoingPurchase)
                return;

            if (UI_Manager.Instance.Pnl_Upgrade.isDownUpgradeBtn)
                return;

            if (CloudManager.IsProcessing || DataManager.isProcessing)
                return;

            if (UI_Panel_Combine.isPlayingCombine)
                return;

            if (TutorialObject.isActiveTutorial)
                return;

            // Escape closes the open panel first. The quit box appears only when no panel is open,
            // and it is not activated again if it is already shown.
            if (LobbyMenuPanel.nowOnPanel == null)
            {
                if (!UI_MsgWindow.Instance.MsgBox_AppQuit.activeInHierarchy)
                    UI_MsgWindow.Instance.MsgBox_AppQuit.SetActive(true);
            }
            else
            {
                LobbyMenuPanel.nowOnPanel.Hide();
            }
        }
    }
}
