// Stand-in for the Unity engine: ParticleSystem. It plays when its object becomes active (play on awake)
// or on Play, and stops by itself after its duration of scaled time.
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        static readonly List<ParticleSystem> all = new List<ParticleSystem>();

        internal float duration = 1f;
        internal bool playOnAwake = true;
        float time;
        bool playing, wasActive;

        public ParticleSystem()
        {
            all.Add(this);
            EngineHost.FrameTick -= Tick;
            EngineHost.FrameTick += Tick;
        }

        public bool isPlaying { get { Sync(); return playing; } }
        public bool isStopped => !isPlaying;
        public Color startColor { get; set; } = Color.white;

        public void Play()
        {
            Sync();
            if (!wasActive) return;
            playing = true;
            time = 0;
        }

        public void Stop()
        {
            Sync();
            playing = false;
        }

        // Messages reach only MonoBehaviours, so activation is noticed here: becoming active starts a
        // play-on-awake system; an inactive one is stopped.
        void Sync()
        {
            bool active = !destroyed && gameObject != null && gameObject.activeInHierarchy;
            if (active && !wasActive && playOnAwake) { playing = true; time = 0; }
            if (!active) playing = false;
            wasActive = active;
        }

        static void Tick()
        {
            all.RemoveAll(ps => ps.destroyed);
            foreach (ParticleSystem ps in all.ToArray())
            {
                ps.Sync();
                if (!ps.playing) continue;
                ps.time += Time.deltaTime;
                if (ps.time >= ps.duration - 1e-4f) ps.playing = false;
            }
        }
    }
}
