/*
 * Keeps the time of the last cloud load as a tick count in PlayerPrefs. Load reads it back, and
 * Set stores and saves it. GetCloudUseAble and GetLeftTime measure the time since then against the
 * 600-second interval.
 */
using System;
using UnityEngine;

/// <summary>
/// When the cloud was last loaded from: loads are spaced at least LoadInterval seconds apart. Kept in PlayerPrefs.
/// </summary>
[Serializable]
public class CloudLoadTime
{
    private const string KEY = "CloudLoadTime";
    public const double LoadInterval = 600;

    /// <summary>
    /// This stays at MinValue until Load finds a readable key or Set runs, so the first load is
    /// allowed at once. A missing or unparsable key leaves it unchanged.
    /// </summary>
    private DateTime lastLoad = DateTime.MinValue;

    public void Load()
    {
        long ticks;
        if (PlayerPrefs.HasKey(KEY) && long.TryParse(PlayerPrefs.GetString(KEY), out ticks))
            lastLoad = new DateTime(ticks);
    }

    public void Set(DateTime _time)
    {
        lastLoad = _time;
        PlayerPrefs.SetString(KEY, _time.Ticks.ToString());
        PlayerPrefs.Save();
    }

    private double LeftSeconds { get { return LoadInterval - (DateTime.Now - lastLoad).TotalSeconds; } }

    public bool GetCloudUseAble()
    {
        return LeftSeconds <= 0;
    }

    public string GetLeftTime()
    {
        // The left seconds are rounded up and clamped at zero. For example, 125.2 seconds left
        // becomes 126, which fills the text as 2 minutes and 6 seconds; a negative value shows as
        // 0 and 0.
        TimeSpan left = TimeSpan.FromSeconds(Math.Max(0, Math.Ceiling(LeftSeconds)));
        return DB.DB_TextData["#msg_cloud_wait"].Replace("{M}", left.Minutes.ToString()).Replace("{S}", left.Seconds.ToString());
    }
}
