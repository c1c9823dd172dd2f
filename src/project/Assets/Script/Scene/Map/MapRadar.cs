/*
 * Shows how close the nearest radar target is by turning on a row of effect copies. Start spawns
 * effect_count_ copies under this object, all hidden. Each Update asks every enabled, active
 * target in the map system's list for a level at this position and keeps the highest one. That
 * many effects are shown, and all of them are turned to face the main camera.
 */
using UnityEngine;

namespace Scene.Map
{
    /// <summary>
    /// 敵キャラを探すための、レーダー
    /// </summary>
    public class MapRadar : MonoBehaviour
    {
        /// <summary>
        /// transform
        /// </summary>
        Transform transform_;

        /// <summary>
        /// マップシステム
        /// </summary>
        MapSystem map_system_;

        /// <summary>
        /// 表示の段階数
        /// </summary>
        [SerializeField]
        int effect_count_ = 3;

        /// <summary>
        /// エフェクトの配列
        /// </summary>
        GameObject[] effect_;

        /// <summary>
        /// 利用するエフェクト
        /// </summary>
        [SerializeField]
        GameObject effect_prefab_;

        /// <summary>
        /// 初期化
        /// </summary>
        public void Start()
        {
            transform_ = transform;

            map_system_ = MapSystem.Instance();

            // The number of copies is fixed at Start, so changing effect_count_ later has no
            // effect.
            effect_ = new GameObject[effect_count_];
            for (int i=0; i<effect_.Length; ++i)
            {
                GameObject obj = Instantiate(effect_prefab_) as GameObject;
                // Names are indexed, such as "Prefab[0]" and "Prefab[1]".
                obj.name = effect_prefab_.name + "[" + i + "]";

                obj.transform.parent = transform;
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localRotation = Quaternion.identity;
                obj.SetActive( false );

                effect_[i] = obj;
            }
        }

        /// <summary>
        /// 各フレーム実行
        /// </summary>
        public void Update()
        {
            // Starts at 0, so levels of 0 or less show nothing.
            int level = 0;      // 表示の段階ID -> 高いほど敵キャラに近い

            foreach (MapObjectRadarTarget target in map_system_.object_rader_target_list)
            {
                if (target != null )
                {
                    if (target.enabled == true && target.gameObject.activeInHierarchy == true)
                    {
                        // Only the highest level counts. Targets at levels 1 and 2 give 2.
                        int lv = target.ClacRaderPower(transform_.position);
                        if (lv > level)
                        {
                            level = lv;
                        }
                    }
                }
            }

            Camera cam = Camera.main;
            Quaternion inv = Quaternion.identity;
            if (cam != null)
            {
                // Each effect's forward points back toward the camera, so it faces the camera like
                // a billboard. Without a main camera, the effects keep the identity rotation.
                inv = Quaternion.LookRotation(-cam.transform.forward);
            }

            // レーダーエフェクト設定
            for (int i = 0; i < effect_.Length; ++i)
            {
                // Level N shows the first N effects. With 3 copies, level 2 shows [0] and [1], and
                // any level of 3 or more shows all of them.
                effect_[i].SetActive(i < level);
                effect_[i].transform.rotation = inv;
            }
        }
    }
}
