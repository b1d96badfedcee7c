/*
 * Plays a monster's frame-by-frame sprite animation and ties its draw order to its height on the
 * field. InitAnimation shows the renderer, resets to IDLE and starts a MEC coroutine. The
 * coroutine swaps sprites at the current state's frame interval while the parent
 * MonsterCharacter's isActive stays true. PlayAnim only changes the state that the coroutine
 * reads. Every state loops except DEATH, which plays once; when the loop ends either way, the
 * renderer is hidden.
 */
using MEC;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 몬스터 프리팹에 붙어있는 몬스터 애니메이션
/// </summary>
public class MonsterAnimation : MonoBehaviour
{
    public MonsterCharacter parents;
    private static readonly float defaultFrameIntervalTime = 0.2f;
    public SpriteRenderer TargetSpriteRenderer;
    [Header("IDLE")]
    public Sprite[] sprites_Idle;
    [Header("MOVE")]
    public Sprite[] sprites_Move;
    [Header("SKILL")]
    public Sprite[] sprites_Skill;
    [Header("DEATH")]
    public Sprite[] sprites_Death;

    private static readonly float IntervalTime_Idle = 0.2f;
    private static readonly float IntervalTime_Move = 0.2f;
    private static readonly float IntervalTime_Skill = 0.2f;
    private static readonly float IntervalTime_Death = 0.2f;

    private int nowFrame;

    public Mob_State nowAnimState;

    private float FrameIntervalTime
    {
        get
        {
            switch (nowAnimState)
            {
                case Mob_State.IDLE:
                    return IntervalTime_Idle;

                case Mob_State.MOVE:
                    return IntervalTime_Move;

                case Mob_State.SKILL:
                    return IntervalTime_Skill;

                case Mob_State.DEATH:
                    return IntervalTime_Death;
            }

            return defaultFrameIntervalTime;
        }
    }

    /// <summary>
    /// Gives the clip length in seconds at the current state's interval; with every interval at
    /// 0.2, six death frames give 1.2 seconds.
    /// </summary>
    public float AnimationTime_Death { get { return FrameIntervalTime * sprites_Death.Length; } }
    public float AnimationTime_Skill { get { return FrameIntervalTime * sprites_Skill.Length; } }

    public int NowFrame { get { return nowFrame; } }
    private Sprite[] CurrentPlayAnimSprite
    {
        get
        {
            switch (nowAnimState)
            {
                case Mob_State.IDLE:
                    return sprites_Idle;

                case Mob_State.MOVE:
                    return sprites_Move;

                case Mob_State.SKILL:
                    return sprites_Skill;

                case Mob_State.DEATH:
                    return sprites_Death;
            }

            return null;
        }
    }

    public Mob_State NowAnimState { get { return nowAnimState; } }

    /// <summary>
    /// Lower objects draw on top: a local y of 1.25 gives order -12 and -0.5 gives 5, since the int
    /// cast drops the fraction.
    /// </summary>
    private void FixedUpdate()
    {
        //sortingOrder는 y수치에 -10을 곱한 정수 값으로 지정한다.
        TargetSpriteRenderer.sortingOrder = (int)(parents.RootObject.m_Transform.localPosition.y * -10);
    }

    /// <summary>
    /// 코루틴 실행 시킬 때 쓰이는 함수
    /// </summary>
    public void InitAnimation()
    {
        TargetSpriteRenderer.enabled = true;
        nowFrame = 0;
        // With the state already IDLE, the PlayAnim call below returns at once.
        nowAnimState = Mob_State.IDLE;

        PlayAnim(Mob_State.IDLE);
        Timing.Instance.RunCoroutineOnInstance(AnimationStateCoroutine());
    }

    public void PlayAnim(Mob_State anim)
    {
        if (anim == nowAnimState) return;

        nowAnimState = anim;
        nowFrame = 0;
    }

    private IEnumerator<float> AnimationStateCoroutine()
    {
        while (parents.isActive)
        {
            // Wraps the frame if the state changed to a shorter sprite array; the state must be
            // one of the four handled, as any other gives a null array.
            if (CurrentPlayAnimSprite.Length <= nowFrame) nowFrame = 0;
            TargetSpriteRenderer.sprite = CurrentPlayAnimSprite[nowFrame];

            yield return Timing.WaitForSeconds(FrameIntervalTime);

            // A PlayAnim call made during the wait resets nowFrame to 0, which this step turns
            // into 1.
            nowFrame++;

            if (nowAnimState == Mob_State.DEATH && nowFrame == CurrentPlayAnimSprite.Length)
            {
                break;
            }
            else if (nowAnimState != Mob_State.DEATH && nowFrame == CurrentPlayAnimSprite.Length)
                nowFrame = 0;
        }

        TargetSpriteRenderer.enabled = false;
    }
}
