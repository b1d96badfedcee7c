/*
 * Pools skill GameObjects loaded from Resources by prefab name, so casting a skill reuses an
 * inactive instance or creates a new one under Tr. PreSkillPoolGeneration destroys the pooled
 * instances, then starts coroutines that prewarm one skill's pool and, for certain skill IDs, an
 * extra pool of bullets, effects or damage-over-time objects. EndSkill_GotoPool returns an object
 * to the pool by its GameObject name, which every creation path sets to the pool key. The single
 * instance is reached through the static Instance, which Awake sets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MEC;

public class SkillManager : MonoBehaviour {

    private static SkillManager instance;

    private const string path = "Skill/";
    private const string pathEff = "Effect/";
    private const string ORBBULLET = "bullet_orb";
    private const string DOT2 = "skill_dot2";
    private const string FIREEXPLO = "eff_hit_fireball";

    public static SkillManager Instance {
        get {
            return instance;
        }
    }

    void Awake() {
        instance = this;
    }

    void OnDestroy() {
        instance = null;
    }


    public Transform Tr;

    private Dictionary<string, Stack<Skill>> SkillObjectPool = new Dictionary<string, Stack<Skill>>();
    private Dictionary<string, Stack<Skill>> ReadyObjectPool = new Dictionary<string, Stack<Skill>>();


    /// <summary>
    /// Casts the skill in player slot _Idx, but only when that slot's skill is UseAble. It takes a
    /// pooled instance or creates one, initializes it with the slot index, moves it to the player's
    /// position and activates it at once.
    /// </summary>
    public static void SkillCastOn(int _Idx,string _skillName) {

        // 미습득상태이면 스킬사용불가
        if (!BMR.Instance.Status_Skill.Skills[_Idx].UseAble) {
            return;
        }
        Skill clone;
        // The first cast of a name also creates its empty stack, so EndSkill_GotoPool can later
        // push into it.
        if (!instance.SkillObjectPool.ContainsKey(_skillName)) {
            instance.SkillObjectPool.Add(_skillName, new Stack<Skill>());
            GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>(path + _skillName), instance.Tr);
            obj.name = _skillName;
            clone = obj.GetComponent<Skill>();
            Resources.UnloadUnusedAssets();
        }
        else {
            // A known name with an empty stack means every instance is in use, so a new one is
            // made.
            if (instance.SkillObjectPool[_skillName].Count == 0) {
                GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>(path + _skillName), instance.Tr);
                obj.name = _skillName;
                clone = obj.GetComponent<Skill>();
                Resources.UnloadUnusedAssets();
            }
            else {
                clone = instance.SkillObjectPool[_skillName].Pop();
            }
        }

        clone.InitBase(_Idx);
        clone.Tr.position = BMR.Instance.bmr_Tr.position;
        clone.gameObject.SetActive(true);
        clone.Active();
    }


    /// <summary>
    /// Same pool lookup, but with no UseAble check and a default index of 9; Active runs only when
    /// _ActiveInstantly is set, and the caller gets the clone to activate itself.
    /// </summary>
    public Skill SkillCastOn(string _skillName, int _Idx = 9,bool _ActiveInstantly = false) {
        Skill clone;
        if (!instance.SkillObjectPool.ContainsKey(_skillName)) {
            instance.SkillObjectPool.Add(_skillName, new Stack<Skill>());
            GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>(path + _skillName), instance.Tr);
            obj.name = _skillName;
            clone = obj.GetComponent<Skill>();
            Resources.UnloadUnusedAssets();
        }
        else {
            if (instance.SkillObjectPool[_skillName].Count == 0) {
                GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>(path + _skillName), instance.Tr);
                obj.name = _skillName;
                clone = obj.GetComponent<Skill>();
                Resources.UnloadUnusedAssets();
            }
            else {
                clone = instance.SkillObjectPool[_skillName].Pop();
            }
        }

        clone.InitBase(_Idx);
        clone.Tr.position = BMR.Instance.bmr_Tr.position;
        clone.gameObject.SetActive(true);
        if (_ActiveInstantly) {
            clone.Active();
        }

        return clone;
    }
    
    public static void AddExtraDamage(int _Idx) {

    }
    public static void AddExtraBuff(int _Idx,float _Time) {

    }

    /// <summary>
    /// The Dictionary indexer throws KeyNotFoundException if no pool exists under the object's
    /// name, so the name must match a pool key.
    /// </summary>
    public static void EndSkill_GotoPool(Skill _skill) {
        instance.SkillObjectPool[_skill.gameObject.name].Push(_skill);
        _skill.gameObject.SetActive(false);
    }

    /// <summary>
    /// Reads the skill time at idx from the player's skill status, cast to float.
    /// </summary>
    public static float GetTime(int idx) {
        return (float)BMR.Instance.Status_Skill.Times[idx];
    }

    #region 스킬 풀링 생성
    /// <summary>
    /// Destroys every instance sitting in a pool stack, then prewarms CreateCount + 1 instances of
    /// this skill's prefab. Pairs of CIDs choose an extra pool: orb bullets (50 by default), dot
    /// skill objects (50), or 5 fire explosion effects.
    /// </summary>
    public void PreSkillPoolGeneration(SkillData _data,int _skillIdx) {
        ClearAllSkillObjects();

        Timing.RunCoroutine(CreateSkillObject(_data.Prefab, _data.CreateCount + 1,_skillIdx));

        if (_data.CID == 2009 || _data.CID == 2025)
            Timing.RunCoroutine(CreateOtherSkillObject_PoolObject(path, ORBBULLET));

        else if (_data.CID == 9008 || _data.CID == 9005)
            Timing.RunCoroutine(CreateOtherSkillObject_Skill(DOT2));

        else if (_data.CID == 33 || _data.CID == 1005)
            Timing.RunCoroutine(CreateOtherSkillObject_PoolObject(pathEff, FIREEXPLO, 5));
    }
    /// <summary>
    /// Pooled instances count toward _Count. For example, _Count 4 with 1 pooled creates 3; with 6
    /// pooled, hasCnt is capped at 4 and none are created.
    /// </summary>
    IEnumerator<float> CreateSkillObject(string _KEY, int _Count,int _SkillIndex) {
        int objCnt = _Count;
        int hasCnt = 0;
        if (SkillObjectPool.ContainsKey(_KEY)) {
            hasCnt = SkillObjectPool[_KEY].Count;
            if (hasCnt > objCnt)
                hasCnt = objCnt;
            objCnt -= hasCnt;
        }
        else {
            SkillObjectPool.Add(_KEY, new Stack<Skill>());
        }

        yield return Timing.WaitForOneFrame;

        GameObject SkillObj = Resources.Load<GameObject>(path + _KEY);
        for (int i = 0; i < objCnt; ++i) {
            Skill clone = GameObject.Instantiate(SkillObj, instance.Tr).GetComponent<Skill>();
            clone.gameObject.name = _KEY;
            // Each new instance is pushed and deactivated right away, so prewarmed objects stay
            // hidden until cast.
            EndSkill_GotoPool(clone);
        }

        yield return Timing.WaitForOneFrame;
        // Runs one frame after creation and initializes every pooled instance for this skill slot.
        RefreshSkillPoolStatus(_SkillIndex);
		
		Resources.UnloadUnusedAssets();
    }
    // POOLobject
    IEnumerator<float> CreateOtherSkillObject_PoolObject(string _Path, string _PrefabName, int _count = 50) {
        string _name = _PrefabName;

        // Tops the PoolManager pool up to _count, creating one instance per frame. For example,
        // with 12 present and the default of 50, it creates 38 over 38 frames.
        int hascount = PoolManager.GetPoolCount(_name);
        int count = _count;
        count -= hascount;

        if (count > 0) {
            GameObject Obj_bullet = Resources.Load(_Path + _name) as GameObject;

            yield return Timing.WaitForOneFrame;

            for (int i = 0; i < count; ++i) {
                PoolObject bullet = GameObject.Instantiate(Obj_bullet).GetComponent<PoolObject>();
                bullet.m_Object.name = _name;

                PoolManager.SavePoolingObject(RootType.ROOT_IN_GAME, bullet);
                yield return Timing.WaitForOneFrame;
            }
        }

        yield return Timing.WaitForOneFrame;
        yield break;
    }

    /// <summary>
    /// Tops this prefab's SkillObjectPool stack up to 50 instances from the Skill folder, creating
    /// one per frame.
    /// </summary>
    IEnumerator<float> CreateOtherSkillObject_Skill(string _PrefabName) {
        string dot = _PrefabName;
        int creCount = 50;

        if (!SkillObjectPool.ContainsKey(dot)) {
            SkillObjectPool.Add(dot, new Stack<Skill>());
        }

        creCount -= SkillObjectPool[_PrefabName].Count;

        if (creCount > 0) {
            for (int i = 0; i < creCount; ++i) {
                Skill clone = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>(path + dot), instance.Tr).GetComponent<Skill>();
                clone.gameObject.name = dot;
                EndSkill_GotoPool(clone);
                yield return Timing.WaitForOneFrame;
            }
            yield return Timing.WaitForOneFrame;
        }

        yield return Timing.WaitForOneFrame;
        yield break;
    }

    /// <summary>
    /// Calls InitSkill on every pooled instance of the slot's prefab. Moving all of them into
    /// ReadyObjectPool and back again restores the original stack order. SkillObjectPool must
    /// already hold the prefab's key, which CreateSkillObject ensures.
    /// </summary>
    public void RefreshSkillPoolStatus(int _skillIdx) {
        SkillData data = BMR.Instance.Status_Skill.Skills[_skillIdx];

        if (!ReadyObjectPool.ContainsKey(data.Prefab)) {
            ReadyObjectPool.Add(data.Prefab, new Stack<Skill>());
        }

        while (SkillObjectPool[data.Prefab].Count > 0) {
            Skill s = SkillObjectPool[data.Prefab].Pop();
            s.InitSkill(_skillIdx);
            ReadyObjectPool[data.Prefab].Push(s);
        }
        while (ReadyObjectPool[data.Prefab].Count > 0) {
            SkillObjectPool[data.Prefab].Push(ReadyObjectPool[data.Prefab].Pop());
        }
    }

    #endregion

    /// <summary>
    /// Keys stay in the dictionary with empty stacks, so later pushes by name still find their
    /// stack; instances that are active at the time are not touched.
    /// </summary>
    private void ClearAllSkillObjects() {

        foreach (KeyValuePair<string, Stack<Skill>> pair in SkillObjectPool) {
            while (pair.Value.Count > 0) {
                Skill s = pair.Value.Pop();
                Destroy(s.gameObject);
            }
        }
    }
}
