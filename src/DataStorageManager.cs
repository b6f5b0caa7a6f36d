/*
 * Stores the leaderboard as pretty-printed JSON in leaderboard.json under
 * Application.persistentDataPath. SaveScores writes exactly five entries from the front of the
 * list, so callers sort first. Load reads them back into leaderboardData and returns null when no
 * file exists yet.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Security.Cryptography;

public class SaveWrapper
{
    public string json;
    public string hash;
}

[System.Serializable]
public class LeaderboardData
{
    public List<int> topScores;
}

public class DataStorageManager : MonoBehaviour
{
    public static DataStorageManager Instance;
    string path;

    public LeaderboardData leaderboardData;

    void Awake()
    {
        Instance = this;
    }

    public void SaveScores(List<int> scores)
    {
        path = Path.Combine(Application.persistentDataPath, "leaderboard.json");

        int score1, score2, score3, score4, score5;

        // Handle empty list case
        score1 = scores.Count > 0 ? scores[0] : 0;
        // Missing places become 0 and entries past the fifth are dropped: [40, 12] is saved as 40,
        // 12, 0, 0, 0.
        score2 = scores.Count > 1 ? scores[1] : 0;
        score3 = scores.Count > 2 ? scores[2] : 0;
        score4 = scores.Count > 3 ? scores[3] : 0;
        score5 = scores.Count > 4 ? scores[4] : 0;

        var leaderboardData = new LeaderboardData
        {
            topScores = new List<int> { score1, score2, score3, score4, score5 }
        };

        string json = JsonUtility.ToJson(leaderboardData, true);
        File.WriteAllText(path, json);
    }

    public List<int> Load()
    {
        string path = Path.Combine(Application.persistentDataPath, "leaderboard.json");

        if (!File.Exists(path))
            return null;

        string jsonContent = File.ReadAllText(path);

        // The parsed data also replaces the leaderboardData field, so that field holds the last
        // loaded scores.
        leaderboardData = JsonUtility.FromJson<LeaderboardData>(jsonContent);

        return leaderboardData.topScores;
    }
}
