/*
 * Detaches selected direct children of this object to the scene root, keeps them across scene
 * loads, and ties each one's active state to the body its Joint connects to. Start picks every
 * child when child_names_ is empty, or only the children whose names match an entry exactly. For
 * each picked child that has a Joint with a connected body, two closures are stored in a ChildData
 * and subscribed to that body's observer. OnDestroy uses those stored delegates to unsubscribe,
 * then destroys the detached children.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Scene.Map
{
    /// <summary>
    /// キャラクターモデルのヌルオブジェクト管理
    /// 子オブジェクトでくくられてしまっている場合用
    /// </summary>
    public class CharacterModelJointChildManager : MonoBehaviour
    {
        /// <summary>
        /// 子オブジェクトのデータ
        /// </summary>
        class ChildData
        {
            /// <summary>
            /// 管理対象のオブジェクト
            /// </summary>
            public GameObject object_;

            /// <summary>
            /// 監視オブジェクト
            /// </summary>
            public CharacterModelActiveObserver observer_;

            /// <summary>
            /// オブジェクトアクティブイベント
            /// </summary>
            public Action on_enable_;
            
            /// <summary>
            /// オブジェクトディセーブルイベント
            /// </summary>
            public Action on_disable_;
        }

        /// <summary>
        /// 子オブジェクト情報
        /// </summary>
        ChildData[] children_;

        /// <summary>
        /// 管理する子オブジェクトの名前
        /// </summary>
        [SerializeField]
        string[] child_names_ = new string[] {};

        /// <summary>
        /// 初期化
        /// </summary>
        void Start()
        {
            // Children are gathered first and detached only in the second loop, so the foreach
            // over transform does not run while its child list is changing.
            List<Transform> list = new List<Transform>();

            foreach (Transform t in transform)
            {
                bool find = false;
                // An empty filter selects every direct child.
                if (child_names_.Length > 0)
                {
                    string name = t.name;
                    for (int i = 0; i < child_names_.Length; ++i)
                    {
                        // string.Compare with no options is case-sensitive. For example, a filter
                        // of {"arm_L"} picks a child named "arm_L" but not one named "Arm_L".
                        if (string.Compare(child_names_[i], name) == 0)
                        {
                            find = true;
                            break;
                        }
                    }
                }
                else
                {
                    find = true;
                }

                if (find)
                {
                    list.Add(t);
                }
            }
            
            Transform[] child_transforms = list.ToArray();

            children_ = new ChildData[child_transforms.Length];
            for (int i = 0; i < children_.Length; ++i)
            {
                // data is declared inside the loop, so each pair of lambdas captures its own child
                // and not the last one in the loop.
                ChildData data = new ChildData();
                children_[i] = data;

                data.object_ = child_transforms[i].gameObject;

                Joint joint = data.object_.GetComponent<Joint>();
                // A child without a Joint or connected body is still detached and kept across
                // loads. It just gets no observer, so its observer_ stays null.
                if (joint != null && joint.connectedBody != null)
                {
                    data.observer_ = CharacterModelActiveObserver.GetOrAddComponent(joint.connectedBody.gameObject);

                    // The closures check object_ against null, so an event that arrives after the
                    // child was destroyed does nothing.
                    data.on_enable_ = () => {
                        if (data.object_ != null)
                        {
                            data.object_.SetActive(true);
                        }
                    };
                    data.on_disable_ = () => {
                        if (data.object_ != null)
                        {
                            data.object_.SetActive(false);
                        }
                    };

                    // The delegates are kept in ChildData because -= in OnDestroy only removes the
                    // same delegate instance. A newly built lambda would not match.
                    data.observer_.on_enable_ += data.on_enable_;
                    data.observer_.on_disable_ += data.on_disable_;
                }

                // The child has to reach the scene root before DontDestroyOnLoad, because Unity
                // applies that call only to root objects.
                child_transforms[i].parent = null;
                DontDestroyOnLoad(data.object_);
            }
        }

        /// <summary>
        /// 終了
        /// </summary>
        void OnDestroy()
        {
            if (children_ != null)
            {
                for (int i = 0; i < children_.Length; ++i)
                {
                    ChildData data = children_[i];
                    // observer_ is null for children that had no connected body.
                    if (data.observer_ != null)
                    {
                        data.observer_.on_enable_ -= data.on_enable_;
                        data.observer_.on_disable_ -= data.on_disable_;
                    }
                    if (data.object_ != null)
                    {
                        // Detached children are no longer under this object, so they would outlive
                        // it unless destroyed here.
                        Destroy(data.object_);
                    }
                }
            }
        }
    }
}
