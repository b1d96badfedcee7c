/*
 * Equality comparers for DMG_Type and MonsterSkill keys: two values are equal when == holds, and
 * each value hashes to its byte cast, for use as dictionary key comparers.
 */
using System.Collections.Generic;

internal class DmgDicComparer : IEqualityComparer<DMG_Type>
{
    public bool Equals(DMG_Type x, DMG_Type y)
    {
        return x == y;
    }

    public int GetHashCode(DMG_Type obj)
    {
        return (byte)obj;
    }
}

internal class MonsterSkillConditionComparer : IEqualityComparer<MonsterSkill>
{
    public bool Equals(MonsterSkill x, MonsterSkill y)
    {
        return x == y;
    }

    public int GetHashCode(MonsterSkill obj)
    {
        return (byte)obj;
    }
}
