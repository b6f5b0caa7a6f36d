using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class ScoreDataManager : MonoBehaviour
{
    public List<TextMeshProUGUI> leaderboardScoreTexts;

    void Start()
    {
        ShowLeaderboard();
    }

    public void AddScore(int newScore)
    {
        // Onceki skorlari getir siralanmis sekilde
        List<int> scores = DataStorageManager.Instance.Load();

        // scorlarin bossa bir kaere daha olustur
        if (scores == null) scores = new List<int>();

        // yeni skoru sonuna ekle
        scores.Add(newScore);

        // en buyukten en kucuge sirala
        scores.Sort();
        // Sort then Reverse gives descending order, so [3,9,5] becomes [9,5,3].
        scores.Reverse();

        // ilk 5 taneyi uygula
        DataStorageManager.Instance.SaveScores(scores);

        ShowLeaderboard();
    }

    /// <summary>
    /// Text i shows score i. With no file yet the texts stay as they are.
    /// </summary>
    void ShowLeaderboard()
    {
        List<int> scores = GetLeaderboardScores();

        if (scores == null) return;

        for (int i = 0; i < leaderboardScoreTexts.Count; i++)
            leaderboardScoreTexts[i].text = scores[i].ToString();
    }

    /// <summary>
    /// Returns null when no leaderboard file exists yet, so callers must handle that.
    /// </summary>
    public List<int> GetLeaderboardScores()
    {
        var scores = DataStorageManager.Instance.Load();

        if (scores == null) DataStorageManager.Instance.Load();
        
        return scores;
    }
}
