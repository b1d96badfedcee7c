/*
 * When the anti-cheat library reports tampered protected values or altered protected prefs, this
 * flags the player as cheating and makes the data manager quit without saving. The object persists
 * across scene loads.
 */
using CodeStage.AntiCheat.Detectors;
using UnityEngine;

public class Detector : MonoBehaviour
{
    public bool isCheater;

    void Start()
    {
        DontDestroyOnLoad(gameObject);
        ObscuredCheatingDetector.StartDetection(OnDetectedCheating);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.onAlterationDetected = OnDetectedCheating;
    }

    void OnDetectedCheating()
    {
        isCheater = true;
        DataManager.Instance.DontSaveAndQuit();
    }
}
