/*
 * Forwards achievement unlocks and their progress to a native Game Center function through a
 * static wrapper.
 */
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;

namespace Services.API
{
    /**
     * API for iOS gamecenter
     */
    public class AchievementAPI : MonoBehaviour
    {
        /// <summary>
        /// "__Internal" binds to a function statically linked into the iOS app binary.
        /// </summary>
        [DllImport("__Internal")]
        private static extern void _UnlockAchievement(string achievementID, float progress);

        /**
         * Unlock achievement in GC
         */
        public static void UnlockAchievement(string achievementID, float progress)
        {
            _UnlockAchievement(achievementID, progress);
        }
    }
}
