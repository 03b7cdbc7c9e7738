// Stand-in for Unity's UnityEngine.Time: scaled and unscaled clocks that PlayerLoop advances once per frame.
namespace UnityEngine
{
    public sealed class Time
    {
        static double scaled, unscaled; // kept in double, as the engine does
        public static float time => (float)scaled;
        public static float deltaTime { get; private set; }
        public static float unscaledTime => (float)unscaled;
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount => PlayerLoop.frameCount;
        public static float realtimeSinceStartup => unscaledTime;

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt; unscaled += dt;
            deltaTime = dt * timeScale; scaled += (double)dt * timeScale;
        }
        internal static void Reset() { scaled = unscaled = 0; deltaTime = unscaledDeltaTime = 0; timeScale = 1f; }
    }
}
