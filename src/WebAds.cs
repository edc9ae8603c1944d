/*
 * Declares an enum with three named rewarded ad values, numbered from zero.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;


public enum WebAds
{
    Rewarded_ClaimBadge,
    Rewarded_SkipLevel,
    Rewarded_FreeModeRevive
}
