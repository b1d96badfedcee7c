/*
 * Holds the one inventory item and the one mix recipe the player has selected, as static state
 * read by the combine code and the UI. Select_BMR and Select_MIX set the selection and its flag,
 * and each getter returns null while its flag is off, so deselecting hides the stored references
 * without clearing them. Selecting an item also rebuilds its weapon and skill status, which
 * Refresh_BMR repeats for the same item after it changes.
 */
using UnityEngine;

/// <summary>
/// 물품창에서 선택된 BMR_Item 데이터를 저장하는 클래스.
/// </summary>
public class Selected
{
    private static BMR_RawData rawData = null;
    private static BMR_mData mData = null;
    private static SCV_InvenSlot slot = null;

    private static Status_Weapon stat = new Status_Weapon();
    private static Status_Skill skill = new Status_Skill();

    private static SCV_MixItem mix = null;
    
    private static bool onBMR = false;
    private static bool onMix = false;

    public static BMR_RawData Bmr_rawData
    {
        get
        {
            if (onBMR)
                return rawData;
            return null;
        }
    }
    public static BMR_mData Bmr_mData
    {
        get
        {
            if (onBMR)
                return mData;
            return null;
        }
    }

    /// <summary>
    /// UI_Inven 에 UI 갱신용도로 사용됨.
    /// </summary>
    public static Status_Weapon BmrStatus
    {
        get
        {
            if (onBMR)
                return stat;
            return null;
        }
    }
    public static Status_Skill BmrSkill
    {
        get
        {
            if (onBMR)
                return skill;
            return null;
        }
    }
    public static SCV_InvenSlot SelectSlot
    {
        get
        {
            if (onBMR)
                return slot;
            return null;
        }
    }
    public static SCV_MixItem SelectCombine
    {
        get
        {
            if (onMix)
                return mix;
            return null;
        }
    }

    public static bool IsSelecting_BMR
    {
        get
        {
            return onBMR;
        }
    }
    public static bool IsSelecting_MIX
    {
        get
        {
            return onMix;
        }
    }

    /// <summary>
    /// Deselecting only clears the flag and keeps the old references; selecting needs a non-null
    /// slot, because its data is read at once.
    /// </summary>
    public static void Select_BMR(bool _Select, SCV_InvenSlot _Slot = null)
    {
        onBMR = _Select;

        if(onBMR == false)
            return;

        slot = _Slot;
        rawData = _Slot.data;
        mData = DB.GetBMRmData(rawData);
        stat.InitStatus(rawData);
        skill.InitStatus(rawData.ID_Skill_1,rawData.ID_Skill_2,mData.Skill);
    }
    public static void Select_MIX(bool _Select, SCV_MixItem _Item)
    {
        // Re-selecting the mix that is already selected returns early and skips a redundant
        // combine panel refresh.
        if (onMix && _Select && mix.Equals(_Item))
            return;

        // Deselecting keeps the old mix reference and does not refresh the panel.
        onMix = _Select;

        if (onMix)
        {
            mix = _Item;
            UI_Manager.Instance.Pnl_Combine.Refresh();
        }
    }

    /// <summary>
    /// Re-reads master data and rebuilds status for the same raw item after its values change; it
    /// does nothing while no item is selected.
    /// </summary>
    public static void Refresh_BMR()
    {
        if(onBMR == false)
            return;

        mData = DB.GetBMRmData(rawData);
        stat.InitStatus(rawData);
        skill.InitStatus(rawData.ID_Skill_1, rawData.ID_Skill_2, mData.Skill);
    }

    /// <summary>
    /// Clears the selection; stat and skill start empty again for a later Select_BMR.
    /// </summary>
    public static void Kill()
    {
        rawData = null;
        mData = null;
        stat = new Status_Weapon();
        skill = new Status_Skill();
        slot = null;
        mix = null;
        onBMR = false;
        onMix = false;
    }
}
