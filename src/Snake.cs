using System.Collections.Generic;
using UnityEngine;

public class Snake : MonoBehaviour
{
    public int id;
    public string snakeName;
    public SkinController equippedSkin;
    // Ordered from the head: bodyParts[0] has myOrder 1.
    public List<SnakeBody> bodyParts;

    // Share, 0 to 100, of the round's targets that the player destroyed in free mode.
    [HideInInspector] public float totalFreeModePercentage;
    // The player goes on to the next level.
    [HideInInspector] public bool isSkippedLevel;
    [HideInInspector] public int score;

    public void AddEatScore(int eatScore, bool isFromJointPoints, bool isBonus)
    {
        score += eatScore;
    }

    /// <summary>
    /// The head has touched its body part of that order: the joint points from the head through the
    /// body parts to that one close a loop, and every uneaten target inside it (x, z plane) is eaten.
    /// </summary>
    public void CheckJointPoints(Vector3 collidedBodyPartPosition, int collidedBodyPartOrder)
    {
        List<Vector3> jointPoints = new List<Vector3> { transform.position };
        jointPoints.AddRange(bodyParts.FindAll(x => x.myOrder < collidedBodyPartOrder).ConvertAll(x => x.transform.position));
        jointPoints.Add(collidedBodyPartPosition);

        foreach (Target target in GameManager.Instance.targetList)
        {
            if (!target.isEaten && IsInsideLoop(target.transform.position, jointPoints))
            {
                AddEatScore(target.eatScore, false, false);
                target.Despawn(equippedSkin.properties, true);
            }
        }
    }

    static bool IsInsideLoop(Vector3 point, List<Vector3> jointPoints)
    {
        bool isInside = false;
        for (int i = 0, j = jointPoints.Count - 1; i < jointPoints.Count; j = i++)
        {
            Vector3 a = jointPoints[i];
            Vector3 b = jointPoints[j];
            if ((a.z > point.z) != (b.z > point.z) && point.x < (b.x - a.x) * (point.z - a.z) / (b.z - a.z) + a.x)
            {
                isInside = !isInside;
            }
        }
        return isInside;
    }
}
