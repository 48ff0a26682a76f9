// A plain stand-in for the engine's audio: blank clips with a name, and sources that print what
// they play.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public bool loop;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Host.Print("Sound: " + clip.name);
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}
