using UnityEngine;

/// <summary>
/// 몬스터 프리팹의 필드 Root에 붙어있는 스크립트 (MonsterCharacter를 찾기 위해 사용)
/// </summary>
public class EnemyObject : MonoBehaviour
{
    public MonsterCharacter MobScript;
    public GameObject m_Object;
    public Transform m_Transform;
}
