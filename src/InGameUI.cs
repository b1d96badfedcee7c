/*
 * Base for in-game panels. IsOn makes repeated Show or Hide calls do nothing, so the curtain
 * changes only when the state really changes.
 */
using UnityEngine;

public class InGameUI : MonoBehaviour
{
	private bool IsOn;

	public virtual void Init() { }
	public virtual void Show()
	{
		if (IsOn)
			return;
		IsOn = true;

		UI_Manager.Instance.SetCurtain(true, _Layer: 3);
		gameObject.SetActive(true);
	}
	public virtual void Hide()
	{
		if (!IsOn)
			return;
		IsOn = false;

		UI_Manager.Instance.SetCurtain(false, _Layer: 0);
		gameObject.SetActive(false);
	}
}
