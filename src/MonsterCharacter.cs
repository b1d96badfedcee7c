/*
 * Drives one pooled monster from spawn to death and handles everything that happens to it in
 * between. InitMonsterData resets and fills its stats and skills, then sets NowState to IDLE. Each
 * state change runs DoAction, which schedules the next random state through name-based Invoke
 * calls, so the monster moves between IDLE, MOVE and SKILL on timers. Hits from collisions,
 * triggers or animation events all go through DamagedByBMR. When HP reaches zero, the DEATH state
 * pays out drops, leaves MonsterList and, after the death animation, returns the object to the
 * pool. Buff skills are timed by MEC coroutines that read shared per-skill dictionaries.
 */
using System.Collections.Generic;
using UnityEngine;
using MEC;

public class MonsterCharacter : MonoBehaviour, System.IEquatable<MonsterCharacter>
{
    #region SET_FIELD
    // enemy가 바라보는 방향
    private enum DirectionMob : byte { Right, Left }
    /// <summary>
    /// Facing is shown by mirroring the body's x scale: LEFT keeps Unit.Vector3_One and RIGHT flips
    /// x to -1.
    /// </summary>
    private static readonly Vector3 LEFT = Unit.Vector3_One;
    private static readonly Vector3 RIGHT = new Vector3(-1, 1, 1);

    /// <summary>
    /// One shared comparer instance is the key comparer for both skill dictionaries of every
    /// monster.
    /// </summary>
    private static MonsterSkillConditionComparer Comparer = new MonsterSkillConditionComparer();

    #region ESSENTIAL
    /* ===> ESSENTIAL REF*/
    public EnemyObject RootObject;
    public TargetType ObjectType;
    public int ObjectID;
    public Rigidbody2D moveRigid;
    public Transform mob_BodyTransform;
    public CapsuleCollider2D mob_Collider;
    public MonsterAnimation Anim;
    public MonsterHUD onHUD;

    /*====> INIT DATA*/
    [HideInInspector] public MonsterType mobType;
    [HideInInspector] public MonsterData mobData;
    protected MonsterStatus Status = new MonsterStatus();
    #endregion


    #region SKILL_BUFF  
    private bool Buff_DefenceUP;
    private bool Buff_Invincible;
    private bool Buff_Absorption;
    #endregion

    #region METHOD_STRING
    /// <summary>
    /// These strings are method names for Unity's Invoke and for message calls. Renaming any target
    /// method without updating its string silently stops that call from happening.
    /// </summary>
    public const string DMG_SKILL = "DamagedByBMRSkill";
    public const string DMG_BMR = "DamagedByBMR";
    const string END_RIGIDCTRL = "RigidCtrlEnd";
    const string NEXT = "PreserveNextAction";
    const string SKILLDELAY = "SkillDelay";
    const string DIE = "SetDeath";
    #endregion


    private Mob_State state;
    public MonsterSkill Skill1;
    public MonsterSkill Skill2;
    /// <summary>
    /// HP and the resistance values are read from and written to the shared Status object, so
    /// DamagedByBMR and SkillApply act directly on the values that InitStatus computed.
    /// </summary>
    public float HP { get { return Status.Hp_Current; } set { Status.Hp_Current = value; } }
    public float MAX_HP { get { return Status.Hp_Max; } }
    public float Def { get { return Status.Def_Value; } }
    public DMG_Type RegT { get { return Status.Reg_Type; } }
    public float RegV { get { return Status.Reg_Percent; } }

    [Space(10)]
    #region FLAG
    public bool moveAble = true;
    public bool isStun;                 // 활성화 되면 다음 상태로 진입하지 않고 isStun 해제 시 전 상태로 넘어가며 isStun을 false로 바꿔줌 
    public bool isKnockback;            // isStun false 전용 상태. 정해진 시간만큼 넉백 효과 발생
    public bool isDie;
    public bool isActive;
    private bool SkillUseAble = true;
    #endregion



    #region STATE
    /// <summary>
    /// The animation plays only when the state actually changes, but DoAction runs on every
    /// assignment. Setting IDLE while already IDLE therefore schedules another PreserveNextAction
    /// without restarting the animation.
    /// </summary>
    protected Mob_State NowState
    {
        get { return state; }
        set
        {
            if (state != value)
                Anim.PlayAnim(value);

            state = value;
            DoAction(state);
        }
    }
    #endregion
    #region IDLE
    public float moveTime;
    #endregion
    #region MOVE
    public Vector2 moveDir;

    // 몬스터 최초 Dir과 크로스체크
    private DirectionMob nowDir = DirectionMob.Left;
    #endregion
    #region ATTACK
    /// <summary>
    /// A single reused buffer holds the per-type damage of the latest hit. It is reset at the start
    /// of each DamagedByBMR call and then handed to the damage text.
    /// </summary>
    private DamageData DamagedData = new DamageData(notmiss: true);
    #endregion
    #region SKILL
    protected bool readyMSC;

    // 스킬 적용 여부. 사용 중 다시 스킬 사용시 Dictionary에서 적용 시간만 초기화 시켜주고 Coroutine 시작 x
    private Dictionary<MonsterSkill, bool> appliedSkills = new Dictionary<MonsterSkill, bool>(Comparer);
    /// <summary>
    /// Holds the seconds each timed buff has left. SkillApplyCoroutine counts it down, and
    /// SkillApply can raise it again while the buff is running.
    /// </summary>
    private Dictionary<MonsterSkill, float> leftSkillTimes = new Dictionary<MonsterSkill, float>(Comparer);

    #region EFFECT
    public const string eff_Heal = "eff_m_skill_heal";
    public const string eff_DefUp = "eff_m_skill_defup";
    public const string eff_Invincible = "eff_m_skill_invincible";
    public const string eff_Absorption = "eff_m_skill_absorption";
    #endregion
    #endregion

    #endregion

    public MonsterCharacter() { }

    #region INITIALIZE
    /// <summary>
    /// The Unity instance ID becomes the identity used by Equals, GetHashCode and
    /// MonsterList.RemoveMonster.
    /// </summary>
    protected void Awake()
    {
        ObjectID = this.GetInstanceID();
    }

    /// <summary>
    /// State 중 가장 먼저 진입하는 함수
    /// </summary>
    public void InitMonsterData(MonsterData _data, Cell _startCell, int _StageID = -1)
    {
        ObjectType = TargetType.Monster;
        // The reset runs first because it clears both skills to NONE and sets the root scale back
        // to one. Skills and the hero scale are assigned after it.
        ResetMonsterData(true);

        isActive = true;
        mobData = _data;
        mobType = mobData.MobType;    // 몬스터 최초 상태는 idle 상태
        Status.InitStatus(mobData, _StageID);
        Anim.InitAnimation();

        Skill1 = _data.Skill1;
        Skill2 = _data.Skill2;
        // Hero monsters are shown at 1.5 times size. The next pooled use undoes this through
        // ResetMonsterData.
        if (mobData.MobType == MonsterType.HERO)
            RootObject.m_Transform.localScale = Unit.Vector3_One * 1.5f;

        // Dictionary.Add throws on a key that already exists, so the buff entries are added only
        // once per object, even across many reuses from the pool.
        if (!readyMSC)
            ReadyMSC();

        onHUD.gameObject.SetActive(false);
        isKnockback = false;
        SkillUseAble = true;
        RootObject.m_Transform.position = _startCell.Transform.position;
        NowState = Mob_State.IDLE;
        // Random.Range with int arguments excludes the maximum, so this picks 0 or 1, which is
        // Right or Left.
        nowDir = (DirectionMob)Random.Range(0, 2);
        mob_BodyTransform.localScale = nowDir == DirectionMob.Left ? LEFT : RIGHT;
    }

    /// <summary>
    /// Pooling 된 NPC가 꺼낸 직후 실행
    /// </summary>
    /// <param name="_isActive">스폰 활성화 여부 -> false면 초기화만 하고 SetActive(false) 즉시 실행</param>
    public void ResetMonsterData(bool _isActive)
    {
        // With _isActive false, the rigidbody is taken out of the physics simulation. The collider
        // is still re-enabled, because the DEATH state turns it off.
        isActive = _isActive;
        isDie = false;
        Skill1 = MonsterSkill.NONE;
        Skill2 = MonsterSkill.NONE;
        moveRigid.simulated = _isActive;
        mob_Collider.enabled = true;
        RootObject.m_Transform.localScale = Unit.Vector3_One;
    }
    #endregion
    #region DAMAGED_BMR
    /// <summary>
    /// BMR 원거리 공격시 실행되는 메서드
    /// </summary>
    /// <param name="_DMGData"></param>
    public void DamagedByBMR(DamageData _DMGData)
    {
        // 패배한 상태면 화면 흔들려도 계산 안함
        if (!GameManager.IsPlaying) return;
        // Once HP has dropped to zero or below, later hits in the same frame do nothing, and DEATH
        // is never entered twice.
        if (isDie) return;

        // 로컬화 - 싱글톤 접근 X
        bool isMiss = _DMGData.isMiss;
        // Per_Cri is a percent. For example, with Per_Cri 25, a roll from 0 to 100 that comes out
        // at 25 or below makes the whole hit critical.
        bool isCritical = Random.Range(0f, 100f) <= _DMGData.Per_Cri ? true : false;
        float curCri = (float)_DMGData.Dmg_Cri;
        float dmg = 0;

        DamagedData.ResetData();
        DamagedData.isMiss = isMiss;
        foreach (var item in _DMGData.DmgInfo)
        {
            // Every damage type in the hit is handled on its own. For example, a value of 100 with
            // Dmg_Cri 2 gives 200 on a critical hit.
            dmg = isCritical ? (float)item.Value * (float)_DMGData.Dmg_Cri : (float)item.Value;

            float _dmgVal = 0f;

            // if buf stat value
            float myResPercent = Buff_DefenceUP ? Status.Reg_Percent * 2 : Status.Reg_Percent;
            // Resistance cuts only damage whose type matches Reg_Type. DefenceUP doubles it, so a
            // resistance of 0.3 becomes 0.6, and the 0.99 cap keeps at least 1 percent of the
            // damage. Continuing the example, 200 same-type damage becomes 80.
            if (myResPercent > 0.99f) myResPercent = 0.99f;

            // 같은 속성이 아니라면
            if (Status.Reg_Type != item.Key)
            {
                _dmgVal = dmg;
            }
            // 속성이 같을 경우
            else
            {
                _dmgVal = dmg * (1f - myResPercent);
            }
            // A hit that is not invincible deals at least 1 per damage type. This floor is applied
            // before the buff checks below.
            if (_dmgVal <= 0f) _dmgVal = 1f;

            // Invincible sets the damage to 0, and Absorption then negates it. While Absorption is
            // active alone, the damage turns into healing.
            if (Buff_Invincible) _dmgVal = 0f;
            if (Buff_Absorption) _dmgVal = -_dmgVal;
            // The global skill multiplier for this damage type scales the damage, the healing from
            // Absorption and the number that is shown.
            _dmgVal *= BMR.Instance.Status_Skill.GetBuffValue(_T: item.Key);

            DamagedData.AddDamageData(item.Key, _dmgVal);
            // A miss still records the damage numbers but leaves HP unchanged. Healing from
            // Absorption is capped at MAX_HP.
            if (!isMiss) HP -= _dmgVal;
            if (HP > MAX_HP) HP = MAX_HP;
        }
        #region DMG_TEXT
        // A miss passes a null damage map to the damage text. The camera shakes only for critical
        // hits that land.
        if (!isMiss)
        {
            if (OptionManager.Instance.onDMG)
                PoolManager.Instance.CreateDamageText(ref mob_BodyTransform, DamagedData.DmgInfo, isCritical, curCri);

            if (OptionManager.Instance.onHUD)
                onHUD.Show();
            if (isCritical) MainCam.Instance.Shake();
        }
        else
        {
            if (OptionManager.Instance.onDMG)
                PoolManager.Instance.CreateDamageText(ref mob_BodyTransform, null, false, 1f);
            if (OptionManager.Instance.onHUD)
                onHUD.Show();
        }
        #endregion

        #region DEATH
        // Only monsters of type Monster enter the DEATH state. Other object types are just marked
        // isDie.
        if (!isDie && HP <= 0f)
        {
            isDie = true;
            if (ObjectType == TargetType.Monster)
                NowState = Mob_State.DEATH;
        }
        #endregion

    }

    /// <summary>
    /// BMR Skill and BMR Attack -- 이 함수는 Invoke로 SkillAnim의 특정 부분에서 쓰임 Bullet에서는 SendMessage(Damaged_BMR) 사용
    /// </summary>
    /// <param name="skillIdx">스킬 숫자</param>
    public void DamagedByBMRSkill(int skillIdx)
    {
        // skillIdx must be a valid index into both Skills and DMG, because the same index is used
        // for the hit effect and for the damage.
        EffectManager.PlayBasicHitEffect(BMR.Instance.Status_Skill.Skills[skillIdx].DmgType, mob_BodyTransform.position);
        DamagedByBMR(BMR.Instance.Status_Skill.DMG[skillIdx]);
    }

    #endregion

    #region ACTION
    /// <summary>
    /// Idle -> Move -> Skill
    /// </summary>
    private Mob_State RandomNextAction()
    {
        Mob_State _s = Mob_State.IDLE;
        // Random.Range excludes the maximum, so this draws from the first two or three Mob_State
        // values. SKILL is only reachable when Skill1 is set.
        int actionCount = Skill1 == MonsterSkill.NONE ? 2 : 3;
        while (true)
        {
            // While skills are on cooldown, a draw of SKILL is rejected and redrawn. IDLE and MOVE
            // can always be drawn, so the loop always ends.
            _s = (Mob_State)Random.Range(0, actionCount);
            if (_s == Mob_State.SKILL && !SkillUseAble)
                continue;

            break;
        }

        // A new MOVE state picks its direction here, before the state is assigned and FixedUpdate
        // starts applying velocity.
        if (_s == Mob_State.MOVE) Init_MoveStatePath();
        return _s;
    }

    private void DoAction(Mob_State _State)
    {
        switch (_State)
        {
            case Mob_State.IDLE:
                moveRigid.velocity = Unit.Vector2_Zero;
                moveAble = false;
                // Each non-death state ends by invoking PreserveNextAction. IDLE lasts 1 to 4
                // seconds and MOVE lasts 1 to 3.
                Invoke(NEXT, Random.Range(1f, 4f));
                break;

            case Mob_State.MOVE:
                moveAble = true;
                Invoke(NEXT, Random.Range(1f, 3f));
                break;

            case Mob_State.SKILL:
                moveRigid.velocity = Unit.Vector2_Zero;
                moveAble = false;
                SkillUseAble = false;
                // Random.Range(0, 3) returns 0, 1 or 2, so Skill2 is cast one time in three and
                // Skill1 two times in three. A NONE skill matches no case in CastSkill and does
                // nothing.
                int Skill_Idx = Random.Range(0, 3) == 0 ? 2 : 1;
                if (Skill_Idx == 1) CastSkill(Skill1);
                else if (Skill_Idx == 2) CastSkill(Skill2);
                // The next action waits for the skill animation. SkillUseAble comes back 5 to 7
                // seconds later through SkillDelay.
                Invoke(NEXT, Anim.AnimationTime_Skill);
                Invoke(SKILLDELAY, Random.Range(5f, 7f));
                break;

            // Drops are paid and the monster is removed from the live list right away. The object
            // goes back to the pool only after the death animation's length, through SetDeath.
            case Mob_State.DEATH:
                AddScore();
                moveRigid.simulated = false;
                moveAble = false;
                mob_Collider.enabled = false;
                MonsterList.RemoveMonster(this);
                Invoke(DIE, Anim.AnimationTime_Death);
                break;
        }
    }


    private void PreserveNextAction()
    {
        // A PreserveNextAction that was scheduled before death can still fire before SetDeath
        // cancels it, so it must not pick a new state.
        if (isDie) return;
        NowState = RandomNextAction();
    }

    private void SkillDelay()
    {
        SkillUseAble = true;
    }
    /// <summary>
    /// Death 관련 State - 여기서 SaveEnemy() 호출
    /// </summary>
    private void SetDeath()
    {
        ResetAllMSC();
        isActive = false;
        // CancelInvoke drops any pending next-action, skill-cooldown or knockback-end calls, so
        // none of them run on the object once it is pooled.
        CancelInvoke();
        PoolManager.SaveEnemy(RootObject);
    }
    #endregion
    #region MOVE_ACTION
    private void FixedUpdate()
    {
        // Velocity is rewritten every physics step only while moving. Knockback and stun pause
        // this, so the impulse from AddForce is not overwritten.
        if (moveAble
            && !isStun
            && !isKnockback)
            moveRigid.velocity = moveDir * mobData.MoveSpd;
    }

    private void Init_MoveStatePath()
    {
        // Movement speed depends on the direction that is drawn, because the table vectors have
        // different lengths. For example, (0, 10) has length 10 and (5, 5) has length about 7.07.
        moveDir = Direction.GetRandiomDir();

        // Facing flips only when the sign of x points against the current facing. A purely
        // vertical direction with x equal to 0 keeps the current facing.
        if (moveDir.x > 0f && nowDir == DirectionMob.Left)
        {
            nowDir = DirectionMob.Right;
            mob_BodyTransform.localScale = RIGHT;
        }
        else if (moveDir.x < 0f && nowDir == DirectionMob.Right)
        {
            nowDir = DirectionMob.Left;
            mob_BodyTransform.localScale = LEFT;
        }
    }

    /// <summary>
    /// moveDir을 반대방향으로 설정해주는 메서드. 셀경계에서 대각선으로 갈 수 없게 설계된걸 피하려 만듦. y 반전일 경우 isVertical = true;
    /// </summary>
    public void MoveDirectionInvert(bool isVertical)
    {
        // Component-wise multiplication mirrors one axis. For example, (5, 5) with isVertical true
        // becomes (5, -5). Facing is then updated with the same rule as Init_MoveStatePath.
        moveDir = isVertical ? moveDir * new Vector2(1, -1) : moveDir * new Vector2(-1, 1);

        if (moveDir.x > 0f && nowDir == DirectionMob.Left)
        {
            nowDir = DirectionMob.Right;
            mob_BodyTransform.localScale = RIGHT;
        }
        else if (moveDir.x < 0f && nowDir == DirectionMob.Right)
        {
            nowDir = DirectionMob.Left;
            mob_BodyTransform.localScale = LEFT;
        }

    }
    #endregion
    #region END_ACTION
    private void AddScore()
    {
        // Kill count and rewards are added once per death, because DEATH is entered only from the
        // isDie check in DamagedByBMR.
        GameManager.Instance.AddKillCount(mobData.MobType);

        DropData drop = new DropData();
        float _dropMoney = 0f;
        int _dropDia = 0;
        // Soul starts at 1, so a type that matches no branch still drops 1 soul and 0 gold.
        int _dropSoul = 1;
        if (mobData.MobType == MonsterType.NORMAL)
        {
            // Example: at stage 10 with AddGold 5, a normal monster drops 90 gold. The gold buff
            // makes that 135, the 2X purchase makes it 270, and TIMEATTACK makes it 405.
            _dropMoney = GameManager.NowStageID * mobData.AddGold + 40f;
            _dropSoul = 1;
            // The roll is out of 100, so this gives a 0.5 percent diamond chance.
            if (Random.Range(0f, 100f) < 0.5f)
                _dropDia = 1;
        }
        else if (mobData.MobType == MonsterType.HERO)
        {
            // 영웅 몬스터
            _dropMoney = GameManager.NowStageID * mobData.AddGold * 10 + 1000f;
            _dropSoul = 2;
            _dropDia = 1;
        }
        else if (mobData.MobType == MonsterType.SPECIAL)
        {
            // 랜덤 버드
            _dropMoney = GameManager.NowStageID * mobData.AddGold + 100f;
            _dropDia = Random.Range(20, 41);
            _dropSoul = 1;
        }
        else if (mobData.MobType == MonsterType.BOSS)
        {
            // 보스 스테이지
            _dropMoney = GameManager.NowStageID * mobData.AddGold + 200f;

            switch (GameManager.GameMode)
            {
                case G_GameMode.STANDARD:
                    // In standard mode, a boss on a stage beyond the saved best stage gives 50
                    // diamonds, and otherwise 2.
                    _dropDia = ((int)DataManager.User_ScoreInfo.Standard_MaxStage < GameManager.NowStageID) ? 50 : 2;
                    break;
                case G_GameMode.MONSTERFEST:
                    _dropDia = 10 * (int)GameManager.D_MonsterFest;
                    break;
                default:
                    _dropDia = 2;
                    break;
            }
            _dropSoul = 4;
        }

        // The multipliers are applied in sequence and stack by multiplication with the mode
        // bonuses below.
        if (ShopManager.Instance.isOn_BuffGold)                      // 골드 버프 적용시 '1.5배'
            _dropMoney *= 1.5f;

        if ((bool)DataManager.User_ShopData.on_GetGold_2X)   // 유료 상품 골드 2배환급 구매했을시
            _dropMoney *= 2;

        if ((bool)DataManager.User_ShopData.on_Diamond_2X)   // 유료 상품 다이아 2배환급 구매했을시
            _dropDia *= 2;

        if ((bool)DataManager.User_ShopData.on_GetSoul_2X)   // 유료 상품 소울 2배환급 구매했을시
            _dropSoul *= 2;

        // Only TIMEATTACK and MONSTERFEST add score. RETURNSHOT doubles all three rewards.
        switch (GameManager.GameMode)
        {
            case G_GameMode.TIMEATTACK:
                _dropMoney *= 1.5f;
                GameManager.Instance.AddScore(mobData.Score);
                break;
            case G_GameMode.RETURNSHOT:
                _dropMoney *= 2;
                _dropDia *= 2;
                _dropSoul *= 2;
                break;
            case G_GameMode.MONSTERFEST:
                _dropMoney *= 1.5f;
                GameManager.Instance.AddScore(mobData.Score);
                break;
        }

        // The totals are credited to the result here. The DropData below only plays the drop at
        // the body's position.
        GameManager.Instance.AddResultGold(_dropMoney);
        GameManager.Instance.AddResultDiamond(_dropDia);
        GameManager.Instance.AddResultSoul(_dropSoul);

        drop.SetDropData(_dropMoney, _dropDia, _dropSoul);

        drop.PlayDrop(mob_BodyTransform.position);
    }
    #endregion

    #region DAMAGE_RIGID_CTRL
    // BMR 레이어 = 8
    private void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.layer == 8)
        {
            // Bosses and non-Monster objects take the hit but are never pushed.
            if (ObjectType == TargetType.Monster && mobType != MonsterType.BOSS)
            {
                // The vector points from BMR to the monster, so the knockback pushes the monster
                // away from it.
                Vector2 dir = mob_BodyTransform.transform.position - BMR.Instance.bmr_Tr.position;
                Knockback(dir.normalized);
            }
            SFX.PlaySFX("hit_basic");

            // In RETURNSHOT mode, only a hit while bmr_IsReturnShot is set deals real damage. Any
            // other hit goes through MissDMG.
            if (GameManager.GameMode != G_GameMode.RETURNSHOT)
                DamagedByBMR(BMR.Instance.DMG_Data);
            else
            {
                if (BMR.Instance.bmr_IsReturnShot)
                    DamagedByBMR(BMR.Instance.DMG_Data);
                else
                    DamagedByBMR(BMR.Instance.MissDMG);
            }

            EffectManager.PlayBmrHit(mob_BodyTransform.transform.position);
        }
    }

    // BMR 스킬 레이어는 9부터 시작
    private void OnTriggerEnter2D(Collider2D col)
    {
        // The layer offset picks the skill. A trigger on a layer below 9, or beyond the skill
        // list, gives an index outside the array.
        DMG_Type eff_Temp = BMR.Instance.Status_Skill.Skills[col.gameObject.layer - 9].DmgType;
        SFX.PlayBasicHitSFX_byType(eff_Temp);
        EffectManager.PlayBasicHitEffect(eff_Temp, this.mob_BodyTransform.position);
        DamagedByBMR(BMR.Instance.Status_Skill.DMG[col.gameObject.layer - 9]);
    }

    // rigidbody를 적용한 넉백 메서드
    #region RIDIGD_CTRL
    // 넉백
    private void Knockback(Vector2 forceDir)
    {
        isKnockback = true;
        moveRigid.velocity = Vector2.zero;
        // The direction is unit length, so every knockback impulse has magnitude 1000. It lasts
        // 0.1 seconds before RigidCtrlEnd stops it.
        moveRigid.AddForce(forceDir * 1000f);
        Invoke(END_RIGIDCTRL, 0.1f);
    }

    // 넉백 리셋
    private void RigidCtrlEnd()
    {
        if (isDie) return;
        moveRigid.velocity = Vector2.zero;
        isKnockback = false;
    }

    // 넉백
    private void Gravity(Vector2 _G)
    {
        isKnockback = true;
        moveRigid.velocity = Vector2.zero;
        moveRigid.AddForce(_G);
        Invoke(END_RIGIDCTRL, 0.1f);
    }

    public void AddGravity(Vector2 _At)
    {
        if (mobData.MobType == MonsterType.BOSS) return;
        // Both branches give _At minus the monster position, so the vector points toward _At and
        // grows with distance. For example, a monster at x 2 with _At at x 5 gets +3.
        float xTemp = RootObject.m_Transform.position.x > _At.x ? -(RootObject.m_Transform.position.x - _At.x) : _At.x - RootObject.m_Transform.position.x;
        float yTemp = RootObject.m_Transform.position.y > _At.y ? -(RootObject.m_Transform.position.y - _At.y) : _At.y - RootObject.m_Transform.position.y;
        Vector2 appliedVector = new Vector2(xTemp, yTemp);
        appliedVector *= Skill_Blackhole.Power;
        Gravity(appliedVector);
    }

    #endregion

    #endregion
    #region SKILL_REGION
    protected void ReadyMSC()
    {
        // Only the three timed buffs get entries. The heal skills change HP directly and do not
        // use these dictionaries.
        appliedSkills.Add(MonsterSkill.DefUp, false);
        leftSkillTimes.Add(MonsterSkill.DefUp, 0f);
        appliedSkills.Add(MonsterSkill.Invincible, false);
        leftSkillTimes.Add(MonsterSkill.Invincible, 0f);
        appliedSkills.Add(MonsterSkill.Absorption, false);
        leftSkillTimes.Add(MonsterSkill.Absorption, 0f);
        readyMSC = true;
    }

    private void CastSkill(MonsterSkill _Skill)
    {
        switch (_Skill)
        {
            case MonsterSkill.Heal:
                SFX.PlaySFX("boss_skill");
                // For heals, the second argument is a fraction of MAX_HP, so 0.2 restores 20
                // percent. For the other skills it is a duration in seconds.
                SkillApply(MonsterSkill.Heal, 0.2f);
                break;
            case MonsterSkill.Heal_All:
                SFX.PlaySFX("boss_skill");
                // The group variants call SkillApply on every monster in the live list, including
                // the caster, using the single-target skill and a shorter value.
                for (int i = 0; i < MonsterList.Count; i++)
                {
                    MonsterList.LiveMonsterList[i].SkillApply(MonsterSkill.Heal, 0.1f);
                }
                break;
            case MonsterSkill.DefUp:
                SFX.PlaySFX("boss_skill");
                SkillApply(MonsterSkill.DefUp, 5f);
                break;
            case MonsterSkill.DefUp_All:
                SFX.PlaySFX("boss_skill");
                for (int i = 0; i < MonsterList.Count; i++)
                {
                    MonsterList.LiveMonsterList[i].SkillApply(MonsterSkill.DefUp, 4f);
                }
                break;
            case MonsterSkill.Invincible:
                SFX.PlaySFX("boss_skill");
                SkillApply(MonsterSkill.Invincible, 5f);
                break;
            case MonsterSkill.Invincible_All:
                SFX.PlaySFX("boss_skill");
                for (int i = 0; i < MonsterList.Count; i++)
                {
                    MonsterList.LiveMonsterList[i].SkillApply(MonsterSkill.Invincible, 2.5f);
                }
                break;
            case MonsterSkill.Absorption:
                SFX.PlaySFX("boss_skill");
                SkillApply(MonsterSkill.Absorption, 5f);
                break;
        }
    }
    /// <summary>
    /// _Skill은 NONE일 수 없다. 적용 시점을 스킬 효과 발생과 동시에 효과발휘가 시작된다
    /// </summary>
    public void SkillApply(MonsterSkill _Skill, float _Time)
    {
        // This relies on ReadyMSC having filled the dictionaries for the timed buffs.
        if (_Skill == MonsterSkill.Heal || _Skill == MonsterSkill.Heal_All)
        {
            // Example: with MAX_HP 1000 and HP 500, a value of 0.2 heals to 700, capped at MAX_HP.
            HP = Mathf.Min(HP + MAX_HP * _Time, MAX_HP);
            if (OptionManager.Instance.onHUD)
                this.onHUD.Show();
        }
        else
        {
            // 쓰고 있으면 Coroutine 실행 안하고 남은 시간만 리셋 
            if (appliedSkills[_Skill])
                leftSkillTimes[_Skill] = _Time;
            else
            {
                // A buff that is already running is only refreshed to the new duration, not
                // stacked. A new buff switches its flag on and starts exactly one countdown
                // coroutine.
                appliedSkills[_Skill] = true;
                ActiveMCS(_Skill, true);
                leftSkillTimes[_Skill] = _Time;
                Timing.RunCoroutine(SkillApplyCoroutine(_Skill));
            }
        }


        // The visual effect plays every time, including when a running buff is only refreshed.
        switch (_Skill)
        {
            case MonsterSkill.Heal:
                EffectManager.PlayEffect(eff_Heal, mob_BodyTransform.position);
                break;
            case MonsterSkill.Heal_All:
                EffectManager.PlayEffect(eff_Heal, mob_BodyTransform.position);
                break;
            case MonsterSkill.DefUp:
                // eff_m_skill_defup = 버프 이펙트
                EffectManager.PlayEffect(eff_DefUp, mob_BodyTransform.position);
                break;
            case MonsterSkill.DefUp_All:
                // eff_m_skill_defup = 버프 이펙트
                EffectManager.PlayEffect(eff_DefUp, mob_BodyTransform.position);
                break;
            case MonsterSkill.Invincible:
                EffectManager.PlayEffect(eff_Invincible, mob_BodyTransform.position);
                break;
            case MonsterSkill.Invincible_All:
                EffectManager.PlayEffect(eff_Invincible, mob_BodyTransform.position);
                break;
            case MonsterSkill.Absorption:
                // eff_m_skill_absorption = 흡수 이펙트
                EffectManager.PlayEffect(eff_Absorption, mob_BodyTransform.position);
                break;

        }
    }

    public void ResetAllMSC()
    {
        // Setting the remaining time to 0 makes any running countdown leave its loop at its next
        // check.
        appliedSkills[MonsterSkill.DefUp] = false;
        appliedSkills[MonsterSkill.Invincible] = false;
        appliedSkills[MonsterSkill.Absorption] = false;
        leftSkillTimes[MonsterSkill.DefUp] = 0f;
        leftSkillTimes[MonsterSkill.Invincible] = 0f;
        leftSkillTimes[MonsterSkill.Absorption] = 0f;
    }

    private void ActiveMCS(MonsterSkill _Skill, bool _Active)
    {
        switch (_Skill)
        {
            case MonsterSkill.DefUp:
                Buff_DefenceUP = _Active;
                break;
            case MonsterSkill.Invincible:
                Buff_Invincible = _Active;
                break;
            case MonsterSkill.Absorption:
                Buff_Absorption = _Active;
                break;
        }
    }

    /// <summary>
    /// Counts down in 0.25-second steps, so a 5-second buff takes 20 ticks. The buff flag is
    /// switched off when time runs out or when the monster dies.
    /// </summary>
    private IEnumerator<float> SkillApplyCoroutine(MonsterSkill _Skill)
    {
        while (leftSkillTimes[_Skill] > 0f)
        {
            yield return Timing.WaitForSeconds(0.25f);
            // On death, the loop stops and the buff is still cleared below.
            if (isDie) break;
            leftSkillTimes[_Skill] -= 0.25f;
        }

        ActiveMCS(_Skill, false);
        // MCS = MosterCurrentSkill의 약자
        appliedSkills[_Skill] = false;
    }

    #endregion

    /// <summary>
    /// Two monsters are equal when they have the same instance ID, matching the hash below.
    /// </summary>
    public override bool Equals(object other)
    {
        MonsterCharacter temp = other as MonsterCharacter;
        return temp != null && this.ObjectID == temp.ObjectID;
    }


    public bool Equals(MonsterCharacter other)
    {
        if (other == null) return false;
        return other != null && other.ObjectID == this.ObjectID;
    }

    public override int GetHashCode()
    {
        // The hash depends only on ObjectID, so equal monsters always hash the same.
        int hashCode = -38832413;
        hashCode = hashCode * -1521134295 + ObjectID.GetHashCode();
        return hashCode;
    }
}


/// <summary>
/// Holds the combat numbers of one monster, which InitStatus recomputes from MonsterData and the
/// stage each time the monster spawns.
/// </summary>
public class MonsterStatus // hp, 방어, 방어력, 저항력
{
    public float Hp_Max;
    public float Hp_Current;
    public float Def_Value;
    public DMG_Type Reg_Type;
    public float Reg_Percent;
    MonsterType Type;
    float TypeFactor
    {
        get
        {
            // Types not listed give 0, which makes Hp_Max 0.
            switch (Type)
            {
                case MonsterType.NORMAL:
                    return 1f;
                case MonsterType.HERO:
                    return 3f;
                case MonsterType.SPECIAL:
                    return 2f;
                case MonsterType.BOSS:
                    return 5f;
                default:
                    return 0f;
            }
        }
    }

    public void InitStatus(MonsterData _data, int _StageID = -1)
    {
        Reg_Type = _data.RegT;
        Type = _data.MobType;
        int _NowStageID = _StageID;
        // The default of -1 means the current stage from GameManager is used.
        if (_NowStageID == -1)
            _NowStageID = GameManager.NowStageID;

        // Example: Hp 100, StageFactor_1 20, Hp_Per 1, a boss factor of 5 and StageFactor_2 2 give
        // 100 + 20 = 120, then 120 × 5 × 2 = 1200 HP.
        Hp_Max = (_data.Hp + GameManager.StageFactor_1) * _data.Hp_Per * TypeFactor * GameManager.StageFactor_2;
        Hp_Current = Hp_Max;
        Def_Value = 0f;
        // Integer division adds 0.01 per full hundred stages. For example, stage 250 gives 2 ×
        // 0.01 = 0.02 before RegV is added, and the total is capped at 0.95.
        float _f = (_NowStageID / 100) * 0.01f;
        _f += _data.RegV;
        if (_f > 0.95f)
            _f = 0.95f;

        Reg_Percent = _f;
    }

    public void InitStatus_Portal()
    {

    }
}

public class Direction
{
    /// <summary>
    /// Sixteen directions that go clockwise from straight up. In each one, the absolute values of x
    /// and y add up to 10.
    /// </summary>
    public static Vector2[] Vectors =
        new Vector2[]
        {
            new Vector2(0f, 10f),
            new Vector2(2.5f, 7.5f),
            new Vector2(5f, 5f),
            new Vector2(7.5f, 2.5f),
            new Vector2(10, 0f),
            new Vector2(7.5f, -2.5f),
            new Vector2(5f, -5f),
            new Vector2(2.5f, -7.5f),
            new Vector2(0f, -10f),
            new Vector2(-2.5f, -7.5f),
            new Vector2(-5f,-5f),
            new Vector2(-7.5f,-2.5f),
            new Vector2(-10, 0f),
            new Vector2(-7.5f,2.5f),
            new Vector2(-5f,5f),
            new Vector2(-2.5f,7.5f)
        };

    /// <summary>
    /// The int overload of Random.Range excludes the maximum, so every entry, 0 through 15, can be
    /// returned.
    /// </summary>
    public static Vector2 GetRandiomDir()
    {
        return Vectors[Random.Range(0, Vectors.Length)];
    }
}
