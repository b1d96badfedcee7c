/*
 * Rolls whether a combine of the currently selected mix recipe succeeds and applies the result to
 * the user's data. Both methods read the recipe from Selected.SelectCombine, so a mix must be
 * selected before either is called. TryCombine asks GetSuccessProbablyPercent for the chance and
 * charges gold and diamonds whatever the outcome. It then either consumes the materials and
 * creates the recipe's item, or lowers each material's base level. Entries of the material array
 * are item numbers looked up in the user's list, with 0 marking an unused slot, and account and
 * item data are saved at the end.
 */
using System.Collections.Generic;
using UnityEngine;

public class CombineCreator
{

    public float GetSuccessProbablyPercent(int[] _materials)
    {
        MixData mixData = Selected.SelectCombine.mixData;
        // Counts the recipe's non-zero slots; the summed material score is averaged over this
        // count, not over the number of materials actually supplied.
        int slotCount = 0;
        for (int i = 0; i < mixData.Slot.Length; i++)
        {
            if (mixData.Slot[i] != 0)
                slotCount++;
        }

        float values = 0;
        for (int i = 0; i < _materials.Length; i++)
        {
            if (_materials[i] == 0)
                continue;

            BMR_RawData raw = DataManager.User_BMRList.FindINumber(_materials[i]);

            //사용하는 슬롯에 따라서 재료템당 합계 수치가 달라짐.
            float value = ((int)raw.Lv_Base * (int)raw.Grade) * 0.5f;

            values += value;
        }
        // Example: two materials with Lv_Base 10 and Grade 2 each score 10*2*0.5 = 10, so values
        // is 20; with 2 used slots that is 20/2 = 10, and times 0.01 gives 0.1, which TryCombine
        // compares against a 0 to 100 roll.
        float result = (values / slotCount) * 0.01f;

        // The chance is capped at 100, the top of TryCombine's roll.
        if (result > 100f)
            result = 100f;

        return result;
    }

    public BMR_RawData TryCombine(int[] _materials)
    {
        MixData mixData = Selected.SelectCombine.mixData;

        int slotCount = 0;
        for (int i = 0; i < mixData.Slot.Length; i++)
        {
            if (mixData.Slot[i] != 0)
                slotCount++;
        }

        float per = GetSuccessProbablyPercent(_materials);
        float random = Random.Range(0f, 100f);
        // Unity's float Random.Range can return its maximum, so a chance of exactly 100 always
        // succeeds.
        bool Succeed = random <= per;

        // The cost is taken before the outcome is applied, so gold and diamonds are spent on
        // failure too.
        DataManager.User_Gold -= mixData.Gold;
        DataManager.User_Diamond -= mixData.Diamond;

        BMR_RawData newBMR = null;

        if (Succeed == true)
        {
            for (int i = 0; i < _materials.Length; i++)
            {
                if (_materials[i] == 0)
                    continue;
                DataManager.User_BMRList.Remove(_materials[i]);
            }
            // Grade 0 lets GetBMR draw a random grade within the recipe item's range; the new item
            // starts at base level 1.
            newBMR = ItemCreator.GetBMR(mixData.ID, 0, 1);
        }
        else
        {
            for (int i = 0; i < _materials.Length; i++)
            {
                if (_materials[i] == 0)
                    continue;

                BMR_RawData raw = DataManager.User_BMRList.GetFindFromINumber(_materials[i]);

                // Integer Random.Range excludes its maximum, so the roll is 50 to 99 and is split
                // by the slot count: with 3 slots and a roll of 80, each material loses 26 levels,
                // and the level never drops below 1.
                int levelLoss = Random.Range(50, 100) / slotCount;
                raw.Lv_Base -= levelLoss;
                if (raw.Lv_Base < 1)
                    raw.Lv_Base = 1;
            }
        }
        DataManager.Instance.SaveUserData(SaveDataType.AccountData);
        DataManager.Instance.SaveUserData(SaveDataType.BMRData);

        return newBMR;
    }
}
