using System;
using UnityEngine;
using WB_Json;

/// <summary>
/// Scene singleton for the options: the sound volumes, the language, the HP bars and damage numbers. They are kept
/// as JSON under the PlayerPrefs key "Option", the one AppFirstScene and DB read at the next start.
/// </summary>
public class OptionManager : MonoBehaviour
{
    private const string OPTION = "Option";

    private static OptionManager instance;
    public static OptionManager Instance { get { return instance; } }

    private static G_Language gameLanguage = G_Language.ENGLISH;
    /// <summary>
    /// Setting another language switches the text table and every translated UIText to it.
    /// </summary>
    public static G_Language GameLanguage
    {
        get { return gameLanguage; }
        set
        {
            if (gameLanguage == value) return;
            gameLanguage = value;
            if (instance != null && AppLoading.Instance != null && AppLoading.Instance.AllLoadDone)
                instance.ApplyLanguage();
        }
    }

    public bool onHUD = true;
    public bool onDMG = true;

    public CloudLoadTime LastCloudLoadTime = new CloudLoadTime();

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// Loads the saved options, or makes the defaults from the device language, and applies them.
    /// </summary>
    public void OptionPrefCheck()
    {
        if (PlayerPrefs.HasKey(OPTION))
        {
            JSONNode json = JSON.Parse(PlayerPrefs.GetString(OPTION));
            SoundManager.Volume_BGM = json[DefString.BGM].AsFloat;
            SoundManager.Volume_SFX = json[DefString.SFX].AsFloat;
            gameLanguage = (G_Language)json[DefString.LANGUAGE].AsInt;
            onHUD = json[DefString.HUD].AsBool;
            onDMG = json[DefString.DMG].AsBool;
        }
        else
        {
            SoundManager.Volume_BGM = 1f;
            SoundManager.Volume_SFX = 1f;
            gameLanguage = Application.systemLanguage == SystemLanguage.Korean ? G_Language.KOREAN : G_Language.ENGLISH;
            onHUD = true;
            onDMG = true;
            SaveOptionValues();
        }

        LastCloudLoadTime.Load();
    }

    public void SaveOptionValues()
    {
        JSONObject json = new JSONObject();
        json.Add(DefString.BGM, new JSONNumber(SoundManager.Volume_BGM.ToString(System.Globalization.CultureInfo.InvariantCulture)));
        json.Add(DefString.SFX, new JSONNumber(SoundManager.Volume_SFX.ToString(System.Globalization.CultureInfo.InvariantCulture)));
        json.Add(DefString.LANGUAGE, new JSONNumber(((int)gameLanguage).ToString()));
        json.Add(DefString.HUD, new JSONBool(onHUD));
        json.Add(DefString.DMG, new JSONBool(onDMG));
        PlayerPrefs.SetString(OPTION, json.ToString());
        PlayerPrefs.Save();
    }

    public void CloudLoadTimeSet()
    {
        LastCloudLoadTime.Set(DateTime.Now);
    }

    /// <summary>
    /// Reads the text table's column of the current language and shows it on every translated UIText.
    /// </summary>
    private void ApplyLanguage()
    {
        string lang = gameLanguage == G_Language.KOREAN ? "KOR" : "ENG";
        JSONNode json = JSON.Parse((Resources.Load("DB/DB_TransText") as TextAsset).text);

        for (int i = 0; i < json.Count; i++)
            DB.DB_TextData.AddText(json[i]["ID"].Value, json[i][lang].Value);

        UIText[] allTxt = UI_Manager.Instance.GetComponentsInChildren<UIText>(true);
        for (int i = 0; i < allTxt.Length; ++i)
        {
            if (allTxt[i].translate == true)
                allTxt[i].TranslateUIText();
        }
    }
}
