// Stand-in for the Dark Tonic Master Audio plug-in: keeps the volumes and prints each sound it is asked to play.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class MasterAudio : MonoBehaviour
    {
        private static readonly Dictionary<string, float> groupVolumes = new Dictionary<string, float>();

        public static bool IsWarming
        {
            get { return false; }
        }

        public static MasterAudio SafeInstance
        {
            get { return FindObjectOfType<MasterAudio>(); }
        }

        public static float MasterVolumeLevel { get; set; } = 1;

        public static float PlaylistMasterVolume { get; set; } = 1;

        /// <summary>
        /// Plays nothing, unlike Master Audio: it only prints the name and ignores the other
        /// arguments, and the fade and stop calls below are empty.
        /// </summary>
        public static PlaySoundResult PlaySound(string sType, float volumePercentage = 1, float? pitch = null,
            float delaySoundTime = 0, string variationName = null, double? timeToSchedulePlay = null,
            bool isChaining = false, bool isSingleSubscribedPlay = false)
        {
            if (!string.IsNullOrEmpty(sType))
            {
                Console.Out.WriteLine("Sound: " + sType);
            }
            return new PlaySoundResult();
        }

        public static void SetGroupVolume(string sType, float volumeLevel)
        {
            groupVolumes[sType] = volumeLevel;
        }

        public static void FadeOutAllOfSound(string sType, float fadeTime)
        {
        }

        public static void FadeAllPlaylistsToVolume(float targetVolume, float fadeTime)
        {
        }

        public static void StopAllPlaylists()
        {
        }
    }

    public struct PlaySoundResult
    {
    }
}
