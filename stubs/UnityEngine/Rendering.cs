// Stand-in for Unity's Renderer, SpriteRenderer, Animator and ParticleSystem, not the engine: nothing
// is drawn or animated; they keep the values the scripts set (enabled, sprite, color, animator
// parameters and state, playing state, emission rate) and a renderer's bounds come from its object's
// position and |lossyScale| times the sprite size.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        /// <summary>Sprite size in world units at scale 1 (a blank sprite is 1 x 1 unless the host sets it).</summary>
        public Vector2 size = Vector2.one;

        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Math.Abs(s.x) * size.x, Math.Abs(s.y) * size.y, 0f));
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Animator : Behaviour
    {
        internal readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        /// <summary>Hash of the state last passed to Play (0 before any).</summary>
        internal int state;

        /// <summary>A stable hash of the name (32-bit FNV-1a).</summary>
        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (char c in name)
            {
                hash = (hash ^ c) * 16777619;
            }
            return (int)hash;
        }

        public void SetBool(int id, bool value)
        {
            bools[id] = value;
        }

        public void Play(int stateNameHash)
        {
            state = stateNameHash;
        }
    }

    public class ParticleSystem : Component
    {
        private MinMaxCurve rate = new MinMaxCurve { constantMax = 10f };

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        /// <summary>A view on this system's emission, as in Unity: setting rate on the copy changes the system.</summary>
        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system)
            {
                this.system = system;
            }

            public MinMaxCurve rate
            {
                get { return system.rate; }
                set { system.rate = value; }
            }
        }

        public struct MinMaxCurve
        {
            public float constantMax;
        }
    }
}
