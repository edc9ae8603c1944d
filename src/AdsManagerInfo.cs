using System;
using UnityEngine;

/// <summary>
/// Asks the phone's native ad layer for ads with Const's command codes; the native layer answers
/// with OnNativeMessage when an ad is closed, and the waiting callback runs then.
/// </summary>
public class AdsManagerInfo : MonoBehaviour
{
    public static AdsManagerInfo Instance;

    public enum RewardedV
    {
        RewardedV0
    }

    Action onVideoClosed;
    Action onInterstitialClosed;

    void Awake()
    {
        Instance = this;
    }

    public void PlayAdsVideo(Action onClosed)
    {
        onVideoClosed = onClosed;
        NativeAdLayer.SendCommand(Const.CMD_SHOW_VIEDO, gameObject.name);
    }

    public void PlayAdsVideo1(Action onClosed)
    {
        onVideoClosed = onClosed;
        NativeAdLayer.SendCommand(Const.CMD_SHOW_VIEDO1, gameObject.name);
    }

    public void AddInsertScreenAds(Action onClosed)
    {
        onInterstitialClosed = onClosed;
        NativeAdLayer.SendCommand(Const.CMD_SHOW_INTERSTITIAL, gameObject.name);
    }

    void OnNativeMessage(string message)
    {
        int command = int.Parse(message);
        Action onClosed = command == Const.CMD_CLOSE_VIEDO ? onVideoClosed : command == Const.CMD_CLOSE_INTERSTITIAL ? onInterstitialClosed : null;
        onClosed?.Invoke();
    }
}
