/*
 * Shoots a lightning bolt in FixedUpdate toward a random monster, or in a random direction if
 * there is none. It moves 1.5 units per physics step for three seconds and then pools itself.
 * isActive marks flight, and isEnd stops the object from being pooled twice.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
public class Skill_Lightning : Skill
{
    const float MaxTime = 3f;
    const float Spd = 1.5f;
    float elapcedTime;
    float startTime;

    bool isEnd = false;
    bool isActive = false;

    public override void Active()
    {
        if (MonsterList.Count == 0)
            Tr.Rotate(new Vector3(0, 0, Random.Range(0f, 360f)));
        else
            WBUtil.LookAt2D(Tr, MonsterList.RandomOne().mob_BodyTransform);
        SFX.PlaySFX("s_cast_lightning");
        startTime = Time.time;
        elapcedTime = 0;
        isEnd = false;
        isActive = true;
    }

    void FixedUpdate()
    {
        if (!isEnd && isActive)
        {
            elapcedTime = Time.time - startTime;
            Tr.Translate(Unit.Vector3_Right * Spd, Space.Self);
            if (elapcedTime > MaxTime)
                isActive = false;
        }
        // Runs in the same step in which flight ends, so pooling happens without waiting a further
        // step.
        if (!isEnd && !isActive)
        {
            isEnd = true;
            SkillManager.EndSkill_GotoPool(this);
        }
    }
}
