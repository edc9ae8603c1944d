/*
 * Detects when a snake's head touches its own body and asks the Snake on the head's parent to
 * check joint points there. After each qualifying contact, a 0.3 s window skips new checks for
 * body parts within four positions of the last one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HeadTrigger : MonoBehaviour
{
    Snake mySnake;
    SnakeBody collidedBodyPart;
    bool checkedJointPoints;
    int lastCollidedBodyPartOrder;
    Coroutine checkedJointPointsTimerCoroutine;

    /// <summary>
    /// One wait instance reused by every timer run, so no new one is created per contact.
    /// </summary>
    WaitForSeconds wfs = new WaitForSeconds(0.3f);

    void Awake()
    {
        mySnake = transform.parent.GetComponent<Snake>();
    }

    private void OnEnable()
    {
        // Clears any window that was cut short while the object was disabled.
        checkedJointPoints = false;
        lastCollidedBodyPartOrder = 0;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("BodyPart"))
        {
            collidedBodyPart = other.GetComponent<SnakeBody>();

            // The body part's parent must be this head's grandparent, which limits hits to parts
            // grouped with this snake.
            if (collidedBodyPart != null && other.transform.parent == transform.parent.parent)
            {
                // Parts with order 2 or lower sit next to the head and are ignored.
                if (collidedBodyPart.myOrder > 2)
                {
                    // Checks unless a window is open and the part is within four of the last one.
                    // For example, last 10 and now 13 is skipped, but now 16 is checked because 10
                    // < 12.
                    if (!checkedJointPoints || lastCollidedBodyPartOrder == 0 || lastCollidedBodyPartOrder < collidedBodyPart.myOrder - 4 || lastCollidedBodyPartOrder > collidedBodyPart.myOrder + 4)
                    {
                        mySnake.CheckJointPoints(collidedBodyPart.transform.position, collidedBodyPart.myOrder);
                    }

                    // Each contact restarts the 0.3 s window, even a skipped one.
                    if (checkedJointPointsTimerCoroutine != null)
                    {
                        StopCoroutine(checkedJointPointsTimerCoroutine);
                    }

                    checkedJointPointsTimerCoroutine = StartCoroutine(CheckedJointPointsTimer());
                    lastCollidedBodyPartOrder = collidedBodyPart.myOrder;
                }
            }
        }
    }

    IEnumerator CheckedJointPointsTimer()
    {
        checkedJointPoints = true;
        yield return wfs;
        checkedJointPoints = false;
    }
}
