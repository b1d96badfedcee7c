/*
 * A leaf projectile aimed at a random live monster that flies straight for maxTime seconds in
 * FixedUpdate, then clears its trail and returns to the pool.
 */
using UnityEngine;

public class Skill_RazorLeaf : Skill
{
    const string _SFX = "s_razorleaf";

    static float maxTime = 1.0f;
    public TrailRenderer LeafTrailRender;

    float elapcedTime;
    float startTime;

    public float spd = 100;

    public override void Active()
    {
        // With no live monsters it pools before aiming.
        if (MonsterList.LiveMonsterList.Count == 0)
        {
            SkillManager.EndSkill_GotoPool(this);
            return;
        }
        WBUtil.LookAt2D(Tr, MonsterList.RandomOne().mob_BodyTransform);
        SFX.PlaySFX(_SFX);
        startTime = Time.time;
        elapcedTime = 0;
    }


    private void FixedUpdate()
    {
        if (elapcedTime < maxTime)
        {
            // Moves 0.02 * spd per physics step, which is 2 units at the default spd of 100.
            Tr.Translate(Unit.Vector3_Right * 0.02f * spd);

            elapcedTime = Time.time - startTime;
            if (elapcedTime >= maxTime)
            {
                // Clears the trail so a reused instance draws no line from its old position.
                LeafTrailRender.Clear();
                SkillManager.EndSkill_GotoPool(this);
            }
        }
    }
}
