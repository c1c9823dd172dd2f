/*
 * A trap enemy that moves straight along its facing at its nav agent's speed until its first
 * contact. Each visible frame, ChackHit looks one frame of travel ahead for a nav mesh edge and
 * measures the distance to the player. Either contact hides the enemy. Contact with the player
 * first runs the Enemies/OnAttack Lua script with the wrapper and a one-based index. SetParams
 * copies values from the enemy table, and Start pushes speed and hit radius into the agent. The
 * static helpers create an enemy or look one up by path.
 */
using UnityEngine;
using UniLua;
using TaldaDor.MkGo.Lua;
using Haunted.Database;

namespace Scene.Map
{
    public class MapTrapEnemyCharacter : MapEnemyCharacterBase
    {
        /// <summary>
        /// 追跡速度
        /// </summary>
        float param_speed_ = 3.5f;

        /// <summary>
        /// 敵が引き起こすダメージ値
        /// </summary>
        int param_atk_hp_ = 10;

        /// <summary>
        /// 敵が引き起こすブラック値
        /// </summary>
        int param_black_ = 10;

        /// <summary>
        /// 敵の当たり判定の半径
        /// </summary>
        float param_hit_radius_ = 0.25f;

        /// <summary>
        /// 攻撃判定が行われる半径
        /// </summary>
        float param_atk_radius_ = 1;

        /// <summary>
        /// 迫力を表示するかどうか
        /// </summary>
        bool param_visible_aura_ = false;

        /// <summary>
        /// まっくろくろを表示するかどうか
        /// </summary>
        bool param_visible_black_aura_ = false;

        /// <summary>
        /// LUAラッパー
        /// </summary>
        MapTrapEnemyCharacterForLua this_for_lua_;

        public MapTrapEnemyCharacterForLua for_lua
        {
            get { return this_for_lua_; }
        }

        public int atk_hp
        {
            get { return param_atk_hp_; }
        }

        public int atk_black
        {
            get { return param_black_; }
        }

        // ヒット処理を実行する
        bool ChackHit() {
            bool hit_wall;

            bool hit_player = false;
            Vector3 position = transform.position;
            Vector3 player_position = map_system_.player_character.transform.position;
            
            // 壁に向かって移動中であれば、壁を検査して接近を停止させる
            NavMeshHit result;
            // The point is one frame of travel ahead. At a speed of 3.5 and 60 fps, that is about
            // 0.058 units in front.
            Vector3 target_point = position + transform.forward * nav_mesh_agent.speed * Time.deltaTime;
            // The raycast runs only while the agent is enabled. NavMeshAgent.Raycast returns true
            // when the straight path to that point is blocked by the nav mesh edge.
            hit_wall = (nav_mesh_agent.enabled == true) && nav_mesh_agent.Raycast(target_point, out result);
            // Uses a plain 3D distance, so height counts too. With an attack radius of 2, the
            // player must be closer than 2 units.
            hit_player = Vector3.Distance(position, player_position) < param_atk_radius_;

            if (hit_wall || hit_player)
            {
                Debug.Log("[MapTrapEnemyCharacter] Is hit! = " + name);
                if (hit_player)
                {
                    // character_index_ is zero-based here, and the script gets it plus one, the
                    // same value the wrapper's character_index returns.
                    adventrue_system_.LoadScript( "Enemies/OnAttack", this_for_lua_, character_index_ + 1, true );
                }

                // Returning true makes Update skip UpdateMove for the frame the enemy is hidden.
                SetVisible(false);
                return true;
            }
            return false;
        }

        public MapTrapEnemyCharacter()
        {
        }

        /// <summary>
        /// リソースから読み込んだパラメータで「このクラスの」設定を行う
        /// </summary>
        /// <param name="enemy">Enemy.</param>
        protected override void SetParams(Enemy enemy)
        {
            param_speed_ = enemy.run_speed;
            param_atk_hp_ = enemy.atk_hp;
            param_black_ = enemy.atk_black;
            // The attack radius is a fraction of the search radius. A search radius of 4 with a
            // rate of 0.5 gives 2.
            param_atk_radius_ = enemy.sarch_radius * enemy.valid_atk_radius_rate;
            param_visible_aura_ = enemy.visible_aura;
            param_visible_black_aura_ = enemy.visible_black_aura;

            // The aura flags are copied into the base fields that control the aura display.
            aura_visible_       = param_visible_aura_;
            black_aura_visible_ = param_visible_black_aura_;
        }

        /// <summary>
        /// 移動ベクトルを指定する
        /// </summary>
        private void UpdateMove()
        {
            // This is one frame's displacement straight ahead, with no path following.
            move_vector = transform.forward * nav_mesh_agent.speed * Time.deltaTime;
        }

        private void Awake()
        {
            AwakeInit();

            // The wrapper is created in Awake, so for_lua is available before Start and before the
            // script call in ChackHit.
            this_for_lua_ = new MapTrapEnemyCharacterForLua( this );

            // When IsExistEnemyList reports true, the object logs the duplicate and calls
            // Destroy(false) on itself.
            if (IsExistEnemyList())
            {
                Debug.Log("This [" + name + "] is duplex gameobject! do the destroy.");
                Destroy(false);
            }
        }

        protected override void Start()
        {
            base.Start();

            // Copies the param values into the agent after base.Start. The hit radius is not read
            // from the enemy table and keeps 0.25.
            nav_mesh_agent.radius = param_hit_radius_;
            nav_mesh_agent.speed  = param_speed_;

            // Sets the first movement step, so the enemy moves starting from its first frame.
            UpdateMove();
        }

        protected override void Update()
        {
            base.Update();
            // Hit checks and movement run only when IsEnabledActive() returns 1 and the enemy is
            // visible.
            if (IsEnabledActive() == 1)
            {
                if (visible_)
                {
                    if (!ChackHit())
                    {
                        UpdateMove();
                    }
                }
            }
        }

        /// <summary>
        /// 敵キャラの生成
        /// </summary>
        public static MapTrapEnemyCharacter CreateEnemy(Vector3 position, Quaternion rotation, int character_index, string unique_id)
        {
            GameObject obj = null;
            Vector3 player_position = MapSystem.Instance().player_character.transform.position;
            // Spawns the "EnemyCharacterForTrap" prefab through the shared factory, passing the
            // current player position.
            obj = MapEnemyCharacterBase.Create("EnemyCharacterForTrap", position, rotation, character_index, unique_id, player_position);

            // Returns null when creation failed or the object has no MapTrapEnemyCharacter.
            return obj == null ? null : obj.GetComponent<MapTrapEnemyCharacter> ();
        }

        /// <summary>
        /// 敵キャラ
        /// </summary>
        public static MapTrapEnemyCharacter GetEnemy(string object_path)
        {
            // Returns null when no enemy is found at the path or it is a different kind of enemy.
            GameObject obj = MapSystem.Instance().FindEnemy(object_path);
            return obj == null ? null : obj.GetComponent<MapTrapEnemyCharacter> ();
        }
    }
}
