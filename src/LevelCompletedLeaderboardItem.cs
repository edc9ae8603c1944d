using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A row of the result screen's leaderboard.
/// </summary>
public class LevelCompletedLeaderboardItem : MonoBehaviour
{
    public Text placeText;
    public Text nameText;
    public Image backgroundImage;
    public GameObject eliminatedObject;
    public GameObject playerIndicatorObject;

    [HideInInspector] public int snakeId;

    /// <summary>Rows come from a pool, so the player indicator left from an earlier round is cleared.</summary>
    public void SetProperties(Snake snake, int placeIndex, bool isEliminated)
    {
        snakeId = snake.id;
        placeText.text = (placeIndex + 1).ToString();
        nameText.text = snake.snakeName;
        backgroundImage.color = snake.equippedSkin.properties.leaderboardFrontColor;
        eliminatedObject.SetActive(isEliminated);
        SetActivePlayerIndicator(false);
    }

    public void SetActivePlayerIndicator(bool isActive)
    {
        playerIndicatorObject.SetActive(isActive);
    }
}
