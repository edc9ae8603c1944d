using UnityEngine;
/// <summary>
/// Spins a UI element at 400 degrees per second, a little over one turn each second.
/// </summary>
public class LoadingCircle : MonoBehaviour 
{
    // Rect Transform of circle
    RectTransform rectComponent;

    // Rotate speed of the circle
    float rotateSpeed = 400f;

    // Start is called before the first frame update
    void Start()
    {
        rectComponent = GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update()
    {
        // Rotate around the Z axis, multiplied by deltaTime in order to make it per second instead of per frame
        rectComponent.Rotate(0f, 0f, rotateSpeed * Time.deltaTime);
    }
}
