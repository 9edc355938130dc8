namespace Assets.Scripts.Synonia.Grid
{
    /// <summary>
    /// The spawner as a tile holds it.
    /// </summary>
    public interface IGridSpawnerEvents
    {
    }
}
