/*
 * Keeps a saved top-five list of names and survival times, sorted from longest to shortest, in a
 * single instance that survives scene loads. Awake loads the list from PlayerPrefs keys numbered 0
 * to 4. AddNewScore inserts a new result, sorts, trims to five and writes the list back. The
 * static CurrentRunName is shared with LeaderboardUI and GameTimer.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;

[System.Serializable]
public class LeaderboardEntry
{
    public string playerName;
    public float survivalTime;

    public LeaderboardEntry(string name, float time)
    {
        playerName = name;
        survivalTime = time;
    }
}

public class LeaderboardManager : MonoBehaviour
{
    public static LeaderboardManager Instance;


    public static string CurrentRunName = "Spieler";
    public static float CurrentRunTime = 0f;

    private List<LeaderboardEntry> leaderboardData = new List<LeaderboardEntry>();
    private const int MaxEntries = 5;

    void Awake()
    {
        // Any later copy destroys itself, so Instance and the loaded list stay unique.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);

            LoadLeaderboard();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void AddNewScore(string name, float time)
    {
        leaderboardData.Add(new LeaderboardEntry(name, time));

        // Sorts in descending order, so 40, 25, 60 becomes 60, 40, 25. List.Sort is not stable, so
        // equal times may swap places.
        leaderboardData.Sort((x, y) => y.survivalTime.CompareTo(x.survivalTime));

        if (leaderboardData.Count > MaxEntries)
        {
            // With six entries, this removes index 5, which is the shortest time.
            leaderboardData.RemoveRange(MaxEntries, leaderboardData.Count - MaxEntries);
        }

        SaveLeaderboard();
    }

    /// <summary>
    /// Returns the stored list itself, so changes made by a caller change the leaderboard.
    /// </summary>
    public List<LeaderboardEntry> GetEntries()
    {
        return leaderboardData;
    }

    private void SaveLeaderboard()
    {
        for (int i = 0; i < MaxEntries; i++)
        {
            // Slots without an entry are not written, and their keys are left as they were.
            if (i < leaderboardData.Count)
            {
                PlayerPrefs.SetString("LeaderboardName_" + i, leaderboardData[i].playerName);
                PlayerPrefs.SetFloat("LeaderboardTime_" + i, leaderboardData[i].survivalTime);
            }
        }
        PlayerPrefs.Save();
    }

    private void LoadLeaderboard()
    {
        leaderboardData.Clear();

        for (int i = 0; i < MaxEntries; i++)
        {
            // A missing slot is skipped, and later slots are still read.
            if (PlayerPrefs.HasKey("LeaderboardName_" + i))
            {
                string loadedName = PlayerPrefs.GetString("LeaderboardName_" + i);
                float loadedTime = PlayerPrefs.GetFloat("LeaderboardTime_" + i);

                leaderboardData.Add(new LeaderboardEntry(loadedName, loadedTime));
            }
        }
    }
}
