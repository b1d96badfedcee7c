/*
 * Tsunami skill: it moves a wave from Point_Start to Point_End over two seconds while a colour
 * overlay fades in, and swaps between a damage collider and a force collider every 0.1 s. It then
 * stops its two particle systems, fades the overlay out and returns to the pool once both have
 * died. A static flag allows one cast at a time; the fade-out coroutine clears it, not Cast.
 */
using UnityEngine;
using System.Collections.Generic;
using MEC;

public class Skill_Tsunami : Skill
{
    private const string _SFX = "s_tsunami";

    public ParticleSystem[] PS;
    public SpriteRenderer SR;
    public Transform Tsunami;
    public Transform Point_Start, Point_End;
    public PolygonCollider2D Col_Dmg, Col_Force;

    private static bool isCasting = false;
    private Color C_OFF = new Color(0f, 0.8f, 1f, 0f), C_ON = new Color(0f, 0.8f, 1f, 0.2f);

    private bool ActiveColliderCtrl;
    private float castTime = 0, castStartTime = 0,
                colorTime = 0, startColorTime = 0;

    public override void Active()
    {
        if (isCasting)
        {
            SkillManager.EndSkill_GotoPool(this);
            return;
        }
        Tr.position = ObjTr.MapCenterPoint;
        // Each skill slot gets its own damage layer: slots 0 to 2 map to layers 9 to 11.
        Col_Dmg.gameObject.layer = SkillIdx + 9;

        isCasting = true;
        ActiveColliderCtrl = true;
        // PS needs at least two entries; only the first two are used.
        PS[0].Play();
        PS[1].Play();

        SFX.PlaySFX(_SFX);
        Tsunami.position = Point_Start.position;
        Timing.RunCoroutine(Cast());
    }

    IEnumerator<float> Cast()
    {
        castStartTime = Time.time;
        castTime = 0;

        Timing.RunCoroutine(ColorBlind(true));
        Timing.RunCoroutine(ColliderCtrl());

        while (castTime < 2f)
        {
            if (GameManager.IsPlaying == false)
                break;

            // castTime * 0.5 maps 0 to 2 s onto 0 to 1; castTime is updated after the move, and
            // the position is snapped to Point_End after the loop.
            Tsunami.position = Vector3.Lerp(Point_Start.position, Point_End.position, castTime * 0.5f);
            castTime = Time.time - castStartTime;
            yield return Timing.WaitForSeconds(0.015f);
        }

        Tsunami.position = Point_End.position;
        // Clearing this ends ColliderCtrl's loop on its next wake, which then disables both
        // colliders.
        ActiveColliderCtrl = false;
        PS[0].Stop();
        PS[1].Stop();
        Timing.RunCoroutine(ColorBlind(false));
        while (PS[0].IsAlive() || PS[1].IsAlive())
        {
            yield return Timing.WaitForOneFrame;
        }
        SkillManager.EndSkill_GotoPool(this);
    }

    IEnumerator<float> ColorBlind(bool Active)
    {
        startColorTime = Time.time;
        colorTime = 0;

        while (colorTime < 0.5f)
        {
            if (GameManager.IsPlaying == false)
                break;
            
            if (Active)
                SR.color = Color.Lerp(C_OFF, C_ON, colorTime * 2f);
            else
                SR.color = Color.Lerp(C_ON, C_OFF, colorTime * 2f);

            colorTime = Time.time - startColorTime;
            yield return Timing.WaitForSeconds(0.015f);
        }
        SR.color = Active ? C_ON : C_OFF;
        if (Active == false)
            isCasting = false;
    }

    IEnumerator<float> ColliderCtrl()
    {
        Col_Dmg.enabled = true;
        Col_Force.enabled = true;

        while (ActiveColliderCtrl)
        {
            if (GameManager.IsPlaying == false)
                break;
            
            // Col_Force always takes the opposite of Col_Dmg, so from both on, the first toggle
            // gives damage off and force on, then they swap every 0.1 s.
            Col_Dmg.enabled = !Col_Dmg.enabled;
            Col_Force.enabled = !Col_Dmg.enabled;
            yield return Timing.WaitForSeconds(0.1f);
        }

        Col_Dmg.enabled = false;
        Col_Force.enabled = false;
    }

}
