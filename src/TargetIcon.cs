/*
 * Bobs the object up and down endlessly, and hides it after a delay set by the caller.
 */
using DG.Tweening;
using UnityEngine;

public class TargetIcon : MonoBehaviour
{
    private void Start()
    {
        // Rise is relative, twice the x scale: scale 1 bobs 2 units each half second.
        transform.DOLocalMoveY(2 * transform.localScale.x, 0.5f).SetRelative().SetLoops(-1, LoopType.Yoyo);
    }

    public void Deactivate(float time)
    {
        DOVirtual.DelayedCall(time, () => { gameObject.SetActive(false); });
    }
}
