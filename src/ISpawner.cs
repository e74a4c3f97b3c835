/// <summary>
/// A child spawner of the SpawnManager.
/// </summary>
public interface ISpawner
{
    void SpawnObjects();
}
