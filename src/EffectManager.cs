/*
 * Spawns pooled visual effects at world points and animates two lightning materials by stepping
 * their texture offsets. Awake publishes the single instance and OnDestroy clears it. Start
 * launches an endless MEC coroutine: while GameManager.IsPlaying is true, it cycles a frame index
 * every 0.05 s and applies matching offsets from two four-entry tables. Otherwise it only polls
 * once a second. The static play methods take an object from PoolManager, place it and trigger it,
 * so they need PoolManager ready but do not need this instance.
 */
using System.Collections.Generic;
using UnityEngine;
using MEC;
using CodeStage.AntiCheat.ObscuredTypes;

public class EffectManager : MonoBehaviour
{
    private static EffectManager instance = null;
    public static EffectManager Instance
    {
        get
        {
            return instance;
        }
    }

    public const string Path_Effect = "Effect/";

    public Material[] BasicMaterials;
    public Material[] BasicMaterials_Square;
    public Color[] BaseColor_DMG;
    public Gradient Color_Raibow;
    public Color BaseColor_Purple;
    public Material[] Mat_Lightning;

    /// <summary>
    /// Each table holds four vertical offsets one eighth of the texture apart. The first covers
    /// 0.875 down to 0.5 and the second 0.375 down to 0, so the two materials show different
    /// strips. Mat_Lightning needs at least two entries.
    /// </summary>
    Vector2[] OffsetLightnig1 = new Vector2[] { new Vector2(0, 0.875f), new Vector2(0, 0.75f), new Vector2(0, 0.625f), new Vector2(0, 0.5f) };
    Vector2[] OffsetLightnig2 = new Vector2[] { new Vector2(0, 0.375f), new Vector2(0, 0.25f), new Vector2(0, 0.125f), new Vector2(0, 0f) };

    // Use this for initialization
    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // MaterialControl never exits on its own, so the offsets keep updating for as long as
        // Timing keeps the coroutine alive.
        Timing.Instance.RunCoroutineOnInstance(MaterialControl());
    }

    void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// Loads a pooled object from the Effect/ prefix by name at the point, then calls its enable
    /// hook so it starts playing.
    /// </summary>
    public static void PlayEffect(string _name, Vector2 _point)
    {
        PoolObject ListObject = PoolManager.LoadPoolingObject(Path_Effect, _name, _point);
        ListObject.ObjectOnEnable();
    }

    /// <summary>
    /// Takes a pooled Effect_HitBMR, moves it to the point and plays it with no damage type.
    /// </summary>
    public static void PlayBmrHit(Vector2 _point)
    {
        // 풀링된 객체 생성
        Effect_HitBMR EffectObject = PoolManager.LoadBmrHitEffect();

        Transform tailTransform = EffectObject.m_Transform;
        tailTransform.position = _point;

        EffectObject.PlayAction();
    }
    
    public static void PlayBasicHitEffect(DMG_Type _type, Vector2 _point)
    {
        // 풀링된 객체 생성
        Effect_HitBMR EffectObject = PoolManager.LoadBmrHitEffect();

        Transform tailTransform = EffectObject.m_Transform;
        tailTransform.position = _point;

        // Same pooled object as PlayBmrHit, but the damage type is passed to PlayAction.
        EffectObject.PlayAction(_type);
    }

    private IEnumerator<float> MaterialControl()
    {
        int frame = 0;

        while (true)
        {
            if (GameManager.IsPlaying)
            {
                // The index is advanced before use, so the first applied frame is 1 and the cycle
                // runs 1, 2, 3, 0, 1. Wrapping above 3 keeps it inside the four-entry tables.
                frame++;
                if (frame > 3)
                {
                    frame = 0;
                }
                Mat_Lightning[0].mainTextureOffset = OffsetLightnig1[frame];
                Mat_Lightning[1].mainTextureOffset = OffsetLightnig2[frame];

                yield return Timing.WaitForSeconds(0.05f);
            }
            else
            {
                // While not playing, the offsets stay frozen and the loop only rechecks once a
                // second.
                yield return Timing.WaitForSeconds(1f);
            }
        }

    }
}
