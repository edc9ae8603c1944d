using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class SkinProperties
{
    public Color leaderboardFrontColor;
    public Color leaderboardBottomColor;
}

public class SkinController : MonoBehaviour
{
    public string UUID;
    public Image backgroundImage;
    public SkinProperties properties;
}
