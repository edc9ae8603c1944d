using UnityEngine;

public class Target : MonoBehaviour
{
    public int eatScore = 1;
    [HideInInspector] public bool isEaten;

    public void Despawn(SkinProperties eaterSkinProperties, bool isEatenBySnake)
    {
        isEaten = true;
        gameObject.SetActive(false);
    }
}
