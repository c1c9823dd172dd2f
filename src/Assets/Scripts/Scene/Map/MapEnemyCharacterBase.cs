/*
 * Holds the state and lifecycle shared by map enemies. AwakeInit fetches the services and the
 * enemy database; Start applies the database row for character_index_, registers the enemy with
 * the map system and derives a positive enemy_id_. IsEnabledActive reports whether the game is
 * loading, showing an adventure scene or free to run, and Update uses it to cycle the NavMeshAgent
 * while the game is not running. The static Create spawns enemies from a prefab and sets their
 * index and id before Start reads them.
 */
using UnityEngine;
using TaldaDor.MkGo.Lua;
using Adventure;
using Vector3 = UnityEngine.Vector3;
using Quaternion = UnityEngine.Quaternion;

namespace Scene.Map
{
    public class MapEnemyCharacterBase : MapCharacterForLua
    {
        [SerializeField]
        protected int character_index_;
        [SerializeField]
        protected string unique_id_ = string.Empty;

        /// <summary>
        /// Shared by all enemies and read by the first AwakeInit that runs.
        /// </summary>
        protected static Haunted.Database.Enemy[] database_ = null;
        /// <summary>
        /// Incremented by each Create so that spawned objects get distinct name suffixes.
        /// </summary>
        static int created_count_ = 0;
        protected Common common_ = null;
        protected Adventure.AdventureSystem adventrue_system_ = null;
        protected MapSystem map_system_ = null;
        protected SaveLoadController save_load_controller_ = null;
        protected int enemy_id_ = 0;
        private bool chasing_flag_ = false;
        private bool run_started_ = false;
        private bool trap_enemy_ = false;
        private bool dead_ = false;
        private bool farst_disabled_navmesh_ = false;
        private bool second_disabled_navmesh_ = false;
        /// <summary>
        /// The agent enabled state this class last set; non-forced refreshes act only while the
        /// agent still matches it.
        /// </summary>
        private bool prev_navmesh_ = false;

        public int character_index
        {
            get
            {
                return character_index_;
            }
        }

        public string unique_id
        {
            get
            {
                return unique_id_;
            }
        }

        public int enemy_id
        {
            get
            {
                return enemy_id_;
            }
        }

        public bool run_started
        {
            get
            {
                return run_started_;
            }
        }
        public bool chasing_flag
        {
            get
            {
                return chasing_flag_;
            }
            set
            {
                chasing_flag_ = value;
            }
        }

        public bool trap_enemy
        {
            get
            {
                return trap_enemy_;
            }
            set
            {
                trap_enemy_ = value;
            }
        }

        public bool dead
        {
            get
            {
                return dead_;
            }
            set
            {
                dead_ = value;
            }
        }

        // 現在のエネミーデータを取得
        public Haunted.Database.Enemy current_data
        {
            get
            {
                return database_[character_index_];
            }
        }

        public virtual void Deactivate()
        {
            SetVisible(false);
        }

        public void SetPrevVisible()
        {
            SetVisible(prev_visible_);
        }

        /// <summary>
        /// Returns -1 while a level loads or fades, while a save or load is busy, or while the
        /// message log is open; 0 while an adventure scene runs; and 1 when the map is free. The
        /// adventure check comes before the log check, so a running adventure reports 0 even with
        /// the log open.
        /// </summary>
        protected int IsEnabledActive()
        {
            if (common_.is_level_loading == true) { return -1; }
            if (common_.is_level_load_fading == true) { return -1; }
            if (save_load_controller_.IsBusy() == true) { return -1; }
            if (adventrue_system_.is_running == true) { return 0; }
            if (adventrue_system_.message_log.activeSelf == true) { return -1; }
            return 1;
        }

        /// <summary>
        /// True when the map system already has an enemy under this object's name with the same
        /// non-empty unique id; an empty id never counts as a duplicate.
        /// </summary>
        protected bool IsExistEnemyList()
        {
            GameObject enemy = map_system_.FindEnemy(name);
            MapEnemyCharacterBase enemy_comp = enemy == null ?  null : enemy.GetComponent<MapEnemyCharacterBase>();
            return  enemy_comp != null && unique_id_ != string.Empty && unique_id_ == enemy_comp.unique_id_;
        }

        protected void SetBlackAura(bool visible)
        {
            black_aura_visible_ = visible;
            if (black_aura_ != null)
            {
                black_aura_.SetActive(black_aura_visible_);
            }
        }

        protected void SetAppear(Vector3 pos, Quaternion rot)
        {
            transform.position = pos;
            transform.rotation = rot;
        }

        protected virtual void SetParams(Haunted.Database.Enemy data)
        {
            
        }

        /// <summary>
        /// A forced call always applies. Otherwise the change is skipped if agent.enabled has been
        /// changed elsewhere since this method last set it.
        /// </summary>
        private void RefreshNavMeshEnabled(bool enabled, bool force) 
        {
            if (force || prev_navmesh_ == nav_mesh_agent.enabled)
            {
                nav_mesh_agent.enabled = enabled;
                prev_navmesh_ = nav_mesh_agent.enabled;
            }
        }

        /// <summary>
        /// While the enemy is visible and inactive, the first inactive frame force-disables the
        /// agent, the second re-enables it non-forced, and later frames leave it alone. An active
        /// frame re-enables the agent and resets both flags, and hidden enemies are never touched.
        /// </summary>
        private void UpdateNavMeshState()
        {
            if (visible_)
            {
                int ret = IsEnabledActive();
                if (ret == 1)
                {
                    RefreshNavMeshEnabled(true, false);
                    farst_disabled_navmesh_ = false;
                    second_disabled_navmesh_ = false;
                }
                else
                {
                    // NavMeshAgentの有効無効状態を最大2回メッセージ表示中にリロード
                    if (!farst_disabled_navmesh_)
                    {
                        RefreshNavMeshEnabled(false, true);
                        farst_disabled_navmesh_ = true;
                    }
                    else if (!second_disabled_navmesh_)
                    {
                        RefreshNavMeshEnabled(true, false);
                        second_disabled_navmesh_ = true;
                    }
                }
            }
        }

        protected void AwakeInit()
        {
            common_ = Common.Instance();
            adventrue_system_ = Adventure.AdventureSystem.Instance();
            map_system_ = MapSystem.Instance();
            save_load_controller_ = SaveLoadController.Instance();
            if (database_ == null)
            {
                database_ = Haunted.Database.Enemy.ReadDatabase();
            }
        }

        /// <summary>
        /// SetParams runs only when character_index_ is inside the database.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            if (character_index_ < database_.Length)
            {
                SetParams(current_data);
            }
            map_system_.RefreshEnemyCharacter(this);
            SetVisible(visible_);
            RefreshNavMeshEnabled(visible_, true);
            enemy_id_ = GetInstanceID();
            // Example: an instance id of -42 becomes 43, 7 becomes 8 and 0 becomes 1, which keeps
            // ids at 1 or above.
            enemy_id_ = ((enemy_id_ < 1) ? enemy_id_ * -1 : enemy_id_) + 1;
            map_system_.all_enemies_list.Add(this);
            run_started_ = true;
        }


        /// <summary>
        /// Passing false destroys the object without touching all_enemies_list.
        /// </summary>
        public void Destroy(bool remove)
        {
            Object.Destroy(gameObject);
            if (remove) { map_system_.all_enemies_list.Remove(this); }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            model_object_ = null;
        }

        protected override void Update()
        {
            base.Update();
            UpdateNavMeshState();
        }

        /// <summary>
        /// The index and unique id are set right after instantiation, before Unity runs Start, so
        /// Start and SetParams see them.
        /// </summary>
        public static GameObject Create(string prefab_name, Vector3 pos, Quaternion rot, int index, string unique, Vector3 t_pos)
        {
            GameObject enemy_object = null;
            Object prefab = Resources.Load("Prefabs/" + prefab_name);
            enemy_object = Instantiate(prefab) as GameObject;
            if (enemy_object == null) { return null; }
            enemy_object.name = enemy_object.name + "[" + (created_count_++) + "]";
            enemy_object.transform.position = pos;
            enemy_object.transform.rotation = rot;
            MapEnemyCharacterBase enemy = enemy_object.GetComponent<MapEnemyCharacterBase>();
            enemy.character_index_ = index;
            enemy.unique_id_ = unique;
            AdjustPosition(enemy_object, t_pos);
            return enemy_object;
        }

        /// <summary>
        /// Example: with an agent radius of 0.5 and the enemy 0.3 from t_pos, the enemy moves 0.5
        /// back along its facing.
        /// </summary>
        public static void AdjustPosition(GameObject enemy, Vector3 t_pos)
        {
            float radius = enemy.GetComponent<UnityEngine.NavMeshAgent>().radius;
            if (Vector3.Distance(enemy.transform.position, t_pos) <= radius)
            {
                enemy.transform.position += (enemy.transform.forward * -radius);
            }
        }
    }

    public class MapEnemyCharacterForLuaBase
    {
        protected MapEnemyCharacterBase enemy_base_;
        public MapEnemyCharacterForLuaBase(MapEnemyCharacterBase enemy) 
        {
            enemy_base_ = enemy;
        }
    }
}
