using UnityEngine;

public class SetPanelBounds : MonoBehaviour
{
    public static Rect GetSafeArea()
    {
        return Screen.safeArea;
    }
}
