/*
 * Supplies shared text for the game: constant keys, resource folder prefixes, icon names and
 * rich-text color tags, plus extension methods that turn numbers and enums into display strings.
 * Numbers are shortened with K, M or G suffixes. ToDamageString and DamageToColorText round, while
 * ToBMR6Char truncates digit by digit; ToMoneyString uses ToBMR6Char for values of 100000 and up.
 * Enum helpers return a '#'-prefixed key or look it up in DB.DB_TextData. Three static
 * StringBuilders are reused across calls; each is emptied before use, and the returned string is a
 * new copy.
 */
using System.Text;
using UnityEngine;

public static class DefString
{
    #region Constant
    public const string n_Line = "\n";

    public const string Variable = "@";
    public const string Sharp = "#";

    public const string PLUS = "+";

    public const string PER = "/";
    public const string PROC = "%";

    #region dxdt
    public const string _i = "_i";
    #endregion

    public const string Variable_2 = "{v}";
    #endregion

    #region static variable
    /// <summary>
    /// Shared scratch builder with a fixed maximum of 2048 characters; appending past that throws
    /// ArgumentOutOfRangeException, so callers empty it with ClearBuilder before building.
    /// </summary>
    public static StringBuilder str = new StringBuilder(2048, 2048);
    #endregion

    public static void ClearBuilder()
    {
        str.Remove(0, str.Length);
    }

    public const string LvDot = "Lv.";
    public const string Stage = "Stage ";
    public const string r_UI = "UI/";
    public const string r_Monster_Normal = "Monster/Normal/";
    public const string r_Monster_Boss = "Monster/Boss/";
    public const string r_Skill = "Skill/";
    public const string r_Effect = "Effect/";
    public const string ID = "ID";
    public const string MobLv = "MobLv";
    public const string Wave = "Wave";
    public const string Count = "Count";
    public const string MAXLV = "Lv. MAX";
    public const string BGM = "BGM";
    public const string SFX = "SFX";
    public const string LANGUAGE = "LANGUAGE";
    public const string HUD = "HUD";
    public const string DMG = "DMG";
    /// <summary>
    /// Returns the opening rich-text color tag for a damage type; any other value, such as NONE,
    /// gets an empty prefix. DamageToColorText pairs it with Tcolor_END.
    /// </summary>
    public static string GetPrefixLichText(this DMG_Type T)
    {
        switch (T)
        {
            case DMG_Type.PHYSIC: { return Tcolor_Physics; }
            case DMG_Type.FIRE: { return Tcolor_Fire; }
            case DMG_Type.WATER: { return Tcolor_Water; }
            case DMG_Type.LIGHTNING: { return Tcolor_Lightning; }
            case DMG_Type.EARTH: { return Tcolor_Earth; }
            default: { return string.Empty; }
        }
    }
    public static string ToLevelText(this int level)
    {
        // Example: 5 becomes "+5".
        return PLUS + level.ToString();
    }
    public static string ToMoneyString(this long _amount)
    {
        // Below 100000 the plain digits are returned; larger amounts are shortened by ToBMR6Char,
        // so 123456 becomes "123.45K". m_Sb only copies the char array into a string, and its
        // fixed maximum of 8 holds every ToBMR6Char result, which is at most seven characters.
        if(_amount < 100000)
        {
            return _amount.ToString();
        }
        else
        {
            m_Sb.Remove(0, m_Sb.Length);
            return m_Sb.Append(ToBMR6Char(_amount)).ToString();
        }
    }
    /// <summary>
    /// Same as the long overload; an int from 100000 up goes to the int ToBMR6Char, whose largest
    /// result is "2.14G" for int.MaxValue.
    /// </summary>
    public static string ToMoneyString(this int _amount)
    {
        if (_amount < 100000)
        {
            return _amount.ToString();
        }
        else
        {
            m_Sb.Remove(0, m_Sb.Length);
            return m_Sb.Append(ToBMR6Char(_amount)).ToString();
        }
    }
    /// <summary>
    /// Suffixes indexed by unit step: 1 for thousands, 2 for millions, 3 for billions; both damage
    /// formatters use indexes 1 to 3.
    /// </summary>
    private static readonly string[] UNITS = new string[] { ".", "K", "M", "G" };
    /// <summary>
    /// Scales, then rounds to two decimals, so 56780 gives "56.78K". Above 99999 it skips straight
    /// to M, so 250000 gives "0.25M"; above 99999999 it skips to G, so 250000000 gives "0.25G".
    /// From 100000000000 up it returns "@". float.ToString uses the current culture's decimal
    /// separator.
    /// </summary>
    public static string ToDamageString(this float _dmg)
    {
        if(_dmg < 10000)
        {
            return ((float)System.Math.Round(_dmg, 2)).ToString();
        }
        else if (_dmg < 100000)
        {
            return ((float)System.Math.Round(_dmg * 0.001f, 2)).ToString() + UNITS[1];
        }
        else if (_dmg < 100000000)
        {
            return ((float)System.Math.Round(_dmg * 0.000001f, 2)).ToString() + UNITS[2];
        }
        else if (_dmg < 100000000000)
        {
            return ((float)System.Math.Round(_dmg * 0.000000001f, 2)).ToString() + UNITS[3];
        }
        else
        {
            return "@";
        }
    }
    /// <summary>
    /// Scratch builder fixed at 50 characters, enough for the 15-character color tag, the number,
    /// one suffix and the 8-character closing tag.
    /// </summary>
    private static StringBuilder c_Sb = new StringBuilder(50, 50);
    /// <summary>
    /// Same thresholds and rounding as ToDamageString, wrapped in the type's color tag: 56780 with
    /// FIRE gives "&lt;color=#AB0000&gt;56.78K&lt;/color&gt;". From 100000000000 up it returns "@"
    /// with no tags.
    /// </summary>
    public static string DamageToColorText(this float _dmg , DMG_Type _type)
    {
        c_Sb.Remove(0, c_Sb.Length);
        float rValue;
        int iUnit= 0;

        if (_dmg < 10000)
        {
            rValue = (float)System.Math.Round(_dmg , 2);
            iUnit = 0;
        }
        else if (_dmg < 100000)
        {
            rValue = (float)System.Math.Round(_dmg * 0.001f, 2);
            iUnit = 1;
        }
        else if (_dmg < 100000000)
        {
            rValue = (float)System.Math.Round(_dmg * 0.000001f, 2);
            iUnit = 2;
        }
        else if (_dmg < 100000000000)
        {
            rValue = (float)System.Math.Round(_dmg * 0.000000001f, 2);
            iUnit = 3;
        }
        else
        {
            return "@";
        }

        // Below 10000 no suffix is added, so 1234.5 with PHYSIC yields
        // "<color=#CCCCCC>1234.5</color>".
        if(iUnit == 0)
        { return c_Sb.Append(_type.GetPrefixLichText()).Append(rValue).Append(Tcolor_END).ToString(); }
        else
        { return c_Sb.Append(_type.GetPrefixLichText()).Append(rValue).Append(UNITS[iUnit]).Append(Tcolor_END).ToString(); }
    }
    /// <summary>
    /// Character code of '0'; adding a digit 0 to 9 gives that digit's character.
    /// </summary>
    private static int numP = 48;
    /// <summary>
    /// Formats a non-negative value into at most seven characters, truncating rather than rounding.
    /// The digit count comes from Log10, and 0 is set to one digit because Log10(0) is negative
    /// infinity.
    /// </summary>
    public static char[] ToBMR6Char(this long _value) {
        char[] rValue = null;
        int _LogValue;
        if(_value == 0)
            _LogValue = 1;
        else
            _LogValue = (int)System.Math.Log10(_value) + 1;
        // Digits are written right to left: 4567 has four digits, so index 3 gets 7, then 6, 5 and
        // 4 as the value is divided by 10.
        if (_value < 100000)
        {
            rValue = new char[_LogValue];
            int iValue = (int)_value;
            rValue[_LogValue - 1] = (char)(iValue % 10 + numP);
            for (int r = _LogValue - 2; r >= 0; r--)
            {
                iValue /= 10;
                rValue[r] = (char)(iValue % 10 + numP);
            }
        }
        else if (_value < 1000000)
        {
            // Thousands fill five digit slots around '.' at index 3 and 'K' at index 6. The
            // divisor starts at 100000 and is not reduced on the skipped index, so 123456 yields
            // "123.45K" and the last digit is dropped.
            rValue = new char[7];
            int iValue = (int)_value;
            int SVal = 100000;

            rValue[3] = '.';
            rValue[6] = 'K';

            for (int r = 0; r < 6; r++)
            {
                if (r == 3)
                    continue;
                rValue[r] = (char)((int)(iValue / SVal) + numP);
                iValue %= SVal;
                SVal /= 10;
            }
        }
        else if (_value < 1000000000)
        {
            // Millions keep the point after the millions digits and drop the five lowest digits.
            // For 12345678 (8 digits) the array has 6 slots, with '.' at index 2 and 'M' last,
            // giving "12.34M". The divisor starts at 10 to the power of the digit count minus one
            // and shrinks by ten per written digit.
            rValue = new char[_LogValue - 2];
            int iValue = (int)_value;
            int SVal = 1;
            int PointPos = _LogValue - 6;
            rValue[PointPos] = '.';
            rValue[rValue.Length-1] = 'M';
            for(int r= 0; r < _LogValue-1; r++)
            {
                SVal *= 10;
            }
            for (int a = 0; a < rValue.Length - 1; a++)
            {
                if (a == PointPos)
                    continue;
                rValue[a] = (char)((int)(iValue / SVal) + numP);
                iValue %= SVal;
                SVal /= 10;
            }
        }
        else if (_value < 1000000000000)
        {
            // Billions use the same scheme with the point three places further left and with long
            // arithmetic, since 999999999999 gives "999.99G"; that value equals
            // GameSetting.MaxMoney. From 1000000000000 the result is "error".
            rValue = new char[_LogValue - 5];
            long iValue = _value;
            long SVal = 1;
            int PointPos = _LogValue - 9;
            rValue[PointPos] = '.';
            rValue[rValue.Length - 1] = 'G';
            for (int r = 0; r < _LogValue - 1; r++)
            {
                SVal *= 10;
            }
            for (int a = 0; a < rValue.Length - 1; a++)
            {
                if (a == PointPos)
                    continue;
                rValue[a] = (char)((int)(iValue / SVal) + numP);
                iValue %= SVal;
                SVal /= 10;
            }
        }
        else
            rValue = new char[]{'e','r','r','o','r' };

        return rValue;
    }
    /// <summary>
    /// Same layout as the long overload, but negative input returns "ERROR" before Log10 is taken.
    /// </summary>
    public static char[] ToBMR6Char(this int _value)
    {
        if (_value < 0) return new char[] { 'E', 'R', 'R', 'O', 'R' };
        char[] rValue = null;
        int _LogValue;
        if (_value == 0)
            _LogValue = 1;
        else
            _LogValue = (int)System.Math.Log10(_value) + 1;
        if (_value < 100000)
        {
            rValue = new char[_LogValue];
            int iValue = _value;
            rValue[_LogValue - 1] = (char)(iValue % 10 + numP);
            for (int r = _LogValue - 2; r >= 0; r--)
            {
                iValue /= 10;
                rValue[r] = (char)(iValue % 10 + numP);
            }
        }
        else if (_value < 1000000)
        {
            rValue = new char[7];
            int iValue = _value;
            int SVal = 100000;

            rValue[3] = '.';
            rValue[6] = 'K';

            for (int r = 0; r < 6; r++)
            {
                if (r == 3)
                    continue;
                rValue[r] = (char)((int)(iValue / SVal) + numP);
                iValue %= SVal;
                SVal /= 10;
            }
        }
        else if (_value < 1000000000)
        {
            rValue = new char[_LogValue - 2];
            int iValue = _value;
            int SVal = 1;
            int PointPos = _LogValue - 6;
            rValue[PointPos] = '.';
            rValue[rValue.Length - 1] = 'M';
            for (int r = 0; r < _LogValue - 1; r++)
            {
                SVal *= 10;
            }
            for (int a = 0; a < rValue.Length - 1; a++)
            {
                if (a == PointPos)
                    continue;
                rValue[a] = (char)((int)(iValue / SVal) + numP);
                iValue %= SVal;
                SVal /= 10;
            }
        }
        else if (_value <= int.MaxValue)
        {
            rValue = new char[_LogValue - 5];
            long iValue = _value;
            long SVal = 1;
            int PointPos = _LogValue - 9;
            rValue[PointPos] = '.';
            rValue[rValue.Length - 1] = 'G';
            for (int r = 0; r < _LogValue - 1; r++)
            {
                SVal *= 10;
            }
            for (int a = 0; a < rValue.Length - 1; a++)
            {
                if (a == PointPos)
                    continue;
                rValue[a] = (char)((int)(iValue / SVal) + numP);
                iValue %= SVal;
                SVal /= 10;
            }
        }
        else
            rValue = new char[] { 'e', 'r', 'r', 'o', 'r' };

        return rValue;
    }
    private static readonly string[] Num = new string[] { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9" };
    /// <summary>
    /// Returns the cached one-character string for 0 to 9 and null for anything else.
    /// </summary>
    public static string Get1StringFrom1Int(this int _num)
    {
        if (_num < 0) return null;
        if (_num > 9) return null;
        return Num[_num];
    }
    private static StringBuilder m_Sb = new StringBuilder(8, 8);
    #region Game Mode
    private static readonly string MODE1 = "#g_standard";
    private static readonly string MODE2 = "#g_timeattack";
    private static readonly string MODE3 = "#g_returnshot";
    private static readonly string MODE4 = "#g_monsterfest";
    private static readonly string MODE5 = "#g_infinity";

    /// <summary>
    /// Because it is named ToString, it is reached only by passing the bool; mode.ToString() with
    /// no argument still calls Enum.ToString. With _isTrans the key is looked up in DB.DB_TextData;
    /// otherwise the raw '#' key is returned. Unlisted modes give null.
    /// </summary>
    public static string ToString(this G_GameMode _type, bool _isTrans) {

        if (_isTrans)
        {
            switch (_type)
            {
                case G_GameMode.STANDARD:       { return DB.DB_TextData[MODE1]; }
                case G_GameMode.TIMEATTACK:     { return DB.DB_TextData[MODE2]; }
                case G_GameMode.RETURNSHOT:     { return DB.DB_TextData[MODE3]; }
                case G_GameMode.MONSTERFEST:    { return DB.DB_TextData[MODE4]; }
                case G_GameMode.INFINITY:       { return DB.DB_TextData[MODE5]; }
                default: { return null; }
            }
        }
        else
        {
            switch (_type)
            {
                case G_GameMode.STANDARD: { return MODE1; }
                case G_GameMode.TIMEATTACK: { return MODE2; }
                case G_GameMode.RETURNSHOT: { return MODE3; }
                case G_GameMode.MONSTERFEST: { return MODE4; }
                case G_GameMode.INFINITY: { return MODE5; }
                default: { return null; }
            }
        }
    }
    #endregion
    #region Save Data
    public const string Key_Acc = "AccountData";
    public const string Key_Bmr = "BMRData";
    public const string Key_Shop = "ShopData";
    public const string Key_Score = "ScoreData";
    public const string Key_Archv = "ArchivementData";
    /// <summary>
    /// Maps each save section to its fixed storage key; any other value returns null.
    /// </summary>
    public static string ToKeyString(this SaveDataType _type)
    {
        switch (_type)
        {
            case SaveDataType.AccountData: { return Key_Acc; }
            case SaveDataType.BMRData: { return Key_Bmr; }
            case SaveDataType.ShopData: { return Key_Shop; }
            case SaveDataType.ScoreData: { return Key_Score; }
            case SaveDataType.ArchivementData: { return Key_Archv; }
            default: { return null; }
        }
    }
    #endregion
    #region Upgrade
    public const string B1 = "#b_lvup";
    public const string B2 = "#b_gradeup";
    public const string B3 = "#b_typechange";
    public const string B4 = "#b_addskill";
    public const string B5 = "#b_addsocket";
    public const string B6 = "#b_evolution";
    public const string B7 = "#b_combination";
    public const string B8 = "#b_rerollskill";
    /// <summary>
    /// Always returns text translated through DB.DB_TextData, with no raw-key option; unlisted
    /// values return null.
    /// </summary>
    public static string ToTypeString(this UpgradeType _type)
    {
        switch (_type)
        {
            case UpgradeType.LevelUp: { return DB.DB_TextData[B1]; }
            case UpgradeType.GradeUp: { return DB.DB_TextData[B2]; }
            case UpgradeType.TypeChange: { return DB.DB_TextData[B3]; }
            case UpgradeType.SkillEnchance: { return DB.DB_TextData[B4]; }
            case UpgradeType.AddSocket: { return DB.DB_TextData[B5]; }
            case UpgradeType.Evolution: { return DB.DB_TextData[B6]; }
            case UpgradeType.CreateCombination: { return DB.DB_TextData[B7]; }
            case UpgradeType.SkillReroll: { return DB.DB_TextData[B8]; }
            default: { return null; }
        }
    }
    #region Failure
    private const string FAILMSG0 = "#msg_upgrade_success";
    private const string FAILMSG1 = "#msg_upgrade_fail";
    private const string FAILMSG2 = "#fail_gold";
    private const string FAILMSG3 = "#fail_diamond";
    private const string FAILMSG4 = "#fail_soul";
    /// <summary>
    /// Translates by default; false returns the raw key. An unlisted code returns string.Empty, not
    /// null. FAILMSG0 is the success key used for Pass.
    /// </summary>
    public static string ToMsgKey(this UpgradeResultCode _type , bool _toTranslate = true)
    {
        if (_toTranslate)
        {
            switch (_type)
            {
                case UpgradeResultCode.Pass: { return DB.DB_TextData[FAILMSG0]; }
                case UpgradeResultCode.Fail_Paid: { return DB.DB_TextData[FAILMSG1]; }
                case UpgradeResultCode.Fail_Gold: { return DB.DB_TextData[FAILMSG2]; }
                case UpgradeResultCode.Fail_Diamond: { return DB.DB_TextData[FAILMSG3]; }
                case UpgradeResultCode.Fail_Soul: { return DB.DB_TextData[FAILMSG4]; }
                default: { return string.Empty; }
            }
        }
        else
        {
            switch (_type)
            {
                case UpgradeResultCode.Pass: { return FAILMSG0; }
                case UpgradeResultCode.Fail_Paid: { return FAILMSG1; }
                case UpgradeResultCode.Fail_Gold: { return FAILMSG2; }
                case UpgradeResultCode.Fail_Diamond: { return FAILMSG3; }
                case UpgradeResultCode.Fail_Soul: { return FAILMSG4; }
                default: { return string.Empty; }
            }
        }
    }
    #endregion
    #endregion
    // i18n
    #region Rarity
    //일반, 고급, 희귀, 유일, 최고, 신화
    private const string R1 = "#r_common";
    private const string R2 = "#r_uncommon";
    private const string R3 = "#r_rare";
    private const string R4 = "#r_special";
    private const string R5 = "#r_epic";
    private const string R6 = "#r_legendary";
    /// <summary>
    /// Legendary reads R5 ("#r_epic") and Mythical reads R6 ("#r_legendary"); unlisted values
    /// return null.
    /// </summary>
    public static string ToRarityString(this Rarity _rarity)
    {
        switch (_rarity)
        {
            case Rarity.Common: { return DB.DB_TextData[R1]; }
            case Rarity.Uncommon: { return DB.DB_TextData[R2]; }
            case Rarity.Rare: { return DB.DB_TextData[R3]; }
            case Rarity.Special: { return DB.DB_TextData[R4]; }
            case Rarity.Legendary: { return DB.DB_TextData[R5]; }
            case Rarity.Mythical: { return DB.DB_TextData[R6]; }
            default: { return null; }
        }
    }
    #endregion
    #region LighText
    /// <summary>
    /// Sprite names for currency and reward icons. WBUtil.GetSprite repeats the same names as
    /// literals, so renaming one does not rename the other.
    /// </summary>
    public const string Ico_Ad = "ico_c_ad";
    public const string Ico_Gold = "ico_c_gold";
    public const string Ico_Dia = "ico_c_diamond";
    public const string Ico_Cash = "ico_c_cash";
    public const string Ico_Timer = "ico_c_freetimer";
    public const string Ico_Parts = "ico_c_parts";
    public const string Ico_Rs1 = "ico_c_soul1";
    public const string Ico_Rs2 = "ico_c_soul2";
    public const string Ico_Rs3 = "ico_c_soul3";
    public const string Ico_BmrBox1 = "ico_bmrbox1";
    public const string Ico_BmrBox2 = "ico_bmrbox2";
    public const string Ico_BmrBox3 = "ico_bmrbox3";
    #region TextColor
    /// <summary>
    /// Opening color tags per damage type, closed by Tcolor_END; the hex values match WBUtil's
    /// Color fields.
    /// </summary>
    public const string Tcolor_Physics = "<color=#CCCCCC>";
    public const string Tcolor_Fire = "<color=#AB0000>";
    public const string Tcolor_Water = "<color=#00B5D9>";
    public const string Tcolor_Lightning = "<color=#E6E64C>";
    public const string Tcolor_Earth = "<color=#408000>";
    public const string Tcolor_END = "</color>";
    #endregion
    #endregion
    public const string Ico_Box_Basic = "uibox_basic";
    public const string Ico_Box_Gray = "uibox_gray";
    public const string Ico_Box_Black = "uibox_black";
    public const string Ico_Box_Red = "uibox_red";
    public const string Ico_Box_Green = "uibox_green";
    public const string Ico_Box_Blue = "uibox_blue";
}
