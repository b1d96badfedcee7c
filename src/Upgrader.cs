/*
 * Implements upgrades, costs and disassembly for a BMR_RawData record and its BMR_mData. Upgrade
 * is the entry point: it runs the per-type precondition, and CostCheck fills the shared
 * nowTotalCost through GetCost. TryUpgrade then changes the record with random rolls, and on Pass
 * or Fail_Paid the cost is spent and account and BMR data are saved. GetCheckUpgradeAble and
 * GetPercentToSuccess answer queries, Disassemble turns a record into refined souls and parts, and
 * TotalCost deducts amounts.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class Upgrader {
    /// <summary>
    /// Reused across calls: each CostCheck overwrites it, and Upgrade spends whatever it holds
    /// after the latest check.
    /// </summary>
    public TotalCost nowTotalCost = new TotalCost();

    /// <summary>
    /// Types without a case, such as AddSocket, report true; GradeUp stops at grade 10 and
    /// Evolution at rarity 4.
    /// </summary>
    public bool GetCheckUpgradeAble(UpgradeType _type, BMR_RawData _rawData, BMR_mData _mData) {
        switch(_type) {
            case UpgradeType.LevelUp:
                return (int)_rawData.Lv_Base < GameSetting.MaxBMRsLevel;
            case UpgradeType.GradeUp:
                return (int)_rawData.Grade < 10;
            case UpgradeType.TypeChange:
                return true;
            case UpgradeType.SkillEnchance:
                return (int)_rawData.ID_Skill_2 == 0;
            case UpgradeType.Evolution:
                return (byte)_mData.Rarity < 4;
            case UpgradeType.SkillReroll:
                return (int)_rawData.ID_Skill_1 != 0;
            case UpgradeType.Disassemble:
                return _rawData.isEquip == 0;
        }

        return true;
    }

    /// <summary>
    /// Returns a percentage from 0 to 100. LevelUp loses 0.01 points per level, so level 50 gives
    /// 99.5; Evolution gains 0.01 per level, so level 100 gives 1. Other types always succeed.
    /// </summary>
    public float GetPercentToSuccess(UpgradeType _type, BMR_RawData _rawData, BMR_mData _mData) {
        switch(_type) {
            case UpgradeType.LevelUp:
                return 100f - (int)_rawData.Lv_Base * 0.01f;
            case UpgradeType.Evolution:
                return (int)_rawData.Lv_Base * 0.01f;
        }

        return 100f;
    }

    /// <summary>
    /// Fills _CostData in place and also returns it; types without a case cost nothing. rarity is
    /// the raw rarity plus 1, so the lowest rarity counts as 1.
    /// </summary>
    public TotalCost GetCost(UpgradeType _type, BMR_RawData _rawData, BMR_mData _mData, ref TotalCost _CostData) {
        int g = 0;
        int d = 0;
        int s = 0;

        int rarity = (byte)_mData.Rarity + 1;

        switch(_type) {
            case UpgradeType.LevelUp:
                int stdGold = 10;
                int goldPerLevel = 400;
                int rarityFactor = 2;
                // Worked example: rarity 2 at level 50 gives rarityFactor = 4, so g = 400*50 + 50*10*4*2 =
                // 24000. Every 100th level also costs 100 diamonds.
                rarityFactor <<= rarity-1;
                g = (goldPerLevel * (int)_rawData.Lv_Base) + ((int)_rawData.Lv_Base * stdGold * rarityFactor * rarity);

                // Level 0 is excluded because 0 % 100 is also 0.
                if((int)_rawData.Lv_Base%100 == 0 && (int)_rawData.Lv_Base != 0)
                    d = 100;

                break;

            case UpgradeType.GradeUp:
                int gradeGold = 2500;
                int gradeSquareGold = 10000;
                // With rarity 1 and grade 2, gradeGold = 5000, g = 5000 + 40000 = 45000, d = 200 and s =
                // 2000. Grade 0 would shift by -1, which C# masks to 31.
                gradeGold <<= (int)_rawData.Grade-1;
                g = (gradeGold * rarity * rarity) + (gradeSquareGold * (int)_rawData.Grade * (int)_rawData.Grade);
                d = (int)_rawData.Grade * rarity * 100;

                int soulCost = 1000;
                // Doubles once per grade above 1, so grade 3 gives 4000 before the rarity-squared
                // factor; grade 0 or 1 keeps 1000.
                for(int i=0; i<(int)_rawData.Grade-1; i++) {
                    soulCost *= 2;
                }
                s = soulCost * rarity * rarity;
                break;

            case UpgradeType.TypeChange:
                d = 50 * rarity;
                break;

            case UpgradeType.SkillEnchance:
                bool exist1 = (int)_rawData.ID_Skill_1 != 0;
                bool exist2 = (int)_rawData.ID_Skill_2 != 0;

                // No skills costs 10000 gold and 100 diamonds, and one skill costs far more. With
                // both slots filled nothing is charged here, and SkillCheck rejects that case.
                if(!exist1 && !exist2) {
                    g = 10000;
                    d = 100;
                } else if(exist1 && !exist2) {
                    g = 10000000;
                    d = 1000;
                }
                break;

            case UpgradeType.AddSocket:
                break;

            case UpgradeType.Evolution:
                d = rarity * rarity * 100;
                break;

            case UpgradeType.SkillReroll:
                int sid1 = (int)_rawData.ID_Skill_1;
                int sid2 = (int)_rawData.ID_Skill_2;

                // Rerolling one skill costs 100 diamonds, two cost 200, and none costs nothing.
                if(sid1 != 0 && sid2 == 0) {
                    d = 100;
                } else if(sid1 != 0 && sid2 != 0) {
                    d = 200;
                }
                break;
        }

        _CostData.Gold = g;
        _CostData.Diamond = d;
        _CostData.Soul = s;

        return _CostData;
    }

    /// <summary>
    /// Checks run gold, then diamond, then soul, and each failure overwrites the last, so with
    /// several shortfalls the soul result wins, then diamond.
    /// </summary>
    private UpgradeResultCode CostCheck(UpgradeType _type, BMR_RawData _rawData, BMR_mData _mData, ref TotalCost _cost) {
        UpgradeResultCode rs = UpgradeResultCode.Pass;

        // From Upgrade the ref argument is nowTotalCost, so this refreshes the shared cost.
        GetCost(_type, _rawData, _mData, ref _cost);

        if(DataManager.User_Gold < _cost.Gold)
            rs = UpgradeResultCode.Fail_Gold;
        if(DataManager.User_Diamond < _cost.Diamond)
            rs = UpgradeResultCode.Fail_Diamond;
        if((int)_rawData.GetSoul < _cost.Soul)
            rs = UpgradeResultCode.Fail_Soul;

        return rs;
    }

    /// <summary>
    /// SkillEnchance passes while either slot is 0, and SkillReroll passes if either slot holds a
    /// skill; other types pass.
    /// </summary>
    private UpgradeResultCode SkillCheck(UpgradeType _type, BMR_RawData _rawData) {
        UpgradeResultCode rs = UpgradeResultCode.Pass;
        int idSkill1 = (int)_rawData.ID_Skill_1;
        int idSkill2 = (int)_rawData.ID_Skill_2;

        switch (_type) {
            case UpgradeType.SkillEnchance:
                if(idSkill1 == 0 || idSkill2 == 0) {
                    rs = UpgradeResultCode.Pass;
                } else {
                    rs = UpgradeResultCode.Fail_SkillMAX;
                }
                break;
            case UpgradeType.SkillReroll:
                if(idSkill1 == 0 && idSkill2 == 0) { //all None Skill
                    rs = UpgradeResultCode.Fail_SkillNOT;
                } else {
                    rs = UpgradeResultCode.Pass;
                }
                break;
        }

        return rs;
    }

    private UpgradeResultCode SocketCheck(UpgradeType _type, BMR_RawData _rawData) {
        UpgradeResultCode rs = UpgradeResultCode.Pass;

        return rs;
    }

    private UpgradeResultCode TryUpgrade(UpgradeType _type, BMR_RawData _rawData, BMR_mData _mData) {
        UpgradeResultCode rs = UpgradeResultCode.Pass;

        switch(_type) {
            case UpgradeType.LevelUp:
                // Random.Range with floats includes both ends, so a 100% chance always passes. A
                // miss returns Fail_Paid, which Upgrade still charges for.
                float r = UnityEngine.Random.Range(0f, 100f);
                float successPer = GetPercentToSuccess(_type, _rawData, _mData);

                rs = (r <= successPer) ? UpgradeResultCode.Pass : UpgradeResultCode.Fail_Paid;

                if(rs == UpgradeResultCode.Pass) {
                    _rawData.Lv_Base++;
                    StatisticsManager.Instance.MaxLevelUpdate((int)_rawData.Lv_Base);
            }  

                break;
            case UpgradeType.GradeUp:
                _rawData.Grade++;
                break;
            case UpgradeType.TypeChange:
                // Builds a new set of distinct damage types of the same length. Random.Range(1, 6)
                // yields 1 to 5, never the default 0 in unfilled slots, and a duplicate repeats
                // the slot via i--. The length must not exceed 5 or the loop never ends.
                DMG_Type[] nType = new DMG_Type[_rawData.DmgTypes.Length];
                for(int i=0; i<nType.Length; i++) {
                    DMG_Type rType = (DMG_Type)(byte)UnityEngine.Random.Range(1, 6);
                    bool sameType = false;
                    for(int j=0; j<nType.Length; j++) {
                        if(rType == nType[j]) {
                            sameType = true;
                            break;
                        }
                    }

                    if(!sameType) {
                        nType[i] = rType;
                    } else {
                        i--;
                    }
                }

                _rawData.DmgTypes = nType;
                break;
            case UpgradeType.SkillEnchance:
                // With no skills, the first slot gets any eligible skill; with one skill, the
                // second is redrawn until its CID differs from the first's.
                int idSkill1 = (int)_rawData.ID_Skill_1;
                int idSkill2 = (int)_rawData.ID_Skill_2;

                //Get Random skill
                if(idSkill1 == 0 && idSkill2 == 0) {
                    int nSkill = GetRadomNewSkillID(_rawData, _mData);
                    _rawData.ID_Skill_1 = nSkill;
                } else if(idSkill1 != 0 && idSkill2 == 0) {
                    int nSkill2;
                    while(true) {
                        nSkill2 = GetRadomNewSkillID(_rawData, _mData);
                        if(!CompareCID_IsEqual(nSkill2, idSkill1)) {
                            break;
                        }
                    }
                    
                    _rawData.ID_Skill_2 = nSkill2;
                }
                break;
            case UpgradeType.SkillReroll:
                idSkill1 = (int)_rawData.ID_Skill_1;
                idSkill2 = (int)_rawData.ID_Skill_2;

                // A single skill is replaced by a fresh draw; with two, the second is redrawn
                // until its CID differs from the new first.
                if(idSkill1 != 0 && idSkill2 == 0) {
                    //Change another skill
                    _rawData.ID_Skill_1 = (ObscuredInt)GetRadomNewSkillID(_rawData, _mData);
                } else if(idSkill1 != 0 && idSkill2 != 0) {
                    int nSkill1 = GetRadomNewSkillID(_rawData, _mData);
                    int nSkill2;
                    while(true) {
                        nSkill2 = GetRadomNewSkillID(_rawData, _mData);
                        if(!CompareCID_IsEqual(nSkill1, nSkill2)) {
                            break;
                        }
                    }
                    
                    _rawData.ID_Skill_1 = nSkill1;
                    _rawData.ID_Skill_2 = nSkill2;
                }
                break;
            case UpgradeType.AddSocket:
                //비워있음.
                break;
            case UpgradeType.Evolution:
                r = UnityEngine.Random.Range(0f, 100f);
                successPer = GetPercentToSuccess(_type, _rawData, _mData);

                rs = (r <= successPer) ? UpgradeResultCode.Pass : UpgradeResultCode.Fail_Paid;

                if(rs == UpgradeResultCode.Pass) {
                    // Failure leaves ID and level unchanged.
                    _rawData.ID = (int)_rawData.ID + 100; //등급올리기
                    _rawData.Lv_Base = 1; //레벨 1 초기화
                }
                break;
            default:
                break;
        }

        // Counted on every call, including failed rolls.
        StatisticsManager.Instance.AddCount_Upgrade();

        return rs;
    }

    /// <summary>
    /// Precondition failures override cost failures, but costs are still computed first; types
    /// without a case, such as LevelUp and TypeChange, go straight to the cost check.
    /// </summary>
    public UpgradeResultCode Upgrade(UpgradeType _type, BMR_RawData _rawData, BMR_mData _mData) {
        UpgradeResultCode rs = UpgradeResultCode.Pass;

        switch(_type) {
            case UpgradeType.GradeUp:
                bool isUpgradeAble = (int)_rawData.Grade < 10;
                rs = CostCheck(_type, _rawData, _mData, ref nowTotalCost);

                if(isUpgradeAble && rs == UpgradeResultCode.Pass) {
                    rs = TryUpgrade(_type, _rawData, _mData);
                } else if(!isUpgradeAble) {
                    rs = UpgradeResultCode.Fail_GradeMAX;
                }

                break;
            case UpgradeType.SkillEnchance:
                UpgradeResultCode skillType = SkillCheck(_type, _rawData);
                rs = CostCheck(_type, _rawData, _mData, ref nowTotalCost);

                if(skillType == UpgradeResultCode.Pass && rs == UpgradeResultCode.Pass) {
                    rs = TryUpgrade(_type, _rawData, _mData);
                } else if(skillType != UpgradeResultCode.Pass) {
                    rs = skillType;
                }

                break;
            case UpgradeType.AddSocket:
                UpgradeResultCode socket = SocketCheck(_type, _rawData);
                rs = CostCheck(_type, _rawData, _mData, ref nowTotalCost);

                if(socket == UpgradeResultCode.Pass && rs == UpgradeResultCode.Pass) {
                    rs = TryUpgrade(_type, _rawData, _mData);
                } else if(socket == UpgradeResultCode.Pass) {
                    rs = socket;
                }

                break;
            case UpgradeType.SkillReroll:
                UpgradeResultCode skillReroll = SkillCheck(_type, _rawData);
                rs = CostCheck(_type, _rawData, _mData, ref nowTotalCost);

                if(skillReroll == UpgradeResultCode.Pass && rs == UpgradeResultCode.Pass) {
                    rs = TryUpgrade(_type, _rawData, _mData);
                } else if(skillReroll != UpgradeResultCode.Pass) {
                    rs = skillReroll;
                }

                break;
            case UpgradeType.Evolution:
                bool isUpgradeAble2 = (byte)_mData.Rarity < 4;
                rs = CostCheck(_type, _rawData, _mData, ref nowTotalCost);

                if(isUpgradeAble2 && rs == UpgradeResultCode.Pass) {
                    rs = TryUpgrade(_type, _rawData, _mData);
                } else if(!isUpgradeAble2) {
                    rs = UpgradeResultCode.Fail_RarityMAX;
                }

                break;
            default:
                rs = CostCheck(_type, _rawData, _mData, ref nowTotalCost);

                if(rs == UpgradeResultCode.Pass) {
                    rs = TryUpgrade(_type, _rawData, _mData);
                }
                break;
        }

        // Fail_Paid still spends the cost, so a failed LevelUp or Evolution roll is charged.
        if(rs == UpgradeResultCode.Pass || rs == UpgradeResultCode.Fail_Paid) {
            nowTotalCost.SpendThisCost(_rawData);
            DataManager.Instance.SaveUserData(SaveDataType.AccountData);
            DataManager.Instance.SaveUserData(SaveDataType.BMRData);
        }

        return rs;
    }

    public DisassembleResultData Disassemble(BMR_RawData _rawData, BMR_mData _mData) {
        DisassembleResultData rs = new DisassembleResultData();

        // DB_DisassembleData is indexed by rarity plus 1.
        int index = (byte)_mData.Rarity + 1;
        DisassembleData disData = DB.DB_DisassembleData[index];
        float r1 = disData.Rs1;
        float r2 = disData.Rs2;
        float r3 = disData.Rs3;
        // The fourth share, whatever the three refined-soul ratios leave, goes to parts.
        float r4 = 1-(r1 + r2 + r3);

        float rs1 = (int)_rawData.GetSoul * r1 * 0.1f;
        float rs2 = (int)_rawData.GetSoul * r2 * 0.1f;
        float rs3 = (int)_rawData.GetSoul * r3 * 0.1f;
        float parts = (int)_rawData.GetSoul * r4 * 0.1f;

        float gradeMulti = 1 + ((int)_rawData.Grade * 0.1f);

        // Each share is a tenth of the record's souls times its ratio, rolled within ±20% and
        // scaled by 1 + 0.1 per grade. For example, 1000 souls, ratio 0.5 and grade 3 give 50,
        // then 40 to 60, then 52 to 78, truncated.
        rs.Rs1 = (int)(UnityEngine.Random.Range(rs1*0.8f, rs1*1.2f) * gradeMulti);
        rs.Rs2 = (int)(UnityEngine.Random.Range(rs2*0.8f, rs2*1.2f) * gradeMulti);
        rs.Rs3 = (int)(UnityEngine.Random.Range(rs3*0.8f, rs3*1.2f) * gradeMulti);
        rs.Parts = (int)(UnityEngine.Random.Range(parts*0.8f, parts*1.2f) * gradeMulti);

        // The shop flag doubles each truncated amount.
        if(DataManager.User_ShopData.on_Refined_2X) {
            rs.Rs1 *= 2;
            rs.Rs2 *= 2;
            rs.Rs3 *= 2;
            rs.Parts *= 2;
        }

        // Removes the record from the user's list and credits the rewards before saving both data
        // sets.
        DataManager.User_BMRList.Remove(_rawData);
        DataManager.User_RefinedSoul_1 += rs.Rs1;
        DataManager.User_RefinedSoul_2 += rs.Rs2;
        DataManager.User_RefinedSoul_3 += rs.Rs3;
        DataManager.User_Parts += rs.Parts;

        StatisticsManager.Instance.AddCount_Disassemble();

        DataManager.Instance.SaveUserData(SaveDataType.AccountData);
        DataManager.Instance.SaveUserData(SaveDataType.BMRData);

        return rs;
    }

    /// <summary>
    /// Clears both skill slots and saves; an equipped record (isEquip 1) also refreshes BMR stats
    /// and the top info panel.
    /// </summary>
    public void DeleteAllSkill_BMR(BMR_RawData _rawData) {
        _rawData.ID_Skill_1 = 0;
        _rawData.ID_Skill_2 = 0;

        DataManager.Instance.SaveUserData(SaveDataType.BMRData);

        if(_rawData.isEquip == 1) {
            BMR.Instance.RefreshBMRStatus();
            UI_Manager.Instance.Pnl_TopInfo.RefreshInfo_BMR();
        }
    }

    /// <summary>
    /// Draws uniformly from skills that are usable, not unique, at or below the record's raw
    /// rarity, and have condition None or a DmgType the record has. The pool must be non-empty,
    /// since Random.Range(0, 0) returns 0 and indexing an empty list throws.
    /// </summary>
    public static int GetRadomNewSkillID(BMR_RawData _rawData, BMR_mData _mData) {
        int rs = 0;
        int rarity = (byte)_mData.Rarity;
        List<SkillData> skillList = new List<SkillData>();

        for(int i=0; i<DB.DB_SkillData.Count; i++) {
            if(DB.DB_SkillData[i].Rarity > rarity)
                continue;
            if(DB.DB_SkillData[i].Unique)
                continue;
            if(!DB.DB_SkillData[i].UseAble)
                continue;

            if(DB.DB_SkillData[i].Condition == SkillCondition.None) {
                skillList.Add(DB.DB_SkillData[i]);
            } else if (DB.DB_SkillData[i].Condition == SkillCondition.DmgType) {
                for(int j=0; j<_rawData.DmgTypes.Length; j++) {
                    if(_rawData.DmgTypes[j] == DB.DB_SkillData[i].DmgType) {
                        skillList.Add(DB.DB_SkillData[i]);
                        break;
                    }
                }
            }
        }

        rs = skillList[UnityEngine.Random.Range(0, skillList.Count)].ID;

        return rs;
    }

    /// <summary>
    /// Compares the CID fields of two skill IDs. The differing start values -1 and -2 mean two IDs
    /// both missing from DB_SkillData never match.
    /// </summary>
    private static bool CompareCID_IsEqual(int ID1, int ID2) {
        int CID1 = -1;
        int CID2 = -2;

        for(int i=0; i<DB.DB_SkillData.Count; i++) {
            if(DB.DB_SkillData[i].ID == ID1) {
                CID1 = DB.DB_SkillData[i].CID;
                break;
            }
        }

        for(int i=0; i<DB.DB_SkillData.Count; i++) {
            if(DB.DB_SkillData[i].ID == ID2) {
                CID2 = DB.DB_SkillData[i].CID;
                break;
            }
        }

        return (CID1 == CID2) ? true : false;
    }
}

/// <summary>
/// Holds one upgrade's cost. SpendThisCost subtracts only positive amounts: gold and diamonds from
/// the account, and souls from the given record.
/// </summary>
public class TotalCost {
    public int Gold;
    public int Diamond;
    public int Soul;

    public void SpendThisCost(BMR_RawData _rawData) {
        if(Gold > 0)
            DataManager.User_Gold = (long)DataManager.User_Gold - Gold;
        if(Diamond > 0)
            DataManager.User_Diamond = (long)DataManager.User_Diamond - Diamond;
        if(Soul > 0)
            _rawData.GetSoul = (int)_rawData.GetSoul - Soul;
    }
}
