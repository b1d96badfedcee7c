// Stand-in for UnityEngine's ParticleSystem: it keeps its settings and counts as alive for its duration after Play.
// Its modules are handles that write through to the system, as in Unity. Nothing is drawn.
namespace UnityEngine
{
    public class ParticleSystem : MonoBehaviour
    {
        public float duration = 1f;
        public bool playOnAwake = true;
        internal Color color = Color.white;
        internal Gradient lifetimeColor;
        internal bool lifetimeColorEnabled;
        internal float forceX;
        private float playedAt = float.NegativeInfinity;
        private bool playing;

        private void OnEnable() { if (playOnAwake) Play(); }

        public void Play() { playing = true; playedAt = Time.time; }
        /// <summary>
        /// The argument is ignored, so child particle systems are not started here, unlike Unity,
        /// where Play(true) also plays every child system.
        /// </summary>
        public void Play(bool withChildren) { Play(); }
        public void Stop() { playing = false; }
        public void Stop(bool withChildren) { Stop(); }
        /// <summary>
        /// The body is empty, so nothing changes and IsAlive still follows Play and duration,
        /// unlike Unity, where Clear removes every particle.
        /// </summary>
        public void Clear() { }
        public bool IsAlive() { return playing && Time.time - playedAt < duration; }
        public bool IsAlive(bool withChildren) { return IsAlive(); }
        public bool isStopped { get { return !IsAlive(); } }
        public bool isPlaying { get { return IsAlive(); } }
        /// <summary>
        /// Gives 1 while alive and 0 otherwise, unlike Unity, which counts the particles actually
        /// present.
        /// </summary>
        public int particleCount { get { return IsAlive() ? 1 : 0; } }

        public MainModule main { get { return new MainModule(this); } }
        public ColorOverLifetimeModule colorOverLifetime { get { return new ColorOverLifetimeModule(this); } }
        public ForceOverLifetimeModule forceOverLifetime { get { return new ForceOverLifetimeModule(this); } }

        public struct MinMaxGradient
        {
            public Color color;
            public Gradient gradient;
            public static implicit operator MinMaxGradient(Color c) { return new MinMaxGradient { color = c }; }
            public static implicit operator MinMaxGradient(Gradient g) { return new MinMaxGradient { gradient = g }; }
        }

        public struct MinMaxCurve
        {
            public float constant;
            public static implicit operator MinMaxCurve(float f) { return new MinMaxCurve { constant = f }; }
        }

        public struct MainModule
        {
            private readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxGradient startColor { get { return ps.color; } set { ps.color = value.color; } }
            public float duration { get { return ps.duration; } set { ps.duration = value; } }
        }

        public struct ColorOverLifetimeModule
        {
            private readonly ParticleSystem ps;
            internal ColorOverLifetimeModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get { return ps.lifetimeColorEnabled; } set { ps.lifetimeColorEnabled = value; } }
            public MinMaxGradient color { get { return ps.lifetimeColor; } set { ps.lifetimeColor = value.gradient; } }
        }

        public struct ForceOverLifetimeModule
        {
            private readonly ParticleSystem ps;
            internal ForceOverLifetimeModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxCurve x { get { return ps.forceX; } set { ps.forceX = value.constant; } }
        }
    }
}
