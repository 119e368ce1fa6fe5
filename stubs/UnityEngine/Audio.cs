// Stand-in for Unity's AudioSource and AudioClip, not the engine: no sound is made, a line is printed
// instead; a source counts as playing from Play until its clip's length has passed in unscaled time
// (or forever when looping), or until Stop. Clips are blank and carry only a name and a length.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        /// <summary>A blank clip of lengthSamples / frequency seconds.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool playOnAwake = true;

        private bool playing;
        private float startTime;

        public bool isPlaying
        {
            get { return playing && clip != null && (loop || Time.unscaledTime - startTime < clip.length); }
        }

        /// <summary>Without a clip there is nothing to play, as in Unity.</summary>
        public void Play()
        {
            if (clip == null)
            {
                return;
            }
            System.Console.WriteLine("Audio: " + clip.name + " plays");
            playing = true;
            startTime = Time.unscaledTime;
        }

        public void Stop()
        {
            if (isPlaying)
            {
                System.Console.WriteLine("Audio: " + clip.name + " stops");
            }
            playing = false;
        }
    }
}
