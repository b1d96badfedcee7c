/*
 * Controls the single thrown weapon through flags that FixedUpdate advances while the game is
 * playing: thrown, circling, returning, resting. ThrowBMR moves it from the start zone to a
 * target, and it then circles until its duration drains. ReturnBMR brings it home, and after a 0.2
 * s delay the next throw is allowed. EquipInit_Weapon derives speed, curve, size, duration
 * recovery and damage from the equipped data plus shop bonuses. While it flies, hit skills are
 * checked about once per second.
 */
using MEC;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Animator), typeof(Rigidbody2D), typeof(CircleCollider2D))]
public class BMR : MonoBehaviour
{
    private static BMR instance;

    private SpriteRenderer SpriteBMR;
    private Animator bmr_Anim;
    private CircleCollider2D bmr_Col;

    [HideInInspector] public BMR_Effector bmr_Effector;
    [HideInInspector] public Transform bmr_Tr;
    /// <summary>
    /// Not assigned in Awake; every moving FixedUpdate step calls posChecker.OnCheck, so it must be
    /// set before the first throw.
    /// </summary>
    [HideInInspector] public UI_BMR_Checker posChecker;

    [Header("Boomerang Physics/Animation")]
    public float throw_Power;

    public bool isFly;
    private Vector3 targetPoint;
    private Vector3 returnPoint;

    public Vector2 throw_Dir;
    public float targetDist;
    public float curDist;

    private const string SPINON = "SpinOn";
    private const string THROWDELAY = "ThrowAbleDelay";

    private const string SFX_THROW = "bmr_throw";

    [HideInInspector] public BMR_RawData bmr_Data;
    [HideInInspector] public BMR_mData mData;

    [HideInInspector] public string bmr_Name;

    [HideInInspector] public float bmr_MaxDuration;
    [HideInInspector] public float bmr_Duration;

    [HideInInspector] public bool bmr_IsReturnShot;

    [Header("---------------------------------")]
    public float bmr_MoveSpd;
    public float bmr_ReturnSpd;
    public float bmr_CurvePow;
    public float bmr_DistSpd;

    public bool throw_Ready = true;

    public bool moveThrow;
    public bool moveCircle;
    public bool moveReturn;
    public bool isRest;

    public float timeThrow;
    public float timeThrow_Start;
    public float timeReturn;
    public float timeReturn_Start;

    public float throwDist;

    public bool pointerDown;

    /// <summary>
    /// Multiplier on the per-step duration refill while resting; EquipInit_Weapon recomputes it.
    /// </summary>
    [HideInInspector] public ObscuredFloat bmr_Recovery = 1f;
    /// <summary>
    /// Duration lost per FixedUpdate step in flight; ResetDuration replaces it with 0 during an
    /// active tutorial and 0.02 otherwise.
    /// </summary>
    private float DurationDecreaseValue = 0.015f;

    [HideInInspector] public DamageData DMG_Data = new DamageData(true);
    [HideInInspector] public DamageData MissDMG = new DamageData(false);

    [HideInInspector] public Status_Weapon Status_Equiped = new Status_Weapon();
    [HideInInspector] public Status_Skill Status_Skill = new Status_Skill();

    public bool isSkillReady;
    public float skillCheck_Flow;
    public float skillCheck_Start;

    public static BMR Instance
    {
        get
        {
            return instance;
        }
    }

    public bool ColliderEnableSet
    {
        set
        {
            bmr_Col.enabled = value;
        }
    }

    /// <summary>
    /// Reads the static instance, so it only works while a BMR object exists.
    /// </summary>
    public static float TotalDamage_BMR
    {
        get { return instance.Status_Equiped.GetAllTotalDamageValue(); }
    }

    void Awake()
    {
        instance = this;

        SpriteBMR = GetComponentInChildren<SpriteRenderer>();
        bmr_Effector = GetComponentInChildren<BMR_Effector>();
        bmr_Col = GetComponent<CircleCollider2D>();
        bmr_Anim = GetComponent<Animator>();
        bmr_Tr = GetComponent<Transform>();
    }

    #region Initialize
    public void InitFirstStart()
    {
        MissDMG.SetMissData(true);
        MEC.Timing.Instance.RunCoroutineOnInstance(InitThis());
    }

    private IEnumerator<float> InitThis()
    {
        yield return Timing.WaitUntilDone(CoroutineKeyward.WAIT_LOADING);

        // Equips the first user weapon flagged isEquip == 1 and stops; if none is flagged, nothing
        // is equipped.
        for (int i = 0; i < DataManager.User_BMRList.Count; i++)
        {
            if (DataManager.User_BMRList[i].isEquip == 1)
            {
                BMR_RawData _temp = DataManager.User_BMRList[i];

                EquipInit_Weapon(_temp);

                break;
            }
        }
    }

    public void EquipInit_Weapon(BMR_RawData _data)
    {
        bmr_Data = _data;
        Status_Equiped.InitStatus(bmr_Data);

        DMG_Data.InitData(Status_Equiped);

        // The shop level is offset by one, so level 0 already gives 1%: recovery = 1 + maxDuration
        // × 0.01 × (level + 1), e.g. max 100 at level 2 gives 1 + 100 × 0.03 = 4.
        int _shopLvDurationValue = (int)DataManager.User_ShopData.BonusDurationRegen + 1;

        bmr_MaxDuration = 0f;
        bmr_MaxDuration = Status_Equiped.Duration_Max;

        bmr_Duration = 0f;
        bmr_Duration = bmr_MaxDuration;
        bmr_Recovery = 1f + (bmr_MaxDuration * (0.01f * _shopLvDurationValue));

        // Each BonusWeaponSpd level adds 5%: level 4 gives 1.2 units of travel per circling step.
        bmr_MoveSpd = 1f * (1 + (int)DataManager.User_ShopData.BonusWeaponSpd * 0.05f);

        // Return time shrinks as speed grows: 0.4 / 1.2 ≈ 0.33 s to fly home at level 4.
        bmr_ReturnSpd = 0.4f / bmr_MoveSpd;

        // Turn per circling step scales by the same factor, so level 4 gives 3 × 1.2 = 3.6
        // degrees.
        bmr_CurvePow = 3f * (1f + (int)DataManager.User_ShopData.BonusWeaponSpd * 0.05f);
        // Throw-time multiplier drops 2% per speed level, e.g. 0.92 at level 4, which shortens the
        // outbound leg.
        bmr_DistSpd = 1f - (int)DataManager.User_ShopData.BonusWeaponSpd * 0.02f;

        // Each BonusWeaponSize level enlarges the weapon by 5%.
        bmr_Tr.localScale = Unit.Vector3_One * (1 + (int)DataManager.User_ShopData.BonusWeaponSize * 0.05f);

        SpriteBMR.sprite = SpriteManager.GetIcon_BMR(DB.GetBMRmData(bmr_Data).Prefab);

        bmr_Anim.speed = 1f * (1f + (int)DataManager.User_ShopData.BonusWeaponSpd * 0.05f);

        mData = DB.GetBMRmData(bmr_Data);
        bmr_Name = DB.DB_TextData[mData.Name];

        bmr_Effector.ChangeEffectBMR(mData.Effect_Bmr);
        Status_Skill.InitStatus((int)bmr_Data.ID_Skill_1, (int)bmr_Data.ID_Skill_2, mData.Skill, true);
        PoolManager.BmrHitAllColorSet(mData.Effect_Hit);

        UI_Manager.Instance.Pnl_TopInfo.RefreshInfo_BMR();
    }
    #endregion

    /// <summary>
    /// Re-runs the full equip setup with the current weapon data, which also refills duration to
    /// the maximum.
    /// </summary>
    public void RefreshBMRStatus()
    {
        EquipInit_Weapon(bmr_Data);
    }

    public void ResetDuration()
    {
        bmr_Duration = bmr_MaxDuration;

        if (TutorialObject.isActiveTutorial)
        {
            DurationDecreaseValue = 0f;
        }
        else
        {
            DurationDecreaseValue = 0.02f;
        }
    }

    void FixedUpdate()
    {
        if (GameManager.IsPlaying)
        {
            if (moveThrow)
            {
                timeThrow = Time.time - timeThrow_Start;
                // Both elapsed time and throwDist are in seconds, so the weapon reaches
                // targetPoint when timeThrow equals throwDist; Lerp clamps t to 1.
                bmr_Tr.position = Vector3.Lerp(ObjTr.Instance.tr_StartZone.position, targetPoint, timeThrow / throwDist);

                // The switch to circling happens after this step's move, and the step still drains
                // duration.
                if (timeThrow >= (throwDist))
                {
                    moveThrow = false;
                    moveCircle = true;
                }

                CheckDuration();
                posChecker.OnCheck();
            }
            else if (moveCircle)
            {
                // Moving forward along local x while turning by bmr_CurvePow each step traces a
                // circle.
                bmr_Tr.Translate(bmr_MoveSpd, 0f, 0f, Space.Self);
                bmr_Tr.Rotate(0f, 0f, bmr_CurvePow);

                CheckDuration();
                posChecker.OnCheck();
            }
            else if (moveReturn)
            {
                timeReturn = Time.time - timeReturn_Start;
                // Interpolates from the point where ReturnBMR captured returnPoint back to the
                // start zone over bmr_ReturnSpd seconds.
                bmr_Tr.position = Vector3.Lerp(returnPoint, ObjTr.Instance.tr_StartZone.position, timeReturn / (bmr_ReturnSpd));

                if (timeReturn >= (bmr_ReturnSpd))
                {
                    bmr_Tr.position = ObjTr.Instance.tr_StartZone.position;
                    bmr_Tr.rotation = Quaternion.Euler(0, 0, 0);
                    bmr_Anim.SetBool(SPINON, false);
                    // Restores the critical chance that ReturnBMR raised to 100 for the return
                    // leg.
                    DMG_Data.Per_Cri = Status_Equiped.Critical_Per;
                    bmr_IsReturnShot = false;

                    moveReturn = false;
                    isRest = true;
                    // Invoke by name calls ThrowAbleDelay after 0.2 s to reopen throw_Ready, so
                    // renaming that method breaks the call silently.
                    Invoke(THROWDELAY, 0.2f);
                }

                posChecker.OnCheck();
            }
            else if (isRest)
            {
                // Resting refill per step is 0.02 × recovery, or 0.1 × recovery while the duration
                // buff is on; a recovery of 4 gives 0.08 or 0.4.
                if (bmr_Duration < bmr_MaxDuration)
                {
                    if (ShopManager.Instance.isOn_BuffDuration == false)
                    {
                        bmr_Duration += 0.02f * bmr_Recovery;
                    }
                    else
                    {
                        bmr_Duration += 0.1f * bmr_Recovery;
                    }
                }

                if (GameManager.NowModeIsTimeLimted)
                {
                    if (BMR_Ctrl.IsAutoFire)
                    {
                        // In timed modes auto-fire also throws a partly refilled weapon once the
                        // remaining time is no more than its duration, so no time is lost waiting
                        // for a full refill.
                        if (GameManager.LeftTime <= bmr_Duration) //# 만일, 인게임에서 남은 시간이, Duration(내구도)보다 적을 경우 
                        {
                            BMR_Ctrl.Instance.ThrowToCenterPoint();
                        }
                        else if (bmr_MaxDuration <= bmr_Duration)
                        {
                            BMR_Ctrl.Instance.ThrowToCenterPoint();
                        }
                    }
                }
                else
                {
                    if (BMR_Ctrl.IsAutoFire)
                    {
                        if (bmr_MaxDuration <= bmr_Duration)
                        {
                            BMR_Ctrl.Instance.ThrowToCenterPoint();
                        }
                    }
                }
            }
        }

        // Runs whether or not the game is playing: while isSkillReady, each interval longer than 1
        // s restarts the timer and fires the hit skill if the weapon has one.
        if (isSkillReady == true)
        {
            skillCheck_Flow = Time.time - skillCheck_Start;

            if (skillCheck_Flow > 1f)
            {
                skillCheck_Flow = 0f;
                skillCheck_Start = Time.time;
            
                if (Status_Skill.HasHitActive)
                {
                    Status_Skill.ActiveHitSkill();
                }
            }
        }
    }

    public void ThrowBMR(Vector2 _point)
    {
        if (throw_Ready == false)
        {
            return;
        }

        SFX.PlaySFX(SFX_THROW);

        bmr_Anim.SetBool(SPINON, true);

        moveThrow = true;
        isRest = false;

        targetPoint = _point;

        // throwDist is the outbound flight time, distance × 0.02 × bmr_DistSpd; 50 units at 0.92
        // gives 0.92 s.
        throwDist = (Vector2.Distance(bmr_Tr.position, _point) * 0.02f) * bmr_DistSpd;

        timeThrow_Start = Time.time;

        // Further throws stay blocked until the return ends and ThrowAbleDelay runs, or until
        // BMR_EndResetPotion resets the state.
        throw_Ready = false;

        WBUtil.LookAt2D(bmr_Tr, _point);

        isSkillReady = true;
        skillCheck_Flow = 0f;
        skillCheck_Start = Time.time;
    }

    public void ReturnBMR()
    {
        // Repeated calls during the return leg are ignored, so returnPoint and the start time are
        // not reset mid-flight.
        if (moveReturn == true)
        {
            return;
        }

        moveCircle = false;
        moveThrow = false;

        moveReturn = true;
        timeReturn_Start = Time.time;
        returnPoint = bmr_Tr.position;

        // Every hit on the return leg is critical, and bmr_IsReturnShot marks those hits.
        DMG_Data.Per_Cri = 100f;
        bmr_IsReturnShot = true;

        isSkillReady = false;

        Timing.RunCoroutine(ReturnColliderCtrl());
    }

    private void CheckDuration()
    {
        // Drains duration once per flying step; at zero or below the weapon is sent back.
        bmr_Duration -= DurationDecreaseValue;

        if (bmr_Duration <= 0f)
        {
            ReturnBMR();
        }
    }

    void ThrowAbleDelay()
    {
        throw_Ready = true;
    }

    private IEnumerator<float> ReturnColliderCtrl()
    {
        bmr_Col.enabled = false;
        yield return Timing.WaitForOneFrame;
        bmr_Col.enabled = true;
    }

    /// <summary>
    /// Puts the weapon back at rest in the start zone without a return leg. It clears the movement
    /// flags, restores critical chance, reopens throwing, stops the skill timer, and hides the aim
    /// direction and position checker.
    /// </summary>
    public void BMR_EndResetPotion()
    {
        moveCircle = false;
        moveReturn = false;
        moveThrow = false;
        bmr_IsReturnShot = false;

        DMG_Data.Per_Cri = Status_Equiped.Critical_Per;

        throw_Ready = true;
        isRest = true;

        bmr_Anim.SetBool(SPINON, false);

        bmr_Tr.position = ObjTr.Instance.tr_StartZone.position;
        bmr_Tr.rotation = Quaternion.Euler(0, 0, 0);

        skillCheck_Flow = 0f;
        skillCheck_Start = Time.time;
        isSkillReady = false;

        BMR_Ctrl.Instance.aim_Direction.ThrowDirectionOnOff(false);
        posChecker.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        instance = null;
        SpriteBMR = null;
    }
}
