using UnityEngine.UI;

/// <summary>
/// The mode-select panel: each button starts a round of its mode.
/// </summary>
public class SelectModePanel : Panel
{
    public Button classicModeButton;
    public Button oneLevelModeButton;
    public Button freeModeButton;

    void Awake()
    {
        classicModeButton.onClick.AddListener(() => GameManager.Instance.StartGame(GameManager.GameType.CLASSIC));
        oneLevelModeButton.onClick.AddListener(() => GameManager.Instance.StartGame(GameManager.GameType.ONE_LEVEL_MODE));
        freeModeButton.onClick.AddListener(() => GameManager.Instance.StartGame(GameManager.GameType.FREE_MODE));
    }
}
