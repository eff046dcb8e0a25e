/*
 * Plays the looping hydraulic clip through AudioManager, then stops it after one second, after ten
 * seconds, or when StopTowSound is called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerAnimSounds : MonoBehaviour
{
    public void PlayTowSound()
    {
        AudioManager.instance.StopSoundClip();
        AudioManager.instance.PlaySoundClip("hydraulic", true);
        // Cancels a pending stop from an earlier call, so a one-second timer cannot cut off a
        // newer ten-second sound.
        StopAllCoroutines();
        StartCoroutine(StopHydraulicCr(1));
    }

    public void PlayLongTowSound()
    {
        AudioManager.instance.StopSoundClip();
        AudioManager.instance.PlaySoundClip("hydraulic", true);
        StopAllCoroutines();
        StartCoroutine(StopHydraulicCr(10));
    }

    private IEnumerator StopHydraulicCr(float time)
    {
        yield return new WaitForSeconds(time);
        StopTowSound();
    }

    public void StopTowSound()
    {
        AudioManager.instance.StopSoundClip();
    }
}
