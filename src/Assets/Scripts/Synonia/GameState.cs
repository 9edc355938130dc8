namespace Assets.Scripts.Synonia
{
    /// <summary>
    /// Screens and phases the game moves through; GameManager keeps the current one and a short
    /// history of the last ones.
    /// </summary>
    public enum GameState
    {
        Menu,
        Play,
        Pause,
        Settings,
        Tutorial,
        GameOver,
        Shop,
        VkPanel,
        VkFriends,
        Loading,
        VkLogin,
        NoMoreMoves,
        Revive,
        RandomSkin
    }
}
