/*
 * Picks a display language, shows the matching notice about device-only saves, then loads the
 * scene at build index 1. The system language sets the default, Korean or else English. A saved
 * "Option" JSON preference, when present, overrides it with its LANGUAGE integer.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class AppFirstScene : MonoBehaviour
{
    public Text app_LoadingText;

    private void Start()
    {
        SystemLanguage sl = Application.systemLanguage;
        G_Language gl = sl == SystemLanguage.Korean ? G_Language.KOREAN : G_Language.ENGLISH;

        if (PlayerPrefs.HasKey("Option"))
        {
            string _pref = PlayerPrefs.GetString("Option");
            WB_Json.JSONNode _json = WB_Json.JSON.Parse(_pref);
            // The stored integer is cast straight to G_Language, so it must follow the enum's
            // numbering; a value that is neither KOREAN nor ENGLISH leaves the text as it was.
            gl = (G_Language)_json["LANGUAGE"].AsInt;
        }

        if (gl == G_Language.KOREAN)
        {
            app_LoadingText.text = "게임데이터는 기기에 저장이 되며, 앱 삭제시 데이터도 사라지게됩니다.\n클라우드 세이브를 사용하여 데이터를 백업해주세요!";
        }
        else if (gl == G_Language.ENGLISH)
        {
            app_LoadingText.text = "Game data will be saved on the device, and data will be lost when the app is deleted.\nBack up your data with Cloud Save!";
        }

        SceneManager.LoadScene(1);
    }
}
