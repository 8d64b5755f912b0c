// Stand-in for the game-services SDK, which can't be had here: an achievement is logged and granted.
using System;
using UnityEngine;

namespace EasyMobile
{
    public static class GameServiceManager
    {
        public static void UnlockAchievement(string achievementName, Action<bool> callback)
        {
            Debug.Log("achievement unlocked: " + achievementName);
            callback?.Invoke(true);
        }
    }
}
