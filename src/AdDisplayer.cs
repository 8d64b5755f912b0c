/*
 * Awake publishes the instance and subscribes to Chartboost's completion event.
 * ShowRewardedAdToEarnCoins sets a flag that OnCompleteRewardedVideo requires and then clears, so
 * only completions of this class's own requests reach subscribers.
 */
using System;
using ChartboostSDK;
using UnityEngine;

/// <summary>
/// Shows rewarded videos through Chartboost and raises CompleteRewardedAdToSpeedUp when one that it
/// showed completes.
/// </summary>
public class AdDisplayer : MonoBehaviour
{
    public static AdDisplayer Instance;
    public static event Action CompleteRewardedAdToSpeedUp;

    private bool isShowingRewardedAd;

    void Awake()
    {
        Instance = this;
        Chartboost.didCompleteRewardedVideo += OnCompleteRewardedVideo;
    }

    public bool CanShowRewardedAd()
    {
        return Chartboost.hasRewardedVideo(CBLocation.Default);
    }

    public void ShowRewardedAdToEarnCoins()
    {
        isShowingRewardedAd = true;
        Chartboost.showRewardedVideo(CBLocation.Default);
    }

    private void OnCompleteRewardedVideo(CBLocation location, int reward)
    {
        // Clearing the flag first means a repeated completion raises nothing.
        if (!isShowingRewardedAd)
            return;
        isShowingRewardedAd = false;
        if (CompleteRewardedAdToSpeedUp != null)
            CompleteRewardedAdToSpeedUp();
    }
}
