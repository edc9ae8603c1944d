using UnityEngine;

public class SnakeBody : MonoBehaviour
{
    // 1 for the part next to the head, counting toward the tail.
    public int myOrder;
}
