using UnityEngine;

public class MainManager : MonoBehaviour
{
    public static MainManager Instance;

    // Seconds to wait after a rewarded movie before the next one.
    const float MOVIE_COOLTIME = 180f;

    public int PooScore;
    public int PlayerSetIndex;
    public int GamePlayCounter;

    bool _movieWatched;
    float _movieWatchTime;

    void Awake()
    {
        // Outlives the Play scene, so currency, the chosen character and the play count stay.
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void SetMovieWatching()
    {
        _movieWatched = true;
        _movieWatchTime = Time.time;
    }

    /// <summary>
    /// Whole seconds left of the movie cooldown; negative when no movie was watched yet or the
    /// cooldown is over.
    /// </summary>
    public int MovieCooltimeLeft()
    {
        if (_movieWatched == false)
        {
            return -1;
        }
        return (int)System.Math.Floor(_movieWatchTime + MOVIE_COOLTIME - Time.time);
    }
}
