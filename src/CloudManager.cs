using UnityEngine;

/// <summary>
/// Scene singleton wrapping sign-in (Social) and the cloud store (NPBinding.CloudServices): the profile bundle is
/// saved and loaded under one key, and scores and achievements go to the game service.
/// </summary>
public class CloudManager : MonoBehaviour
{
    private const string CLOUD_KEY = "SaveData";

    private static CloudManager instance;
    public static CloudManager Instance { get { return instance; } }

    /// <summary>True while a sign-in, save or load runs.</summary>
    public static bool IsProcessing = false;

    public bool isInitCloud = false;

    void Awake()
    {
        instance = this;
        IsProcessing = false;
    }

    void OnDestroy()
    {
        instance = null;
    }

    public void Login()
    {
        IsProcessing = true;
        Social.localUser.Authenticate(success =>
        {
            if (success)
            {
                NPBinding.CloudServices.Initialise();
                isInitCloud = true;
            }
            IsProcessing = false;
        });
    }

    public void SaveToCloud(string _data)
    {
        IsProcessing = true;
        NPBinding.CloudServices.SetString(CLOUD_KEY, _data);
        IsProcessing = false;
        UI_MsgWindow.Instance.ShowMsgBox_OK(DB.DB_TextData["#save_success"], null, 500, 400);
    }

    public void LoadFromCloud()
    {
        IsProcessing = true;
        string data = NPBinding.CloudServices.GetString(CLOUD_KEY);
        IsProcessing = false;

        if (string.IsNullOrEmpty(data))
        {
            DataManager.Instance.SetStopProcessing();
            UI_MsgWindow.Instance.ShowMsgBox_OK(DB.DB_TextData["#load_fail"], null, 500, 400);
        }
        else
            DataManager.Instance.LoadData_Processing(data);
    }

    public void SetLeaderBoardScore(string _boardID, int _score)
    {
        if (Social.localUser.authenticated)
            Social.ReportScore(_score, _boardID, null);
    }

    public void SetUnlockAchievement(string _achievementID)
    {
        if (Social.localUser.authenticated)
            Social.ReportProgress(_achievementID, 100.0, null);
    }
}
