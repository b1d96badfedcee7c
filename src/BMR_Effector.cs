/*
 * Swaps this object's attached effect: the current one goes back to the in-game pool, and a named
 * prefab is loaded under this transform and initialized.
 */
using UnityEngine;

public class BMR_Effector : MonoBehaviour
{
    Transform tr;

    public GameObject nowEffectObj;
    
    public Effect_BMR nowEffectBmr;

    void Awake()
    {
        tr = GetComponent<Transform>();
    }

    public void ChangeEffectBMR(string _name)
    {
        if (nowEffectObj != null)
        {
            PoolManager.SavePoolObject(RootType.ROOT_IN_GAME, nowEffectObj);
            nowEffectObj = null;
        }

        nowEffectObj = PoolManager.LoadPoolObject("Effect/", _name, tr);
        // nowEffectBmr is null when the loaded object has no Effect_BMR, and InitEffect is then
        // skipped.
        nowEffectBmr = nowEffectObj.GetComponent<Effect_BMR>();
        if (nowEffectBmr != null)
        {
            nowEffectBmr.InitEffect();
        }
    }
}
