/*
 * When a skin is set, copies that skin's background sprite and front leaderboard colour onto the
 * preview's snake image.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The menu's skin preview.
/// </summary>
public class ChooseSkin : MonoBehaviour
{
    public Image snakeImage;

    public void SetSnake(SkinController skinController)
    {
        snakeImage.sprite = skinController.backgroundImage.sprite;
        snakeImage.color = skinController.properties.leaderboardFrontColor;
    }
}
