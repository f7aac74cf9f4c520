// Stand-in for UnityEngine's audio (AudioSource, AudioClip, AudioListener): playing state only, nothing is heard.
namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioListener : Behaviour { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        public float volume = 1f;
        bool paused;

        /// <summary>
        /// Play sets this even with no clip. Only Pause or Stop clears it, unlike Unity, which also
        /// clears it when a non-looping clip ends.
        /// </summary>
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; paused = false; }
        public void Pause() { if (isPlaying) { isPlaying = false; paused = true; } }
        public void UnPause() { if (paused) { isPlaying = true; paused = false; } }
        public void Stop() { isPlaying = false; paused = false; }
    }
}
