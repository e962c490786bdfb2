using System;
using UnityEngine;
using BrataRen.Framework.Core;

namespace BrataRen.MergeDragons
{
    /// <summary>
    /// Small helpers shared by the game layer: app version checks, the store page, the frame
    /// counter, competition names and chest checks.
    /// </summary>
    public static class GGUtils
    {
        private const string FPS_COUNTER_OBJECT_NAME = "FPSCounter";
        private const string STORE_PAGE_URL_PREFIX = "market://details?id=";
        private const string RANDOM_PLAYER_NAME_PREFIX = "Player";

        private static FPSCounterMB fpsCounter;

        /// <summary>
        /// Compares two dotted version strings part by part as numbers, e.g. "1.10.0" is greater
        /// than "1.9.2", and "1.2" equals "1.2.0". Returns a positive number when i_versionA is
        /// newer, a negative one when it is older and 0 when they match. A part that is not a
        /// number counts as 0.
        /// </summary>
        public static int CompareAppVersions(string i_versionA, string i_versionB)
        {
            string[] partsA = (i_versionA ?? string.Empty).Split('.');
            string[] partsB = (i_versionB ?? string.Empty).Split('.');
            int length = Math.Max(partsA.Length, partsB.Length);

            for (int i = 0; i < length; i++)
            {
                int a = i < partsA.Length ? ParseVersionPart(partsA[i]) : 0;
                int b = i < partsB.Length ? ParseVersionPart(partsB[i]) : 0;

                if (a != b)
                    return a > b ? 1 : -1;
            }

            return 0;
        }

        private static int ParseVersionPart(string i_part)
        {
            int value;
            return int.TryParse(i_part.Trim(), out value) ? value : 0;
        }

        /// <summary>
        /// Opens the game's page in the Android store, found by the app's package name.
        /// </summary>
        public static void OpenMergeDragonsStorePage()
        {
            Application.OpenURL(STORE_PAGE_URL_PREFIX + AppSettings.bundleIdentifier);
        }

        /// <summary>
        /// Creates the frame counter once; it survives scene loads by itself.
        /// </summary>
        public static void CreateFPSCounter()
        {
            if (fpsCounter != null)
                return;

            GameObject counterObject = new GameObject(FPS_COUNTER_OBJECT_NAME);
            fpsCounter = counterObject.AddComponent<FPSCounterMB>();
        }

        /// <summary>
        /// The last frames-per-second reading of the counter, or an empty string while there is no
        /// counter.
        /// </summary>
        public static string GetFramesPerSecond()
        {
            if (fpsCounter == null)
                return string.Empty;

            return fpsCounter.FramePerSecond;
        }

        /// <summary>
        /// A name for the competition leaderboard until the player picks one, e.g. "Player482913".
        /// </summary>
        public static string GenerateRandomPlayerName()
        {
            return RANDOM_PLAYER_NAME_PREFIX + UnityEngine.Random.Range(100000, 1000000);
        }

        /// <summary>
        /// True for an egg chest or nest vault that is opened by paying gems on tap.
        /// </summary>
        public static bool IsGemLockedChest(DrawnObject i_object)
        {
            if (i_object == null || i_object.Definition == null)
                return false;

            if (!i_object.HasCategory(CategoryID.EggChests) && !i_object.HasCategory(CategoryID.NestVaults))
                return false;

            return i_object.Definition.TapBehavior != null && i_object.Definition.TapBehavior.HasOnTapGemCost;
        }
    }
}
