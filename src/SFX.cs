/// <summary>
/// Names sound effect keys as string constants, grouped by use: UI feedback, results, combining,
/// items, hits, casts, explosions and a boss skill. It also gives extension methods that hand a key
/// to SoundManager, so a call reads as SFX.UI_Click.PlaySFX() or as a damage type's
/// PlayBasicHitSFX_byType(). PlaySFX goes to SoundManager.Play_SFX and Play_SFX_UI goes to
/// SoundManager.Play_SFX_UI; what happens to the key is up to SoundManager. PlayBasicHitSFX_byType
/// maps PHYSIC, FIRE, WATER, LIGHTNING and EARTH to their hit keys. It plays nothing for any other
/// damage type.
/// </summary>
public static class SFX
{
    //UI SFX
    //BAD SFX
    public const string UI_FailOther = "ui_fail";

    public const string UI_UpgradeFail = "up_fail";
    public const string UI_UpgradeSuccess = "up_success";

    //SYSTEM SFX
    public const string UI_MenuOn = "popup_on";
    public const string UI_Click = "click";

    //RESULT
    public const string UI_ClearStage = "ui_game_clear";
    public const string UI_FailStage = "ui_game_fail";

    //COMBINE
    public const string UI_CombineSuccess = "ui_mix_success";

    public const string UI_CombineFailed = "ui_mix_failed";
    public const string UI_CombineStart = "ui_mix_start";

    //ITEM
    public const string UI_GetItem = "ui_getitem";

    public const string UI_Sell = "ui_sell";
    public const string UI_Disassemble = "ui_disassemble";

    //WorldObject SFX
    //VectorShot Hit
    public const string Hit_Basic_Basic = "hit_basic";

    public const string Hit_Basic_Physic = "hit_physic";
    public const string Hit_Basic_Fire = "hit_fire";
    public const string Hit_Basic_Water = "hit_ice";
    public const string Hit_Basic_Ice = "hit_ice";
    public const string Hit_Basic_Lightning = "hit_lightning";
    public const string Hit_Basic_Earth = "hit_earth";

    public static void PlayBasicHitSFX_byType(this DMG_Type T)
    {
        switch (T)
        {
            case DMG_Type.PHYSIC:
                PlaySFX(Hit_Basic_Physic);
                return;

            case DMG_Type.FIRE:
                PlaySFX(Hit_Basic_Fire);
                return;

            case DMG_Type.WATER:
                PlaySFX(SFX.Hit_Basic_Water);
                return;

            case DMG_Type.LIGHTNING:
                PlaySFX(Hit_Basic_Lightning);
                return;

            case DMG_Type.EARTH:
                PlaySFX(Hit_Basic_Earth);
                return;
        }
    }

    //--------------------------------------------------
    public const string Cast_Fire = "s_cast_fire";

    public const string Cast_Water = "s_cast_water";
    public const string Cast_Lightning = "s_cast_lightning";
    public const string Cast_Earth = "s_cast_earth";
    public const string Explosion_0 = "s_explosion_0";
    public const string Explosion_1 = "s_explosion_1";
    public const string BossSkill_0 = "boss_skill";

    //Call
    public static void PlaySFX(this string key) => SoundManager.Play_SFX(key);

    public static void Play_SFX_UI(this string _Sfx) => SoundManager.Play_SFX_UI(_Sfx);
}
