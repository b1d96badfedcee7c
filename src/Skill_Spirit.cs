/*
 * Releases eight spirits that wander for timeMax seconds, each stepping forward and sometimes
 * turning at random. The first activation saves their local positions and rotations. Every cast
 * enables the spirits; Cast moves them, disables their colliders, waits 1 s, then hides them and
 * writes the saved poses back. The next cast therefore starts from the same layout.
 */
using System.Collections;
using System.Collections.Generic;
using MEC;
using UnityEngine;

public class Skill_Spirit : Skill
{
    const string _SFX = "s_spirit";
    static float Spd = 1;
    float timeMax = 2;
    public Transform[] Sprits_Tr;
    public Collider2D[] Sprits_Col;

    bool SetOrigin;

    Vector2[] ori_LocalPos = new Vector2[8];
    Quaternion[] ori_Rotation = new Quaternion[8];
    float elpacedTime;
    float startTime;


    public override void Active()
    {
        // Saved only on first use; the end of Cast restores these values.
        if (!SetOrigin)
        {
            // Requires at least eight entries in Sprits_Tr and Sprits_Col.
            for (int i = 0; i < 8; i++)
            {
                ori_LocalPos[i] = Sprits_Tr[i].localPosition;
                ori_Rotation[i] = Sprits_Tr[i].localRotation;
            }
            SetOrigin = true;
        }
        SFX.PlaySFX(_SFX);
        for (int i = 0; i < 8; i++)
        {
            Sprits_Tr[i].gameObject.layer = SkillIdx + 9;
            Sprits_Tr[i].gameObject.SetActive(true);
            Sprits_Col[i].enabled = true;
        }
        startTime = Time.time;
        Timing.RunCoroutine(Cast());
    }

    IEnumerator<float> Cast()
    {
        elpacedTime = 0;
        while (elpacedTime < timeMax)
        {
            for (int i = 0; i < Sprits_Tr.Length; i++)
            {
                // The int Range excludes 6, so about one step in six turns the spirit by up to 90
                // degrees either way.
                if (Random.Range(0, 6) == 0)
                {
                    Sprits_Tr[i].Rotate(new Vector3(0, 0, Random.Range(-90f, 90f)));
                }
                // Spd moves each spirit 1 unit per step.
                Sprits_Tr[i].Translate(Unit.Vector3_Right * Spd);
            }
            elpacedTime = Time.time - startTime;
            yield return Timing.WaitForSeconds(0.015f);
        }

        for (int i = 0; i < Sprits_Tr.Length; i++)
        {
            Sprits_Col[i].enabled = false;
        }

        // Spirits stay visible for 1 s after their colliders go off, before being hidden.
        yield return Timing.WaitForSeconds(1);

        for (int i = 0; i < Sprits_Tr.Length; i++)
        {
            Sprits_Tr[i].gameObject.SetActive(false);

            Sprits_Tr[i].localPosition = ori_LocalPos[i];
            Sprits_Tr[i].localRotation = ori_Rotation[i];        
        }
        
        SkillManager.EndSkill_GotoPool(this);
    }
}
