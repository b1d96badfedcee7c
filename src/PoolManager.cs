/*
 * Keeps reusable scene objects in stacks, so spawning pops a saved object when one is available
 * and only instantiates from Resources on a miss. The generic pools are static dictionaries keyed
 * by object name. Inventory slots, empty slots, hit effects and enemies live in pools on the
 * single instance that Awake records. Each Load method renames a fresh copy to the key its Save
 * counterpart later reads from the object's name, so a load and save pair agree on the stack.
 * PoolItemCreate_Pre fills the pools at startup through a coroutine that reports loading progress,
 * and CreateDamageText spawns throttled damage numbers from the pooled text objects.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine;
using MEC;

public class PoolManager : MonoBehaviour {
	public static readonly Vector3 WorldCenter = new Vector3 (0, -1000, 0);
	/// <summary>
	/// Key under which startup pooling registers and reports its progress with AppLoading;
	/// LoadStart and every UpdateLoadProgress call must use the same string.
	/// </summary>
	private static readonly string LoadKey = "PoolManager";
	/// <summary>
	/// Static pools of PoolObject components, one stack per object name; being static, they persist
	/// beyond this component's lifetime.
	/// </summary>
	private static Dictionary<string, Stack<PoolObject>> PoolingObjects = new Dictionary<string, Stack<PoolObject>>();
	/// <summary>
	/// Static pools of bare GameObjects, keyed the same way; OnDestroy empties this one.
	/// </summary>
	private static Dictionary<string, Stack<GameObject>> PoolObjects = new Dictionary<string, Stack<GameObject>>();
	/// <summary>
	/// The pools below belong to the instance, so the static methods that use them need Awake to
	/// have set instance first.
	/// </summary>
	private Stack<SCV_InvenSlot> SlotPool = new Stack<SCV_InvenSlot>();
	private Stack<Transform> EmptySlotPool = new Stack<Transform>();
	private Stack<Effect_HitBMR> HitEffectPool = new Stack<Effect_HitBMR>();
	private Dictionary<string, Stack<EnemyObject>> EnemyPool = new Dictionary<string, Stack<EnemyObject>>();
	/// <summary>
	/// Minimum gap in seconds between accepted CreateDamageText calls; ShowAbleTrue reopens the
	/// gate after this delay.
	/// </summary>
	private float intervalDmgTextTime = 0.1f;
	/// <summary>
	/// Gate for damage text: it is false while the interval runs, so calls in that window are
	/// dropped rather than queued.
	/// </summary>
	private bool isShowAble = true;

	public Transform Root_Monster;
	public Transform Root_Other;
	/// <summary>
	/// Set by CreatePreObject to a single copy of UI/ExtendSlot placed under the UI pool root.
	/// </summary>
	[HideInInspector]public Transform ExtendSlot;

	const string EmptySlotPath = "UI/EmptySlot";
	const string EmptyName = "EmptySlot";
	const string DMG_TEXT_PREFAB = "DMG_Text";
	const string Path_HitBmr = "Effect/hit_bmr";
	const string Prefab_HitBmr = "hit_bmr";
	const string Path_MobNormal = "Monster/Normal/";
	const string Path_MobBoss = "Monster/Boss/";
    /// <summary>
    /// Method name passed to Invoke; it must match ShowAbleTrue exactly or the damage text gate
    /// never reopens.
    /// </summary>
    const string ShowAble = "ShowAbleTrue";
    private static PoolManager instance;

	public static PoolManager Instance {
		get {
			if (instance == null) { return null; }
			return instance;
		}
	}

	/// <summary>
	/// Records this component for the static helpers; if there are two PoolManagers, the later
	/// Awake overwrites the earlier one.
	/// </summary>
	void Awake () {
		instance = this;
	}

	/// <summary>
	/// Pops a pooled GameObject by prefab name, or instantiates Resources path plus name on a miss.
	/// A pooled object is reparented even when _Parents is null, which moves it to the scene root,
	/// whereas a fresh one is only reparented when a parent is given.
	/// </summary>
	public static GameObject LoadPoolObject (string _Path, string _PrefabName, Transform _Parents = null) {
		if (PoolObjects.ContainsKey (_PrefabName) && PoolObjects[_PrefabName].Count != 0) {
			GameObject obj = PoolObjects[_PrefabName].Pop ();
			obj.transform.SetParent (_Parents);
			obj.SetActive (true);
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Unit.Vector3_One;
			return obj;
		}

		// Path and name are simply concatenated, so _Path needs its trailing slash, e.g. "UI/" +
		// "DMG_Text" loads "UI/DMG_Text".
		GameObject LoadObj = Instantiate (Resources.Load (_Path + _PrefabName) as GameObject);
		if (_Parents != null) {
			LoadObj.transform.SetParent (_Parents);
		}
		// Instantiate gives the copy a "(Clone)" suffix; restoring the prefab name lets
		// SavePoolObject file it under the same key it is loaded by.
		LoadObj.name = _PrefabName;
		LoadObj.transform.localScale = Unit.Vector3_One;
		LoadObj.transform.localPosition = Vector3.zero;
		Resources.UnloadUnusedAssets ();
		return LoadObj;
	}

	/// <summary>
	/// Returns an object to its name's stack and deactivates it. Only ROOT_IN_GAME and ROOT_UI
	/// reparent; any other RootType leaves the parent unchanged. Saving the same object twice puts
	/// it in the stack twice, and two later loads would then return that one instance.
	/// </summary>
	public static void SavePoolObject (RootType _Type, GameObject _Object) {
		if (_Type == RootType.ROOT_IN_GAME) {
			_Object.transform.SetParent (ObjTr.Instance.root_Pool_InGame);
		} else if (_Type == RootType.ROOT_UI) {
			_Object.transform.SetParent (ObjTr.Instance.root_Pool_UI);
		}

		if (!PoolObjects.ContainsKey (_Object.name)) {
			PoolObjects.Add (_Object.name, new Stack<GameObject> ());
		}
		PoolObjects[_Object.name].Push (_Object);
		_Object.SetActive (false);
	}

	/// <summary>
	/// Same flow as LoadPoolObject, but for PoolObject components, using their cached m_Object and
	/// m_Transform.
	/// </summary>
	public static PoolObject LoadPoolingObject (string _Path, string _PrefabName, Transform _Parents = null) {
		if (PoolingObjects.ContainsKey (_PrefabName) && PoolingObjects[_PrefabName].Count != 0) {
			PoolObject obj = PoolingObjects[_PrefabName].Pop ();
			obj.transform.SetParent (_Parents);
			obj.m_Object.SetActive (true);
			obj.m_Transform.localPosition = Vector3.zero;
			obj.m_Transform.localScale = Unit.Vector3_One;
			return obj;
		}

		// The prefab is expected to carry a PoolObject component on its root object.
		PoolObject LoadObj = Instantiate (Resources.Load (_Path + _PrefabName) as GameObject).GetComponent<PoolObject>();
		if (_Parents != null) {
			LoadObj.m_Transform.SetParent (_Parents);
		}
		LoadObj.m_Object.name = _PrefabName;
		LoadObj.m_Transform.localScale = Unit.Vector3_One;
		LoadObj.m_Transform.localPosition = Vector3.zero;
		Resources.UnloadUnusedAssets ();
		return LoadObj;
	}

	/// <summary>
	/// World-position variant: neither branch changes the parent, so a pooled object stays under
	/// whatever transform it was saved under. Only its world position and local scale are reset.
	/// </summary>
	public static PoolObject LoadPoolingObject (string _Path, string _PrefabName, Vector3 _WorldPosition) {
		if (PoolingObjects.ContainsKey (_PrefabName) && PoolingObjects[_PrefabName].Count != 0) {
			PoolObject obj = PoolingObjects[_PrefabName].Pop ();
			obj.m_Object.SetActive (true);
			obj.m_Transform.position = _WorldPosition;
			obj.m_Transform.localScale = Unit.Vector3_One;
			return obj;
		}

		PoolObject LoadObj = Instantiate (Resources.Load (_Path + _PrefabName) as GameObject).GetComponent<PoolObject>();
		LoadObj.m_Object.name = _PrefabName;
		LoadObj.m_Transform.localScale = Unit.Vector3_One;
		LoadObj.m_Transform.position = _WorldPosition;
		Resources.UnloadUnusedAssets ();
		return LoadObj;
	}

	/// <summary>
	/// Only ROOT_UI reparents here; ROOT_IN_GAME leaves the parent as it is, which is why the
	/// startup loops set Root_Other themselves after saving.
	/// </summary>
	public static void SavePoolingObject (RootType _Type, PoolObject _Object) {
		if (_Type == RootType.ROOT_UI) {
			_Object.m_Transform.SetParent (ObjTr.Instance.root_Pool_UI);
		}

		if (!PoolingObjects.ContainsKey (_Object.m_Object.name)) {
			PoolingObjects.Add (_Object.m_Object.name, new Stack<PoolObject> ());
		}
		PoolingObjects[_Object.m_Object.name].Push (_Object);
		_Object.m_Object.SetActive (false);
	}

	/// <summary>
	/// Counts objects waiting in the PoolObject pool for a name; it returns 0 both for an unknown
	/// name and for an emptied stack.
	/// </summary>
	public static int GetPoolCount (string _PrefabName) {
		if (PoolingObjects.ContainsKey (_PrefabName)) {
			return PoolingObjects[_PrefabName].Count;
		}
		return 0;
	}

	/// <summary>
	/// The enemy pool is keyed only by prefab name, so a pool hit returns whatever was saved under
	/// that name regardless of _T. On a miss the folder comes from _T, and any type other than BOSS
	/// or NORMAL returns null. Unlike the other loaders, scale is left untouched and only the world
	/// position is set.
	/// </summary>
	public static EnemyObject LoadEnemy (string _PrefabName, Vector3 _WorldPosition, MonsterType _T) { // 몬스터 전용으로 생성
		if (instance.EnemyPool.ContainsKey (_PrefabName) && instance.EnemyPool[_PrefabName].Count != 0) {
			EnemyObject Mob = instance.EnemyPool[_PrefabName].Pop ();
			Mob.m_Object.SetActive (true);
			Mob.m_Transform.position = _WorldPosition;
			return Mob;
		}

		EnemyObject LoadObj;
		if (_T == MonsterType.BOSS) {
			LoadObj = Instantiate (Resources.Load (Path_MobBoss + _PrefabName) as GameObject).GetComponent<EnemyObject>();
		} else if (_T == MonsterType.NORMAL) {
			LoadObj = Instantiate (Resources.Load (Path_MobNormal + _PrefabName) as GameObject).GetComponent<EnemyObject>();
		} else {
			return null;
		}

		LoadObj.m_Object.name = _PrefabName;
		LoadObj.m_Transform.position = _WorldPosition;
		Resources.UnloadUnusedAssets ();
		return LoadObj;
	}

	/// <summary>
	/// Deactivates the enemy and files it under its current object name, which LoadEnemy and
	/// CreatePreObject set to the prefab name.
	/// </summary>
	public static void SaveEnemy (EnemyObject _Object) { // 몬스터 전용으로 삭제
		if (!instance.EnemyPool.ContainsKey (_Object.m_Object.name)) {
			instance.EnemyPool.Add (_Object.m_Object.name, new Stack<EnemyObject> ());
		}
		instance.EnemyPool[_Object.m_Object.name].Push (_Object);
		_Object.m_Object.SetActive (false);
	}

	/// <summary>
	/// Destroys every pooled enemy but keeps the now-empty stacks, so later SaveEnemy calls reuse
	/// the keys; enemies currently taken out of the pool are not touched.
	/// </summary>
	public static void ClearMonsterPool () {
		foreach (KeyValuePair<string, Stack<EnemyObject>> pool in instance.EnemyPool) {
			while (instance.EnemyPool[pool.Key].Count > 0) {
				EnemyObject EnemyObj = instance.EnemyPool[pool.Key].Pop ();
				Destroy (EnemyObj.gameObject);
			}
		}
	}

	/// <summary>
	/// Slot pools never toggle active state: saving parks a slot under the UI pool root, and
	/// loading only reparents it and resets local scale and position.
	/// </summary>
	public static SCV_InvenSlot LoadInvenSlot (Transform _Parents) { // 인벤 전용으로 생성
		SCV_InvenSlot obj;
		if (instance.SlotPool.Count != 0) {
			obj = instance.SlotPool.Pop ();
		} else {
			GameObject LoadObj = Instantiate (Resources.Load ("UI/InvenSlot")) as GameObject;
			LoadObj.name = "InvenSlot";
			SCV_InvenSlot SlotItem = LoadObj.GetComponent<SCV_InvenSlot> ();
			obj = SlotItem;
		}
		obj.Tr.SetParent (_Parents);
		obj.Tr.localScale = Unit.Vector3_One;
		obj.Tr.localPosition = Vector3.zero;
		return obj;
	}

	/// <summary>
	/// Same scheme as LoadInvenSlot, but the pool holds bare Transforms of the empty slot prefab.
	/// </summary>
	public static Transform LoadInvenSlot_Empty (Transform _Parents) {
		Transform obj;
		if (instance.EmptySlotPool.Count != 0) {
			obj = instance.EmptySlotPool.Pop ();
		} else {
			GameObject LoadObj = Instantiate (Resources.Load (EmptySlotPath)) as GameObject;
			LoadObj.name = EmptyName;
			Transform Tr_Item = LoadObj.transform;
			obj = Tr_Item;
		}
		obj.SetParent (_Parents);
		obj.localScale = Unit.Vector3_One;
		obj.localPosition = Vector3.zero;
		return obj;
	}

	/// <summary>
	/// The parent is set before the position, so the slot lands on the pool root's world position.
	/// </summary>
	public static void SaveInvenSlot (SCV_InvenSlot _SlotItem) { // 인벤 전용으로 삭제
		_SlotItem.Tr.SetParent (ObjTr.Instance.root_Pool_UI);
		instance.SlotPool.Push (_SlotItem);
		_SlotItem.Tr.position = ObjTr.Instance.root_Pool_UI.position;
	}

	public static void SaveInvenSlot (Transform _SlotItem) { // 인벤 전용으로 삭제
		_SlotItem.SetParent (ObjTr.Instance.root_Pool_UI);
		instance.EmptySlotPool.Push (_SlotItem);
		_SlotItem.position = ObjTr.Instance.root_Pool_UI.position;
	}

	public static Effect_HitBMR LoadBmrHitEffect () {
		if (instance.HitEffectPool.Count != 0) {
			Effect_HitBMR obj = instance.HitEffectPool.Pop ();
			obj.m_Object.SetActive (true);
			obj.m_Transform.localPosition = Vector3.zero;
			obj.m_Transform.localScale = Unit.Vector3_One;
			return obj;
		}

		Effect_HitBMR LoadObj = Instantiate (Resources.Load (Path_HitBmr) as GameObject).GetComponent<Effect_HitBMR> ();
		LoadObj.m_Object.name = Prefab_HitBmr;
		LoadObj.m_Transform.localScale = Unit.Vector3_One;
		LoadObj.m_Transform.localPosition = Vector3.zero;
		Resources.UnloadUnusedAssets ();
		return LoadObj;
	}

	public static void SaveBmrHitEffect (Effect_HitBMR _Effect) {
		_Effect.m_Object.SetActive (false);
		instance.HitEffectPool.Push (_Effect);
	}

	/// <summary>
	/// Recolors the pooled hit effects by draining the stack and pushing each one back. ToArray
	/// lists items from the top down, so pushing them back in that order reverses the stack: top A,
	/// B, C becomes top C, B, A. Only effects sitting in the pool are recolored; ones in use keep
	/// their color.
	/// </summary>
	public static void BmrHitAllColorSet (EffectColor _Color) {
		Effect_HitBMR[] HitEffects = instance.HitEffectPool.ToArray();
		instance.HitEffectPool.Clear ();
		for (int i = 0; i < HitEffects.Length; i++) {
			HitEffects[i].Init_HitEffect (_Color);
			instance.HitEffectPool.Push (HitEffects[i]);
		}
	}

	/// <summary>
	/// Accepts at most one call per intervalDmgTextTime (0.1 s): the first call starts the
	/// coroutine and closes the gate, and Invoke reopens it. _target is passed by ref, but the
	/// coroutine only receives its value.
	/// </summary>
	public void CreateDamageText (ref Transform _target, Dictionary<DMG_Type, ObscuredFloat> dmgData = null, bool critical = false, float multidam= 1f) {
        if (isShowAble)
        {
            Timing.Instance.RunCoroutineOnInstance(DamageTextShow(_target, dmgData, critical, multidam));
            Invoke(ShowAble, intervalDmgTextTime);
            isShowAble = false;
        }
    }
	/// <summary>
	/// With no damage data, a single text showing 0 is spawned. Otherwise the DMG_Type values 1 to
	/// 5 are checked in order, and each present entry gets its own text, 0.2 s apart. For example,
	/// entries for types 2 and 4 give two texts, the second 0.2 s after the first, followed by one
	/// more 0.2 s wait.
	/// </summary>
	IEnumerator<float> DamageTextShow (Transform _Target, Dictionary<DMG_Type, ObscuredFloat> _DmgInfo, bool _Critical, float _Multidam) {
		if (_DmgInfo == null) {
			PoolObject newObject = LoadPoolingObject ("UI/", DMG_TEXT_PREFAB, ObjTr.Instance.root_DMGTexts);
			// The text sits under a UI root, so the target's world position is converted to screen
			// coordinates with the main camera.
			newObject.m_Transform.position = Camera.main.WorldToScreenPoint (_Target.position);
			newObject.DMG_Show (false, DMG_Type.PHYSIC, 0, false);
		} else {
			for (byte i = 1; i <= 5; i++) {
				DMG_Type T = (DMG_Type)i;
				if (_DmgInfo.ContainsKey (T)) {
					float dam = _DmgInfo[T];
					PoolObject newObject = LoadPoolingObject ("UI/", DMG_TEXT_PREFAB, ObjTr.Instance.root_DMGTexts);
					// The position is read again for each text, so later numbers follow a target
					// that has moved.
					newObject.m_Transform.position = Camera.main.WorldToScreenPoint (_Target.position);
					newObject.DMG_Show (false, T, dam, _Critical);
					yield return Timing.WaitForSeconds (0.2f);
				}
			}
		}
	}

    void ShowAbleTrue()
    {
        isShowAble = true;
    }

	/// <summary>
	/// Registers the loading step under LoadKey before starting the coroutine, which then reports
	/// progress under the same key up to 100.
	/// </summary>
	public void PoolItemCreate_Pre () {
		AppLoading.Instance.LoadStart (LoadKey);
		Timing.RunCoroutine (CreatePreObject ());
	}

	/// <summary>
	/// Builds the pools batch by batch and yields one frame between batches, with progress steps
	/// 10, 20, 30, 35, 40, 45, 50, 55, 60, 65, 70, 90 and 100. Counts are 90 inventory slots, 90
	/// empty slots, 100 damage texts, 100 hit effects, 50 each of gold, soul and four skill
	/// effects, 10 diamonds, and per prefab 40 normal and 5 boss monsters.
	/// </summary>
	IEnumerator<float> CreatePreObject () { // 각 오브젝트를 양만큼 풀링해준다!

		#region 인벤 슬롯
		string FullPath = "UI/InvenSlot";
		string ItemName = "InvenSlot";
		GameObject Obj_Inven = Resources.Load (FullPath) as GameObject;
		for (int i = 0; i < 90; i++) {
			GameObject newObj = Instantiate (Obj_Inven);
			newObj.name = ItemName;
			// SaveInvenSlot parents each new slot to the UI pool root and leaves it active.
			PoolManager.SaveInvenSlot (newObj.GetComponent<SCV_InvenSlot> ());
		}
		AppLoading.Instance.UpdateLoadProgress (LoadKey, 10);
		yield return Timing.WaitForOneFrame;
		#endregion
		#region 빈 슬롯
		FullPath = PoolManager.EmptySlotPath;
		ItemName = PoolManager.EmptyName;
		GameObject Obj_EmptySlot = Resources.Load (FullPath) as GameObject;
		for (int i = 0; i < 90; i++) {
			GameObject newObj = Instantiate (Obj_EmptySlot);
			newObj.name = ItemName;
			PoolManager.SaveInvenSlot (newObj.transform);
		}
		AppLoading.Instance.UpdateLoadProgress (LoadKey, 20);
		yield return Timing.WaitForOneFrame;
		#endregion
		#region 확장슬롯
		GameObject extend = Instantiate (Resources.Load ("UI/ExtendSlot"), ObjTr.Instance.root_Pool_UI) as GameObject;
		ExtendSlot = extend.transform;
		#endregion
		#region 데미지 텍스트
		FullPath = "UI/DMG_Text";
		GameObject Obj = Resources.Load (FullPath) as GameObject;
		for (int i = 0; i < 100; i++) {
			PoolObject newObj = Instantiate (Obj).GetComponent<PoolObject> ();
			// The name must equal DMG_TEXT_PREFAB, because DamageTextShow loads by that key.
			newObj.m_Object.name = PoolManager.DMG_TEXT_PREFAB;
			SavePoolingObject (RootType.ROOT_UI, newObj);
		}
		AppLoading.Instance.UpdateLoadProgress (LoadKey, 30);
		yield return Timing.WaitForOneFrame;
		#endregion
		#region BMR 히트 이펙트
		Obj = Resources.Load (Path_HitBmr) as GameObject;
		for (int i = 0; i < 100; i++) {
			Effect_HitBMR newObj = Instantiate (Obj).GetComponent<Effect_HitBMR> ();
			newObj.m_Object.name = Prefab_HitBmr;
			// The effect is parented to Root_Other before being pooled, since SaveBmrHitEffect
			// itself does not reparent.
			newObj.m_Transform.SetParent (Root_Other);
			SaveBmrHitEffect (newObj);
		}
		AppLoading.Instance.UpdateLoadProgress (LoadKey, 35);
		yield return Timing.WaitForOneFrame;
		#endregion
		#region 보상 아이템
		Obj = Resources.Load ("Effect/drop_gold") as GameObject;
		string tempName = "drop_gold";
		for (int i = 0; i < 50; i++) {
			PoolObject newObj = Instantiate (Obj).GetComponent<PoolObject> ();
			newObj.m_Object.name = tempName;
			// ROOT_IN_GAME does not reparent in SavePoolingObject, so the next line places the
			// pooled drop under Root_Other.
			PoolManager.SavePoolingObject (RootType.ROOT_IN_GAME, newObj);
			newObj.m_Transform.SetParent (Root_Other);
		}
		AppLoading.Instance.UpdateLoadProgress (LoadKey, 40);
		yield return Timing.WaitForOneFrame;

		Obj = Resources.Load ("Effect/drop_soul") as GameObject;
		tempName = "drop_soul";
		for (int i = 0; i < 50; i++) {
			PoolObject newObj = Instantiate (Obj).GetComponent<PoolObject> ();
			newObj.m_Object.name = tempName;
			PoolManager.SavePoolingObject (RootType.ROOT_IN_GAME, newObj);
			newObj.m_Transform.SetParent (Root_Other);
		}
		AppLoading.Instance.UpdateLoadProgress (LoadKey, 45);
		yield return Timing.WaitForOneFrame;

		Obj = Resources.Load ("Effect/drop_dia") as GameObject;
		tempName = "drop_dia";
		for (int i = 0; i < 10; i++) {
			PoolObject newObj = Instantiate (Obj).GetComponent<PoolObject> ();
			newObj.m_Object.name = tempName;
			PoolManager.SavePoolingObject (RootType.ROOT_IN_GAME, newObj);
			newObj.m_Transform.SetParent (Root_Other);
		}
		AppLoading.Instance.UpdateLoadProgress (LoadKey, 50);
		#endregion
		yield return Timing.WaitForOneFrame;
		Obj = Resources.Load ("Effect/eff_m_skill_heal") as GameObject;
		for (int i = 0; i < 50; i++) {
			PoolObject newObj = Instantiate (Obj).GetComponent<PoolObject> ();
			newObj.m_Object.name = "eff_m_skill_heal";
			PoolManager.SavePoolingObject (RootType.ROOT_IN_GAME, newObj);
			newObj.m_Transform.SetParent (Root_Other);
		}
        yield return Timing.WaitForOneFrame;
        AppLoading.Instance.UpdateLoadProgress(LoadKey, 55);
        Obj = Resources.Load("Effect/eff_m_skill_defup") as GameObject;
        for (int i = 0; i < 50; i++)
        {
            PoolObject newObj = Instantiate(Obj).GetComponent<PoolObject>();
            newObj.m_Object.name = "eff_m_skill_defup";
            PoolManager.SavePoolingObject(RootType.ROOT_IN_GAME, newObj);
            newObj.m_Transform.SetParent(Root_Other);
        }
        yield return Timing.WaitForOneFrame;
        AppLoading.Instance.UpdateLoadProgress(LoadKey, 60);
        Obj = Resources.Load("Effect/eff_m_skill_invincible") as GameObject;
        for (int i = 0; i < 50; i++)
        {
            PoolObject newObj = Instantiate(Obj).GetComponent<PoolObject>();
            newObj.m_Object.name = "eff_m_skill_invincible";
            PoolManager.SavePoolingObject(RootType.ROOT_IN_GAME, newObj);
            newObj.m_Transform.SetParent(Root_Other);
        }

        yield return Timing.WaitForOneFrame;
        AppLoading.Instance.UpdateLoadProgress(LoadKey, 65);



        Obj = Resources.Load("Effect/eff_m_skill_absorption") as GameObject;
        for (int i = 0; i < 50; i++)
        {
            PoolObject newObj = Instantiate(Obj).GetComponent<PoolObject>();
            newObj.m_Object.name = "eff_m_skill_absorption";
            PoolManager.SavePoolingObject(RootType.ROOT_IN_GAME, newObj);
            newObj.m_Transform.SetParent(Root_Other);
        }
        yield return Timing.WaitForOneFrame;
        AppLoading.Instance.UpdateLoadProgress(LoadKey, 70);
        #region 몬스터
        // Every prefab found under Monster/Normal gets 40 pooled copies, each renamed to the
        // prefab's name so LoadEnemy finds them by that name.
        GameObject[] Obj_Monsters = Resources.LoadAll<GameObject> ("Monster/Normal");
		for (int i = 0; i < Obj_Monsters.Length; i++) {
			for (int j = 0; j < 40; j++) {
				EnemyObject newMob = Instantiate (Obj_Monsters[i]).GetComponent<EnemyObject> ();
				newMob.name = Obj_Monsters[i].name;
				PoolManager.SaveEnemy (newMob);
				newMob.m_Transform.SetParent (Root_Monster);
			}
		}
		AppLoading.Instance.UpdateLoadProgress (LoadKey, 90);
		yield return Timing.WaitForOneFrame;

		// Boss prefabs get 5 copies each and share the same enemy pool dictionary as normal
		// monsters.
		Obj_Monsters = Resources.LoadAll<GameObject> ("Monster/Boss");
		for (int i = 0; i < Obj_Monsters.Length; i++) {
			for (int j = 0; j < 5; j++) {
				EnemyObject newMob = Instantiate (Obj_Monsters[i]).GetComponent<EnemyObject> ();
				newMob.name = Obj_Monsters[i].name;
				PoolManager.SaveEnemy (newMob);
				newMob.m_Transform.SetParent (Root_Monster);
			}
		}
		#endregion
		AppLoading.Instance.UpdateLoadProgress (LoadKey, 100);
		yield return Timing.WaitForOneFrame;
		Resources.UnloadUnusedAssets ();
	}

	/// <summary>
	/// Clears the instance reference and the static GameObject pool; the static PoolObject pool
	/// keeps its entries.
	/// </summary>
	void OnDestroy () {
		instance = null;
		PoolObjects.Clear();
	}
}
