/*
 * Relays the Enable and Disable events of the GameObject it sits on to any subscribed callbacks.
 * When nothing is subscribed, the null checks make each event do nothing. GetOrAddComponent keeps
 * a single observer per object, so several listeners watching the same body share one instance.
 */
using UnityEngine;
using System;

namespace Scene.Map
{
    /// <summary>
    /// キャラクターモデルのヌルオブジェクト管理用
    /// </summary>
    public class CharacterModelActiveObserver : MonoBehaviour
    {
        public event Action on_enable_;
        public event Action on_disable_;

        /// <summary>
        /// エネーブル
        /// </summary>
        void OnEnable()
        {
            if (on_enable_ != null)
            {
                on_enable_();
            }
        }

        /// <summary>
        /// ディセーブル
        /// </summary>
        void OnDisable()
        {
            if (on_disable_ != null)
            {
                on_disable_();
            }
        }
        
        /// <summary>
        /// Reuses an observer that is already on obj, so every caller that watches the same object
        /// subscribes to the same events.
        /// </summary>
        public static CharacterModelActiveObserver GetOrAddComponent(GameObject obj)
        {
            CharacterModelActiveObserver observer = obj.GetComponent<CharacterModelActiveObserver>();
            if (observer == null)
            {
                observer = obj.AddComponent<CharacterModelActiveObserver>();
            }

            return observer;
        }
    }
}
