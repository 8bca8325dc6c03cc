/*
 * Plays the MasterAudio sound named after the clip, only in play mode.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class AnimationSFX : MonoBehaviour
{
    public void PlaySFX(AudioClip sfx)
    {
        if (Application.isPlaying)
        {
            MasterAudio.PlaySound(sfx.name);
        }
    }
}
