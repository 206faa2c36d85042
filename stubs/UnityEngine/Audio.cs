// Stand-in for Unity's audio: clips are only a length, and sources record what they were told to play and when
// (AudioSource.played) instead of playing it. Written from what src/ and the example host call, not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public int samples { get; private set; }
        public int frequency { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
    }

    public static class AudioSettings
    {
        // Advances with the player loop.
        public static double dspTime { get; internal set; }
    }

    public class AudioSource : Behaviour
    {
        // Every clip the scene was told to play, in order: the clip, its source (null for PlayClipAtPoint) and the
        // dspTime it starts at.
        public static readonly List<(AudioClip clip, AudioSource source, double time)> played = new List<(AudioClip, AudioSource, double)>();

        public AudioClip clip;
        public bool loop;
        public float volume = 1f;

        public void PlayScheduled(double time) => played.Add((clip, this, time));
        public void PlayOneShot(AudioClip oneShot) => played.Add((oneShot, this, AudioSettings.dspTime));

        public static void PlayClipAtPoint(AudioClip oneShot, Vector3 position, float volume = 1f) =>
            played.Add((oneShot, null, AudioSettings.dspTime));
    }
}
