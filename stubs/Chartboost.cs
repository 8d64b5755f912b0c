// Stand-in for the Chartboost ad network's SDK, a service that is not rebuilt here: a rewarded video
// is always ready, and showing one logs it and completes it at once.
using System;
using UnityEngine;

namespace ChartboostSDK
{
    public enum CBLocation { Default }

    public static class Chartboost
    {
        public static event Action<CBLocation, int> didCompleteRewardedVideo;

        public static bool hasRewardedVideo(CBLocation location) => true;

        public static void showRewardedVideo(CBLocation location)
        {
            Debug.Log("Chartboost: rewarded video shown at " + location);
            didCompleteRewardedVideo?.Invoke(location, 1);
        }
    }
}
