/*
 * Makes a copy of joint_model_ follow the active state of a set of rigidbodies. On Start, the copy
 * is spawned at this object's pose and kept across scene loads. Each Joint found at a path in
 * joint_paths_ is linked to the rigidbody at the same index in connected_bodys_. Each linked body
 * gets an observer, so its enable and disable events switch the whole copy on and off. OnDestroy
 * removes those subscriptions and destroys the copy.
 */
using UnityEngine;

namespace Scene.Map
{
    /// <summary>
    /// キャラクターモデルのヌルオブジェクト管理
    /// </summary>
    public class CharacterModelJoint : MonoBehaviour
    {
        /// <summary>
        /// リソースから生成したデータ
        /// </summary>
        GameObject model_;

        /// <summary>
        /// 監視
        /// </summary>
        CharacterModelActiveObserver[] observers_;

        /// <summary>
        /// 親モデル
        /// </summary>
        [SerializeField]
        GameObject joint_model_;

        /// <summary>
        /// jointを持つ子オブジェクトのパス
        /// </summary>
        [SerializeField]
        string[] joint_paths_ = new string[]{};

        /// <summary>
        /// 相手側のボディ情報
        /// </summary>
        [SerializeField]
        Rigidbody[] connected_bodys_ = new Rigidbody[]{};

        /// <summary>
        /// 初期化
        /// </summary>
        void Start()
        {
            if (joint_model_)
            {
                Transform parent = transform;
                model_ = Instantiate(joint_model_, parent.position, parent.rotation) as GameObject;
                // The copy survives scene loads, so the only place it is removed is the Destroy
                // call in OnDestroy.
                DontDestroyOnLoad(model_);
                // Instantiate adds "(Clone)" to the name, so the copy's name is reset to the
                // prefab's name.
                model_.name = joint_model_.name;

                // Has one slot per path. A slot stays null when the path is missing, the child has
                // no Joint, or the paired body is null, and OnDestroy skips null slots.
                observers_ = new CharacterModelActiveObserver[joint_paths_.Length];
                for (int i=0; i<joint_paths_.Length; ++i)
                {
                    Transform t = ScriptHelper.GetChildTransform(model_.transform, joint_paths_[i]);
                    if (t != null)
                    {
                        Joint joint = t.GetComponent<Joint>();
                        if (joint != null)
                        {
                            // connected_bodys_ is indexed with the same i as joint_paths_, so the
                            // two serialized arrays are paired by position and connected_bodys_
                            // needs at least as many entries. A null entry here leaves the joint
                            // with no connected body.
                            joint.connectedBody = connected_bodys_[i];
                            if (connected_bodys_[i] != null)
                            {
                                // When several joints point at one body, they share one observer
                                // and each adds its own subscription. OnDestroy removes them the
                                // same number of times.
                                observers_[i] = CharacterModelActiveObserver.GetOrAddComponent(connected_bodys_[i].gameObject);
                                observers_[i].on_enable_ += OnEnableEvent;
                                observers_[i].on_disable_ += OnDisableEvent;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 終了
        /// </summary>
        void OnDestroy()
        {
            if (observers_ != null)
            {
                for (int i = 0; i < observers_.Length; ++i)
                {
                    if (observers_[i] != null)
                    {
                        observers_[i].on_enable_ -= OnEnableEvent;
                        observers_[i].on_disable_ -= OnDisableEvent;
                    }
                    // Clears the slot even when it was already null.
                    observers_[i] = null;
                }
            }
            if (model_ != null)
            {
                Destroy(model_);
            }
        }

        /// <summary>
        /// Any one watched body becoming enabled turns the whole copy on, and any one becoming
        /// disabled turns it off, so the most recent event decides the state.
        /// </summary>
        void OnEnableEvent()
        {
            if (model_ != null)
            {
                model_.SetActive(true);
            }
        }

        void OnDisableEvent()
        {
            if (model_ != null)
            {
                model_.SetActive(false);
            }
        }
    }
}
