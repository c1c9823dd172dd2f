using UnityEngine;

namespace Scene.Map
{
    /// <summary>
    /// フィールド上のドア
    /// </summary>
    public class MapDoor : MonoBehaviour
    {
        /// <summary>
        /// アニメーションコンポーネント
        /// </summary>
        Animator animator_;

        /// <summary>
        /// ドアの状態
        /// </summary>
        bool open_ = true;

        /// <summary>
        /// 初期化
        /// </summary>
        void Awake()
        {
            animator_ = GetComponent<Animator>();

            // Applies the default open state at once so the animator starts in the matching pose.
            SetOpenState( open_ );
        }

        public bool GetOpenFlag()
        {
           return open_;
        }

        /// <summary>
        /// ドアの状態を設定する
        /// </summary>
        /// <param name="open">If set to <c>true</c> open.</param>
        public void SetOpenState(bool open)
        {
            open_=open;

            if (animator_ != null)
            {
    		    // A zero-length CrossFade jumps straight into the hold state instead of playing
    		    // the opening or closing motion.
    		    animator_.CrossFade(open_ ? "keep_open" : "keep_close", 0.0f);

                SetOpenFlag(open_);
            }
        }

        /// <summary>
        /// ドアの状態を設定する
        /// </summary>
        /// <param name="open">If set to <c>true</c> open.</param>
        public void SetOpenFlag(bool open)
        {
            // Only the Open parameter is set, so the animator runs its transition. Without an
            // Animator only the flag changes.
            open_=open;

            if (animator_ != null)
            {
    	    	animator_.SetBool("Open", open_);
            }
        }
    }
}
