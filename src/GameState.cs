/// <summary>
/// Top-level game states: menu, play and pause, with explicit integer values.
/// </summary>
public enum GameState : int {
    MenuState = 0,
    PlayState = 1,
    PauseState = 2
};
