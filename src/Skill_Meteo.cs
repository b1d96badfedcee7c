/*
 * Drops a meteor from StartPoint onto a random point near the map centre over one second, then
 * flashes the screen and deals twice the player's total damage as fire to every live monster. It
 * then leaves a fire area whose collider flickers 20 times before the particles end and the object
 * is pooled. Cast starts LandFire when it finishes, so the two run in sequence. The static
 * isCasting flag turns away overlapping casts.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using MEC;
using System.Collections.Generic;
using UnityEngine;

public class Skill_Meteo : Skill
{
    const string SFX = "skill_meteo";
    static bool isCasting = false;
    public SpriteRenderer MeteoSprite;
    public Sprite[] MeteoSprites;
    public Transform StartPoint;
    public Transform MeteoTr;
    public Transform MeteoFireTr;
    public ParticleSystem PS;
    public CircleCollider2D CC;
    Vector3 LandPivot;
    Vector3 LandPoint;

    float elapcedTime;
    float maxTime = 1f;
    int fireTime;

    DamageData ExplosionDMG = new DamageData(true);

    public override void Active()
    {
        if (isCasting)
        {
            SkillManager.EndSkill_GotoPool(this);
            return;
        }
        Tr.position = ObjTr.MapCenterPoint;
        MeteoFireTr.gameObject.layer = SkillIdx + 9;
        CC.enabled = false;
        // The offset is drawn per axis, so the landing point lies in a 16 by 16 square around the
        // map centre.
        LandPivot = new Vector2(Random.Range(-8f, 8f), Random.Range(-8f, 8f));
        LandPoint = Tr.position + LandPivot;
        MeteoFireTr.position = LandPoint;
        // Damage is fixed at activation, e.g. a total damage of 500 gives a 1000-point fire
        // explosion.
        ExplosionDMG.SetSkillDmg(DMG_Type.FIRE, BMR.TotalDamage_BMR * 2f);
        MeteoTr.gameObject.SetActive(false);
        MeteoTr.position = StartPoint.position;
        Timing.RunCoroutine(Cast());
        isCasting = true;
    }

    IEnumerator<float> Cast()
    {
        elapcedTime = 0f;
        MeteoTr.gameObject.SetActive(true);
        yield return Timing.WaitForOneFrame;
        while (elapcedTime < maxTime)
        {
            MeteoTr.position = Vector3.Lerp(StartPoint.position, LandPoint, elapcedTime / maxTime);
            yield return Timing.WaitForOneFrame;
            elapcedTime += Time.deltaTime;
        }
        UI_Manager.FlashOn(0.25f);
        yield return Timing.WaitForSeconds(0.25f);
        for (int a = 0; a < MonsterList.Count; a++)
            MonsterList.LiveMonsterList[a].DamagedByBMR(ExplosionDMG);
        Timing.RunCoroutine(LandFire());
        MeteoTr.gameObject.SetActive(false);
    }

    IEnumerator<float> LandFire()
    {
        fireTime = 0;
        // Each cycle is one frame on and 0.2 s off, so the 20 cycles last about four seconds.
        while (fireTime < 20)
        {
            if (CC.enabled)
            {
                CC.enabled = false;
                yield return Timing.WaitForSeconds(0.2f);
            }
            else
            {
                CC.enabled = true;
                fireTime++;
                yield return Timing.WaitForOneFrame;
            }
        }
        CC.enabled = false;
        PS.Stop();
        while (PS.IsAlive())
            yield return Timing.WaitForOneFrame;
        isCasting = false;
        SkillManager.EndSkill_GotoPool(this);
    }
}
