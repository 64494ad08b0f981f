// Stand-in for the Unity engine: AudioSource (prints the sound it plays) and Animator (no animation clips; prints each trigger it plays).
using System;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            if (!enabled || !gameObject.activeInHierarchy) return;
            isPlaying = true;
            Console.WriteLine("[sound] " + gameObject.name);
        }

        public void Stop() { isPlaying = false; }
    }

    public class Animator : Behaviour
    {
        public void SetTrigger(string name)
        {
            if (enabled && gameObject.activeInHierarchy) Console.WriteLine("[animation] " + gameObject.name + " " + name);
        }
    }
}
