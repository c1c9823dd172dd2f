// Stand-in for Unity's animation (UnityEngine.Animator, RuntimeAnimatorController, AnimatorStateInfo, AnimationInfo,
// AnimationClip, Animation, AnimationState): no poses, only the current state, the parameters and the play time.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length, frameRate = 60;
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime, length;
    }

    public struct AnimationInfo
    {
        public AnimationClip clip;
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        readonly Dictionary<string, bool> bools_ = new Dictionary<string, bool>();
        string state_;
        float time_, transition_;

        public bool GetBool(string name) { bool v; return bools_.TryGetValue(name, out v) && v; }
        public void SetBool(string name, bool value) { bools_[name] = value; }

        // transitionDuration is a fraction of the state being left, as in Unity.
        public void CrossFade(string stateName, float transitionDuration)
        {
            transition_ = transitionDuration * StateLength();
            state_ = stateName;
            time_ = 0;
        }
        /// <summary>
        /// The layer is ignored: one state serves every layer here, unlike Unity, which keeps a
        /// state per layer.
        /// </summary>
        public bool IsInTransition(int layer) { return transition_ > 0; }

        // A state plays the controller's clip of the same name; a state without a clip lasts one second.
        AnimationClip StateClip()
        {
            if (runtimeAnimatorController == null) return null;
            foreach (AnimationClip c in runtimeAnimatorController.animationClips)
                if (c != null && c.name == state_) return c;
            return null;
        }
        float StateLength() { AnimationClip c = StateClip(); return c != null ? c.length : 1; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            float length = StateLength();
            return new AnimatorStateInfo { length = length, normalizedTime = length > 0 ? time_ / length : 0 };
        }
        public AnimationInfo[] GetCurrentAnimationClipState(int layer)
        {
            AnimationClip c = StateClip();
            return c == null ? new AnimationInfo[0] : new[] { new AnimationInfo { clip = c } };
        }

        void Update()
        {
            time_ += Time.deltaTime;
            transition_ -= Time.deltaTime;
        }
    }

    public class AnimationState
    {
        public float time;
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
        readonly AnimationState state_ = new AnimationState();
        bool playing_;

        /// <summary>
        /// Only the default clip has a state here; Unity gives one to every clip added to the
        /// component.
        /// </summary>
        public AnimationState this[string name] { get { return clip != null && clip.name == name ? state_ : null; } }
        public void Play() { playing_ = clip != null; }
        public void Stop() { playing_ = false; state_.time = 0; }

        void Update()
        {
            if (!playing_) return;
            state_.time += Time.deltaTime;
            // Playback always stops at the clip's end here, whereas Unity would loop a clip whose
            // wrap mode says so.
            if (state_.time >= clip.length) Stop();
        }
    }
}
