/// <summary>
/// Whether the run is still being played or has ended.
/// </summary>
public enum GameState
{
    Play,
    End
}
