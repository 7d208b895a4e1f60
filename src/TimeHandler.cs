/*
 * Keeps one lock-expiry time per level in a singleton that survives scene loads, and mirrors the
 * whole array to PlayerPrefs under the keys Level0, Level1 and so on. The array is sized from
 * DataManager.Data.MaxLevel, or 100 if no data exists. It is loaded when the Level0 key is
 * present; otherwise its default values are written out. Every set or clear rewrites all levels.
 */
using UnityEngine;
using System;

public class TimeHandler : MonoBehaviour
{
    public int LockedMinuteTime = 30;

    public static TimeHandler Instance { get; private set; }

    public DateTime[] TimeStorage;

    private int _maxLevels;

    private void Awake()
    {
        if (Instance == null)
        {
            DontDestroyOnLoad(gameObject);
            Instance = this;
            setUp();
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }

    public void OnAppLostFocus()
    {
        saveData();
    }

    public TimeSpan GetTimeStamp(int level)
    {
        if (TimeStorage == null)
        {
            setUp();
        }

        DateTime currentTime = DateTime.Now;

        // Time left on the lock, which is negative once the lock has passed; a cleared slot holds
        // the default DateTime, so the result is hugely negative.
        return TimeStorage[level] - currentTime;
    }

    public void SetTimeStamp(int level)
    {
        DateTime currentTime = DateTime.Now;
        // With the default of 30, a lock set at 12:00 expires at 12:30.
        DateTime lockedTime = currentTime.AddMinutes(LockedMinuteTime);
        TimeStorage[level] = lockedTime;
        saveData();
    }

    public void ClearTimeStamp(int level)
    {
        TimeStorage[level] = new DateTime();
        saveData();
    }

    private void setUp()
    {
        _maxLevels = 100;

        if (DataManager.Data != null)
        {
            _maxLevels = DataManager.Data.MaxLevel;
        }
        TimeStorage = new DateTime[_maxLevels];

        if (PlayerPrefs.HasKey("Level0"))
        {
            loadData();
        }
        else
        {
            saveData();
        }
    }

    private void loadData()
    {
        int i = -1;

        while (++i != _maxLevels)
        {
            TimeStorage[i] = PlayerPrefsUtility.GetDateTime("Level" + i);
        }
    }

    private void saveData()
    {
        int i = -1;

        while (++i != _maxLevels)
        {
            PlayerPrefsUtility.SetDateTime("Level" + i, TimeStorage[i]);
        }
    }
}
