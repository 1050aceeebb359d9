/*
 * Keeps one instance through scene loads and wraps Unity's Social API: sign-in stores whether it
 * succeeded in bLogin, and each score goes to one fixed leaderboard, with the report's result
 * ignored.
 */
using UnityEngine;

public class GoogleManager : MonoBehaviour
{
    public static GoogleManager Instance;

    const string LEADERBOARD_ID = "YOUR_LEADERBOARD_ID";

    public bool bLogin;

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void LoginGPGS()
    {
        Social.localUser.Authenticate((bool success) =>
        {
            bLogin = success;
        });
    }

    public void ShowLeaderBoard()
    {
        Social.ShowLeaderboardUI();
    }

    public void ReportScore(int score)
    {
        Social.ReportScore(score, LEADERBOARD_ID, (bool success) => { });
    }
}
