/*
 * Colors the path images of the selected combine recipe: gray for parts the recipe does not use,
 * white for used but empty parts, and red for filled ones. SetActive(true) takes the recipe from
 * Selected.SelectCombine and the placed material numbers from the combine panel, while
 * SetActive(false) grays every part. Each Refresh_WayView first redraws the recipe's empty layout.
 * It then either fills the used parts or, once every required slot holds a material, starts a
 * coroutine that cycles the used parts through EffectColor until the slots are no longer complete.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using MEC;

public class OnMaterialsView : MonoBehaviour
{
	#region [Components]

	public Image Way_Root_Main;
	public Image Way_Root_MidL;
	public Image Way_Root_MidR;

	public Image Way_Mid_Slot0;
	public Image Way_Mid_Slot3;

	public Image[] Way_On_Slot;

	public Gradient EffectColor;

	#endregion

	#region [Variables]

	MixData m_MixData = null;

	/// <summary>
	/// Every path image the recipe uses, as collected by Show_DefaultWay; the completion effect
	/// recolors exactly these.
	/// </summary>
	List<Image> EnableWayImage = new List<Image>();

	bool OnMaterial_Anything_L = false;
	bool OnMaterial_Anything_R = false;
	bool OnMaterial_Complete = false;
	bool isCompleteEffectOn = false;

	float colorLightFlow = 0;

	#endregion

	public void SetActive(bool _Active)
	{
		if (_Active == false)
		{
			DisableWay_All();

			OnMaterial_Anything_L = false;
			OnMaterial_Anything_R = false;
			OnMaterial_Complete = false;

			return;
		}

		m_MixData = Selected.SelectCombine.mixData;
		Refresh_WayView(UI_Manager.Instance.Pnl_Combine.SelectMaterialsINum);
	}

	/// <summary>
	/// _Mat holds four material numbers, with 0 meaning empty. Slots 0 and 1 feed the left branch
	/// and slots 2 and 3 the right.
	/// </summary>
	public void Refresh_WayView(int[] _Mat)
	{
		Show_DefaultWay();

		OnMaterial_Anything_L = (_Mat[0] != 0 || _Mat[1] != 0);
		OnMaterial_Anything_R = (_Mat[2] != 0 || _Mat[3] != 0);

		// Only slots the recipe uses count. With recipe slots 5, 0, 0, 7 and materials 3, 0, 0, 0
		// the set is not complete, because slot 3 is still empty.
		bool isCompleteSlot = true;
		for (int i = 0; i < 4; i++)
		{
			if (m_MixData.Slot[i] == 0) continue;
			if (_Mat[i] == 0)
			{
				isCompleteSlot = false;
				break;
			}
		}
		OnMaterial_Complete = isCompleteSlot;

		// With nothing placed, the white default layout from Show_DefaultWay stays as it is.
		if (OnMaterial_Anything_L == false && OnMaterial_Anything_R == false) return;

		// Show_DefaultWay set OnMaterial_Complete to false earlier in this same call, so a running
		// effect only ever sees the recomputed value. Returning before the red fill leaves the
		// effect alone to color the used parts.
		if (OnMaterial_Complete)
		{
			// One effect at a time: a running one keeps going while the slots stay filled.
			if (!isCompleteEffectOn) Timing.RunCoroutine(CompleteSlotOnEffect());

			return;
		}

		Set_MixWayState(Way_Root_Main, MixWayState.ENABLE_FILLED);

		if (OnMaterial_Anything_L)
			Set_MixWayState(Way_Root_MidL, MixWayState.ENABLE_FILLED);

		if (OnMaterial_Anything_R)
			Set_MixWayState(Way_Root_MidR, MixWayState.ENABLE_FILLED);

		for (int i = 0; i < 4; i++)
		{
			if (m_MixData.Slot[i] == 0) continue;

			if (_Mat[i] != 0)
				Set_MixWayState(Way_On_Slot[i], MixWayState.ENABLE_FILLED);
			else
				Set_MixWayState(Way_On_Slot[i], MixWayState.ENABLE_EMPTY);

			if (i == 0)
			{
				if (_Mat[i] != 0)
					Set_MixWayState(Way_Mid_Slot0, MixWayState.ENABLE_FILLED);
				else
					Set_MixWayState(Way_Mid_Slot0, MixWayState.ENABLE_EMPTY);
			}

			if (i == 3)
			{
				if (_Mat[i] != 0)
					Set_MixWayState(Way_Mid_Slot3, MixWayState.ENABLE_FILLED);
				else
					Set_MixWayState(Way_Mid_Slot3, MixWayState.ENABLE_EMPTY);
			}
		}
	}

	void Set_MixWayState(Image W, MixWayState _State, bool _ListAdd = false)
	{
		switch (_State)
		{
			case MixWayState.DISABLE: W.color = Color.gray; break;
			case MixWayState.ENABLE_EMPTY: W.color = Color.white; break;
			case MixWayState.ENABLE_FILLED: W.color = Color.red; break;
		}

		// Only Show_DefaultWay passes true, so the list receives each part the recipe uses and
		// none that it leaves gray.
		if (_ListAdd && _State == MixWayState.ENABLE_EMPTY)
			EnableWayImage.Add(W);
	}

	public void DisableWay_All()
	{
		Set_MixWayState(Way_Root_Main, MixWayState.DISABLE);
		Set_MixWayState(Way_Root_MidL, MixWayState.DISABLE);
		Set_MixWayState(Way_Root_MidR, MixWayState.DISABLE);

		Set_MixWayState(Way_Mid_Slot0, MixWayState.DISABLE);
		Set_MixWayState(Way_Mid_Slot3, MixWayState.DISABLE);

		for (int i = 0; i < 4; i++)
			Set_MixWayState(Way_On_Slot[i], MixWayState.DISABLE);
	}

	void Show_DefaultWay()
	{
		OnMaterial_Anything_L = false;
		OnMaterial_Anything_R = false;
		OnMaterial_Complete = false;

		// The list is rebuilt on every refresh so it matches the current recipe.
		EnableWayImage.Clear();

		Set_MixWayState(Way_Root_Main, MixWayState.ENABLE_EMPTY, true);

		if (m_MixData.Slot[0] != 0 || m_MixData.Slot[1] != 0)
			Set_MixWayState(Way_Root_MidL, MixWayState.ENABLE_EMPTY, true);
		else
			Set_MixWayState(Way_Root_MidL, MixWayState.DISABLE);

		if (m_MixData.Slot[2] != 0 || m_MixData.Slot[3] != 0)
			Set_MixWayState(Way_Root_MidR, MixWayState.ENABLE_EMPTY, true);
		else
			Set_MixWayState(Way_Root_MidR, MixWayState.DISABLE);

		if (m_MixData.Slot[0] != 0)
			Set_MixWayState(Way_Mid_Slot0, MixWayState.ENABLE_EMPTY, true);
		else
			Set_MixWayState(Way_Mid_Slot0, MixWayState.DISABLE);

		if (m_MixData.Slot[3] != 0)
			Set_MixWayState(Way_Mid_Slot3, MixWayState.ENABLE_EMPTY, true);
		else
			Set_MixWayState(Way_Mid_Slot3, MixWayState.DISABLE);

		for (int i = 0; i < 4; i++)
		{
			if (m_MixData.Slot[i] != 0)
				Set_MixWayState(Way_On_Slot[i], MixWayState.ENABLE_EMPTY, true);
			else
				Set_MixWayState(Way_On_Slot[i], MixWayState.DISABLE);
		}
	}

	IEnumerator<float> CompleteSlotOnEffect()
	{
		// Moves 0.005 along the gradient every 0.02 s, so one full sweep takes 200 steps, about 4
		// seconds, before starting again from 0.
		colorLightFlow = 0;
		isCompleteEffectOn = true;

		// Runs until a refresh or SetActive(false) leaves OnMaterial_Complete false. Resetting
		// isCompleteEffectOn then lets the next complete refresh start a new effect.
		while (OnMaterial_Complete)
		{
			for (int i = 0; i < EnableWayImage.Count; i++)
				EnableWayImage[i].color = EffectColor.Evaluate(colorLightFlow);

			colorLightFlow += 0.005f;
			if (colorLightFlow >= 1)
				colorLightFlow = 0;

			yield return Timing.WaitForSeconds(0.02f);
		}
		isCompleteEffectOn = false;
	}
}
