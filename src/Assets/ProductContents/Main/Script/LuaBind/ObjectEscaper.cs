/*
 * Keeps a child GameObject alive after its parent is destroyed. Ready puts an ObjectEscaper on the
 * parent, and that component unparents the child when it is destroyed.
 */
using UnityEngine;

namespace Haunted
{
    /// <summary>
    /// <para>LuaにC#のオブジェクトを渡す際にC#側からオブジェクトが参照されていないと消えてしまうので</para>
    /// <para>親オブジェクトに付けておき、親が破棄される時に対象を親から切り離す</para>
    /// </summary>
    public class ObjectEscaper : MonoBehaviour
    {
        private GameObject target_;

        /// <summary>
        /// Returns null and adds nothing when obj has no parent. Each call adds another component.
        /// </summary>
        public static ObjectEscaper Ready(GameObject obj)
        {
            var parent = obj.transform.parent;
            if (parent != null)
            {
                var escaper = parent.gameObject.AddComponent<ObjectEscaper>();
                escaper.target_ = obj;
                return escaper;
            }
            return null;
        }

        void OnDestroy()
        {
            if (target_ != null)
            {
                target_.transform.parent = null;
            }
        }
    }
}
