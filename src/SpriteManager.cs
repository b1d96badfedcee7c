/*
 * Gives static access to four sprite atlases through one instance registered in Awake and cleared
 * in OnDestroy, so each getter needs a live SpriteManager.
 */
using UnityEngine;
using UnityEngine.U2D;

public class SpriteManager : MonoBehaviour
{
    #region Instance

    private static SpriteManager instance;

    public static SpriteManager Instance { get { return instance; } }

    private void Awake()
    {
        instance = this;
    }

    #endregion Instance

    #region Sprite_Getter

    private static string NULL = "null";

    /// <summary>
    /// UI, Icon들 분류용 AtlasUI 스프라이트 반환 메서드
    /// </summary>
    public static Sprite GetIcon_UI(string name)
    {
        var spr = instance.atlas_Icon_UI.GetSprite(name);
        // A name missing from the atlas falls back to the sprite named "null", so callers get a
        // placeholder instead of nothing.
        if (spr == null)
        {
            spr = instance.atlas_Icon_UI.GetSprite(NULL);
        }
        return spr;
    }

    public static Sprite GetWindow_UI(string name)
    {
        var spr = instance.atlas_Window_UI.GetSprite(name);
        if (spr == null)
        {
            // The fallback comes from the icon atlas, not the window atlas, so every getter with a
            // fallback shares one placeholder.
            spr = instance.atlas_Icon_UI.GetSprite(NULL);
        }
        return spr;
    }

    public static Sprite GetIcon_BMR(string name)
    {
        var spr = instance.atlas_Icon_BMR.GetSprite(name);
        if (spr == null)
        {
            spr = instance.atlas_Icon_UI.GetSprite(NULL);
        }
        return spr;
    }

    public static Sprite GetSprite_Monster(string name)
    {
        // Has no fallback, so a name missing from the monster atlas gives null.
        return instance.atlas_Sprite_Monster.GetSprite(name);
    }

    public SpriteAtlas atlas_Icon_UI;
    public SpriteAtlas atlas_Window_UI;
    public SpriteAtlas atlas_Icon_BMR;
    public SpriteAtlas atlas_Sprite_Monster;

    private void OnDestroy()
    {
        instance = null;
    }

    #endregion Sprite_Getter
}
