/// <summary>
/// GUI panel identifiers, with explicit integer values usable as indices.
/// </summary>
public enum GUIPanel : int {
    MenuPanel = 0,
    MapPanel = 1,
    PlayPanel = 2,
    TutorPanel = 3,
    PausePanel = 4,
    LosePanel = 5,
    EditorPanel = 6
};
