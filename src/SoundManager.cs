/*
 * Reads the volume from the profile on every use, as the stored 0–100 integer divided by 100, so a
 * change takes effect at the next sound. StartSound plays a clip through a coroutine on the given
 * owner after an optional delay.
 */
using System.Collections;
using UnityEngine;

namespace game
{
    /// <summary>
    /// Plays the game's sounds at the volume kept in the profile ("SoundVolume", 0 to 100).
    /// </summary>
    public static class SoundManager
    {
        private static float Volume
        {
            // A stored "50" gives 0.5; text that isn't an integer throws.
            get { return int.Parse(ProfileManager.GetString("SoundVolume", "100")) / 100f; }
        }

        public static void SetAllSoundVolume()
        {
            foreach (var source in Object.FindObjectsOfType<AudioSource>())
                source.volume = Volume;
        }

        public static void StartSound(MonoBehaviour owner, AudioSource source, AudioClip clip, float delay = 0)
        {
            if (clip == null)
                return;
            // Unity stops the coroutine if the owner's object is deactivated, so a delayed sound
            // may then never play.
            owner.StartCoroutine(PlayAfter(source, clip, delay));
        }

        private static IEnumerator PlayAfter(AudioSource source, AudioClip clip, float delay)
        {
            if (delay > 0)
                yield return new WaitForSeconds(delay);
            source.volume = Volume;
            source.PlayOneShot(clip);
        }

        public static void StartButtonSound(AudioClip clip)
        {
            if (clip != null && Volume > 0)
                AudioSource.PlayClipAtPoint(clip, Vector3.zero);
        }
    }
}
