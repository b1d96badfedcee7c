/*
 * Restores BMR duration once on activation, then follows BMR until its particle effect ends.
 * Active adds either a flat Value (CID 25) or a share of bmr_MaxDuration (CID 29), then clamps to
 * the max. FixedUpdate sets isEnd when the particles die, and on the next step unparents and pools
 * the skill.
 */
using MEC;
using UnityEngine;

public class Skill_Repair : Skill
{
    const string _SFX = "s_repair";
    public ParticleSystem PS;

    int Type;
    bool isEnd;
    float Value;

    public override void Active()
    {
        PS.Play();
        SFX.PlaySFX(_SFX);
        isEnd = false;

        Type = BMR.Instance.Status_Skill.Skills[SkillIdx].CID;
        Value = BMR.Instance.Status_Skill.Skills[SkillIdx].Value;

        Tr.SetParent(BMR.Instance.bmr_Tr);

        switch (Type)
        {
            // repair
            case 25:
                BMR.Instance.bmr_Duration += Value;
                break;
            // rigeneration
            case 29:
                // Value acts as a fraction here: a max of 200 with Value 0.1 adds 20.
                BMR.Instance.bmr_Duration += BMR.Instance.bmr_MaxDuration * Value;
                break;
        }

        // Other CIDs add nothing but still pass through this clamp.
        if (BMR.Instance.bmr_Duration > BMR.Instance.bmr_MaxDuration)
        {
            BMR.Instance.bmr_Duration = BMR.Instance.bmr_MaxDuration;
        }
    }

    private void FixedUpdate()
    {
        // This runs before isEnd is set below, so pooling happens one physics step after the
        // particles die.
        if (isEnd)
        {
            Tr.SetParent(null);
            SkillManager.EndSkill_GotoPool(this);
        }
        if (!PS.IsAlive() && !isEnd)
        {
            isEnd = true;
        }
    }
}
