/*
 * Base for pooled skills: InitBase stores the slot index, puts the object on layer index + 9, and
 * reads casting time and level from BMR status for that slot; subclasses override the empty hooks.
 */
using UnityEngine;

public class Skill : MonoBehaviour
{
    public Transform Tr;
    protected int SkillIdx;

	protected int SkillLv;
	protected float TotalCastingTime;
    
    #region Init

    public void InitBase(int idx)
    {
        SkillIdx = idx;
        gameObject.layer = idx + 9;
		TotalCastingTime = (float)BMR.Instance.Status_Skill.Times[idx];
		SkillLv = (int)BMR.Instance.Status_Skill.Levels[idx];
    }

    #endregion

	public virtual void Active() { }

	public virtual void InitSkill(int _SkillIdx) { }
	
	public virtual void ActiveAt(MonsterCharacter _Target, DMG_Type _Type, float _Time) { }
}
