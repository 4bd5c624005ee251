public enum GameState
{
    Menu,
    Playing,
}
