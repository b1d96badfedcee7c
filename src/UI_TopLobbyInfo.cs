/*
 * Top lobby bar showing the equipped item's name, critical chance, critical damage, damage, skills
 * and icons, plus gold, diamond and parts totals. RefreshInfo_BMR reuses one StringBuilder to
 * build a label column and a value column line by line, then the skill lines and icons from the
 * equipped item's skill status. Awake calls SetOriginText on the texts before any refresh;
 * txt_Skill.originText is used as the per-skill line template.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class UI_TopLobbyInfo : MonoBehaviour
{
    /// <summary>
    /// Maximum capacity is 256 characters, so appending past that throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    private StringBuilder str = new StringBuilder(256, 256);

    [Header("BMR Info")]
    public UIText txt_Info_Lv;
    public UIText txt_L;
    public UIText txt_R;
    public UIText txt_Skill;

    public Image img_ItemIcon;
    public Image img_RarityIcon;
    public Image img_Grade;

    public Image[] img_SkillIcons;
    
    private const string Sharp = "#";
    private const string Perc = " %";
    private const string infoL0 = "{name}";
    private const string infoL1 = "@cri_per";
    private const string infoL2 = "@cri_dmg";
    private const string infoL3 = "@damage";
    private const string infoL4 = "@skill";
    private const string I0 = "<color=#000000><b>";
    private const string I1 = "</b></color>";
    private const string I2 = ": ";

    private readonly string transKey_cri_per = "#cri_per";
    private readonly string transKey_cri_dmg = "#cri_dmg";
    private readonly string transKey_dmg = "#damage";
    private readonly string transKey_skill = "#skill";
    private readonly string NONE_SKILL = "#noskill";

    private long Gold { get { return (long)DataManager.User_Gold; } }
    private long Diamond { get { return (long)DataManager.User_Diamond; } }
    private long Parts { get { return (long)DataManager.User_Parts; } }

    [Header("Money Info")]
    public Text[] MoneyInfo;

    void Awake()
    {
        txt_L.SetOriginText();
        txt_R.SetOriginText();
        txt_Skill.SetOriginText();
    }

    public void RefreshInfo_BMR()
    {
        // Left column: bold item name, then one label each for critical chance, critical damage,
        // damage and skill.
        str.Remove(0, str.Length);

        // Text : Left
        str.Append(I0).Append(BMR.Instance.bmr_Name).AppendLine(I1).AppendLine(DB.DB_TextData[transKey_cri_per]).AppendLine(DB.DB_TextData[transKey_cri_dmg]).AppendLine(DB.DB_TextData[transKey_dmg]).Append(DB.DB_TextData[transKey_skill]);
        txt_L.text = str.ToString();

        // Text : Right
        float cri_per = BMR.Instance.Status_Equiped.Critical_Per;
        // Critical damage is scaled by 100 for display, so 1.5 shows as "150 %"; critical chance
        // is shown unscaled.
        float cri_dmg = BMR.Instance.Status_Equiped.Critical_Dmg * 100f;

        str.Remove(0, str.Length);
        // The leading empty line lines the values up with the labels, skipping the name line.
        str.AppendLine().Append(I2).Append(cri_per).AppendLine(Perc).Append(I2).Append(cri_dmg).AppendLine(Perc).Append(I2).Append(BMR.Instance.Status_Equiped.Get_DamageValueText_TotalOne());
        txt_R.text = str.ToString();

        // Skill
        for (int i = 0; i < img_SkillIcons.Length; i ++)
        {
            // An icon shows only where the skill ID is nonzero, so IDs needs at least as many
            // entries as there are icons.
            img_SkillIcons[i].enabled = (byte)BMR.Instance.Status_Skill.IDs[i] != 0;
        }

        if (BMR.Instance.Status_Skill.HasSkill)
        {
            str.Remove(0, str.Length);

            // Three skill slots; an empty slot adds a blank line so later skills keep their rows.
            for (int j = 0; j < 3; j ++)
            {
                bool skillCheck = (byte)BMR.Instance.Status_Skill.IDs[j] != 0;

                if (skillCheck)
                {
                    img_SkillIcons[j].sprite = SpriteManager.GetIcon_UI(BMR.Instance.Status_Skill.Skills[j].Name);

                    // Replace runs over the whole builder, but earlier lines already had "{lv}"
                    // replaced, so only the new line changes, for example level 3 gives "3".
                    str.AppendLine(txt_Skill.originText).Replace("{lv}", DefString.Get1StringFrom1Int(BMR.Instance.Status_Skill.Skills[j].Lv));
                }
                else
                {
                    str.AppendLine();
                }
            }

            txt_Skill.text = str.ToString();
        }
        else
        {
            txt_Skill.text = DB.DB_TextData[NONE_SKILL];
        }

        // Refresh Image Icon
        img_ItemIcon.sprite = SpriteManager.GetIcon_BMR(DB.GetBMRmData(BMR.Instance.bmr_Data).Prefab);
        img_RarityIcon.sprite = SpriteManager.GetIcon_UI(WBUtil.ToBorderIcon(BMR.Instance.mData.Rarity));
        img_Grade.sprite = SpriteManager.GetIcon_UI(WBUtil.ToGradeIcon((int)BMR.Instance.bmr_Data.Grade));
        // The level is shown as Lv_Base minus one, as in the upgrade panel.
        txt_Info_Lv.text = DefString.ToLevelText((int)BMR.Instance.bmr_Data.Lv_Base - 1);
    }

    public void RefreshInfo_Money()
    {
        MoneyInfo[0].text = DefString.ToMoneyString(Gold);
        MoneyInfo[1].text = DefString.ToMoneyString(Diamond);
        MoneyInfo[2].text = DefString.ToMoneyString(Parts);
    }
}
