/// <summary>
/// The two states an enemy can be in: alive or dead.
/// </summary>
public enum EnemyState
{
    Alive,
    Dead
}
