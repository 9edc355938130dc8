namespace Assets.Scripts.Synonia
{
    /// <summary>
    /// What a grid tile asks of the game manager.
    /// </summary>
    public interface IGameManagerEvents
    {
        GameState GetGameState();
    }
}
