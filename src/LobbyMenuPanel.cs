/*
 * Base for lobby menu panels. Show records this panel in UI_Manager and in the static nowOnPanel.
 * Hide lowers the curtain, deactivates the panel and asks the reward panel to check for claimable
 * rewards.
 */
using MEC;
using UnityEngine;
using UnityEngine.UI;

public class LobbyMenuPanel : MonoBehaviour
{
	public LobbyPanel thisPanelType;

	/// <summary>
	/// Holds the last panel shown; Hide does not clear it.
	/// </summary>
	public static LobbyMenuPanel nowOnPanel;

	public virtual void Init() { }
	public virtual void Show()
	{
		UI_Manager.Instance.NowOn_LobbyPanel = thisPanelType;
		nowOnPanel = this;

		gameObject.SetActive(true);
	}
	public virtual void Hide()
	{
		UI_Manager.Instance.SetCurtain(false, 0);

		gameObject.SetActive(false);

		StatisticsManager.Instance.Pnl_Reward.CheckAnyGetAbleReward();
	}
	public virtual void Refresh() { }
}
