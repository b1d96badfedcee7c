/*
 * Converts reward amounts into counts of pooled pickup effects, then spawns that many gold, soul
 * and diamond effects at a point. SetDropData must run before PlayDrop.
 */
using UnityEngine;
using WB_Json;

public struct DropData
{
    const string DROP_G = "drop_gold";
    const string DROP_D = "drop_dia";
    const string DROP_S = "drop_soul";

    public int dropGold;
    public int dropSoul;
    public int dropDiamond;

    public void SetDropData(float _gold = 0, int _diamond = 0, int _soul = 0)
    {
        // For example, 35000 gold gives 3 effects, 10000 or less (including 0) gives 1, and 110000
        // or more is capped at 10. For diamonds, 25 gives 3 effects and 0 gives none.
        dropGold = _gold > 10000 ? (int)(_gold / 10000f) : 1;

        if (dropGold > 10)
            dropGold = 10;

        dropDiamond = (_diamond == 0) ? 0 : (_diamond / 10) + 1;

        dropSoul = _soul;
    }

    public void PlayDrop(Vector3 _point)
    {
        for (int i = 0; i < dropGold; i++)
        {
            PoolManager.LoadPoolingObject("Effect/", DROP_G, _point);
        }
        for (int i = 0; i < dropSoul; i++)
        {
            PoolManager.LoadPoolingObject("Effect/", DROP_S, _point);
        }
        for (int i = 0; i < dropDiamond; i++)
        {
            PoolManager.LoadPoolingObject("Effect/", DROP_D, _point);
        }
    }

}
