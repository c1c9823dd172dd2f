/*
 * Sets animator parameters for the player model from the MapPlayerCharacter assigned by that
 * character's SetModelObject. It does this in OnAnimatorMove, which in Unity also stops root
 * motion from being applied automatically.
 */
using UnityEngine;

namespace Scene.Map
{
    /// <summary>
    /// プレイヤーキャラクターのアニメーション制御
    /// </summary>
    public class MapPlayerCharacterAnimator : MapCharacterAnimator
    {
        /// <summary>
        /// 操作制御を行っているプレイヤーキャラクター
        /// </summary>
        [SerializeField]
        MapPlayerCharacter player_character_;

        public MapPlayerCharacterAnimator()
        {
        }

        /// <summary>
        /// プレイヤーキャラクター
        /// </summary>
        public MapPlayerCharacter player_character
        {
            set { player_character_ = value; }
        }

        protected override void Start()
        {
            base.Start();
        }
        
        private void OnAnimatorMove()
        {
            if (!enabled)
            {
                return;
            }
            if (player_character_ == null)
            {
                return;
            }

            if ( animator_ == null )
            {
                return;
            }

            // move_state is the previous frame's state, so Move and Run follow the input one
            // Update late. Run is true only while running, and breath follows the tired check.
            animator_.SetBool("Move", player_character_.move_state != MapPlayerCharacter.MoveState.kStop);
            animator_.SetBool("Run",  player_character_.move_state == MapPlayerCharacter.MoveState.kRun);
            animator_.SetBool("breath", player_character_.is_tired);
            animator_.SetBool("i", player_character_.flashlight_enable);
        }
    }
}
