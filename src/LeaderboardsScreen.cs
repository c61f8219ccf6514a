using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Leaderboard screen in the hangar: each entry is a row of the board it shows.
/// </summary>
public class LeaderboardsScreen : MonoBehaviour
{
    public static LeaderboardsScreen Instance;
    public Text board;

    void Awake()
    {
        Instance = this;
    }

    public void AddLeaderboardEntry(int rank, string name, string date, string time, string score)
    {
        board.text += rank + ". " + name + "  " + date + "  " + time + "  " + score + "\n";
    }
}
