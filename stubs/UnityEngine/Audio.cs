// Stand-in for the Unity engine (not Unity's code): audio clips and sources. Nothing is heard: a
// source keeps its clip, volume and pitch, and plays until paused, stopped or its clip's length has
// passed. Written from the calls that src/ makes.
using System;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        internal float seconds;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, seconds = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        [NonSerialized] bool playing;
        [NonSerialized] bool paused;
        [NonSerialized] float playedSeconds;
        [NonSerialized] internal int plays;

        public bool isPlaying => playing && !paused;

        // Starts the clip from its beginning; with no clip there is nothing to play.
        public void Play()
        {
            if (clip == null)
                return;
            playing = true;
            paused = false;
            playedSeconds = 0f;
            plays++;
        }

        public void Pause() => paused = playing;

        public void UnPause() => paused = false;

        public void Stop()
        {
            playing = false;
            paused = false;
            playedSeconds = 0f;
        }

        // Clips play in real time; one that has run its length stops by itself.
        internal static void Advance(float realSeconds)
        {
            foreach (AudioSource source in FindObjectsOfType<AudioSource>().Where(s => s.isPlaying))
            {
                source.playedSeconds += realSeconds;
                if (source.playedSeconds >= source.clip.seconds)
                    source.Stop();
            }
        }
    }
}

namespace UnityEngine.Audio
{
    // Two scripts import this namespace and use none of its types; it is declared so that they compile.
    internal static class Namespace { }
}
