using UnityEngine;

#if !UNITY_EDITOR
using System;
#endif // !UNITY_EDITOR

namespace TaldaDor.MkGo.Service {
    /// <summary>
    /// Memory を定期的に開放する Service.
    /// </summary>
    [AddComponentMenu("MkGo/Service/Memory")]
    public class MkMemoryService
        : MkGo.Kernel.MkService {
        /// <summary>
        /// GC を呼び出す間隔.
        /// </summary>
        public int NeedGcCallFrameCount
        {
            get
            {
                return _NeedGcCallFrameCount;
            }

            set
            {
                _NeedGcCallFrameCount = value;
            }
        }


        #region Externally visible methods.

        // Service の 更新.
        override public void UpdateService()
        {
            if((Time.frameCount % _NeedGcCallFrameCount) == 0)
            {
                #if !UNITY_EDITOR
                
                // ゴミ収集.
                GC.Collect (GC.MaxGeneration, GCCollectionMode.Forced);
                
                #endif    // !UNITY_EDITOR
            }
        }

        #endregion


        #region member variable.

        [SerializeField]
        private int _NeedGcCallFrameCount = 30;

        #endregion

    } // end of public class MkMemoryService.
} // end of namespace TaldaDor.MkGo.Service.
