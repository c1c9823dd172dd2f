using UnityEngine;

namespace TaldaDor.MkGo.Kernel {
    /// <summary>
    /// 毎フレーム UpdateService を呼ぶ Service の基底.
    /// </summary>
    public abstract class MkService : MonoBehaviour {
        // Service の 更新.
        public abstract void UpdateService();

        /// <summary>
        /// An override of Update must call base.Update, or UpdateService stops being called.
        /// </summary>
        protected virtual void Update()
        {
            UpdateService();
        }
    } // end of public class MkService.
} // end of namespace TaldaDor.MkGo.Kernel.
