// Stand-in for Unity's UnityEngine.ParticleSystem: play state only, no particles.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        bool playing_;
        public bool isPlaying { get { return playing_; } }
        public void Play() { playing_ = true; }
        public void Pause() { playing_ = false; }
        public void Stop() { playing_ = false; }
    }
}
