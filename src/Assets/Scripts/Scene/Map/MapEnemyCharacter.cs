/*
 * Drives one map enemy whose behaviour is scripted in Lua. On each active, visible frame, Update
 * advances the enemy's Lua coroutine, which calls back through MapEnemyCharacterForLua to ask for
 * detection and attack checks and to steer movement. Detection results are cached per frame in
 * find_result_, last_valid_atk_result_ and area_distance_: they are computed on the first query
 * and cleared at the end of Update, and the previous frame's find result is kept for the
 * lurking-player exception. States are switched with ChangeScript, which registers a named Lua
 * coroutine keyed by enemy_id_, so scripts only start after the base Start has set that id. A
 * hidden enemy can reappear near the player after a delay derived in Deactivate.
 */
using UnityEngine;
using System;
using System.Collections;
using TaldaDor.MkGo.Lua;
using Adventure;
using Vector3 = UnityEngine.Vector3;
using Quaternion = UnityEngine.Quaternion;

namespace Scene.Map
{
    /// <summary>
    /// A MonoBehaviour whose serialized params_ are overwritten from the enemy database in Start
    /// whenever character_index_ is inside the database.
    /// </summary>
    public class MapEnemyCharacter : MapEnemyCharacterBase
    {
        /// <summary>
        /// Near and Middle take the values 1 and 2, so the integer result of IsInsideOfHalfCapsule
        /// casts straight into this enum; Init marks a result not yet computed this frame.
        /// </summary>
        private enum FindPlayer
        {
            kFindPlayerNone = 0,    // みつかっていない
            kFindPlayerNear = 1,    // 近くでみつかった
            kFindPlayerMiddle = 2,  // 中距離でみつかった
            kFindPlayerInit = -1    // 初期値
        };

        [SerializeField]
        private bool start_idle_;  // enemy の初期状態を idle にする
        [SerializeField]
        private bool use_serialize_params_;
        [SerializeField]
        private EnemyParam params_ = new EnemyParam();

        // 内部パラメータ
        private TaldaDor.MkGo.Lua.MkLua lua_ = null;
        private MapEnemyCharacterForLua this_for_lua_ = null; // Lua側にthis(自分オブジェクト）を公開する為のクラス
        private bool get_area_distance_ = false;
        /// <summary>
        /// Copy of the previous frame's detection result, taken in Update; IsExceptionSarch uses it
        /// so that a lurking player is ignored only if the enemy had not already found them.
        /// </summary>
        private FindPlayer last_find_result_ = FindPlayer.kFindPlayerInit;
        private FindPlayer find_result_ = FindPlayer.kFindPlayerInit;
        /// <summary>
        /// Offsets from the enemy position (left, right, forward, back), built by
        /// GetSarchAreaDistance once per frame and zeroed in Update; index 2 is the forward segment
        /// used as the capsule axis.
        /// </summary>
        private Vector3[] area_distance_ = { Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero }; // 索敵探査範囲
        private Vector3 init_position_ = new Vector3(0, 0, 0);
        /// <summary>
        /// Set from Lua through SetAttackFlag; while it is true, UpdateTimeCounter accumulates
        /// attack_time_.
        /// </summary>
        private bool reserve_attack_ = false;
        private Vector3 move_target_ = new Vector3(0, 0, 0);
        private int last_valid_atk_result_ = -1; // 有効な攻撃範囲内にいるか(-1:未チェック, 0:いない, 1:いる）
        private string script_state_ = string.Empty; // 現在実行されているスクリプトの名前を記録
        /// <summary>
        /// Becomes true after the first successful Lua call; OnDestroy asks Lua to delete the
        /// coroutine only when it is set.
        /// </summary>
        private bool run_lua_ = false;
        private float attack_time_ = 0f;
        private float lost_time_ = 0f;

        // 外部から参照させていいメンバ変数
        public static bool seal_appear_ = false; // 封印が解かれたか（AwakeでStatic値は初期化されないの要注意）
        private float delay_appear_time_ = 0f; // Playerの正面に出現するまでのディレイ

        public MapEnemyCharacterForLua for_lua
        {
            get
            {
                return this_for_lua_;
            }
        }

        public bool reserve_attack
        {
            get
            {
                return reserve_attack_;
            }

            set
            {
                reserve_attack_ = value;
            }
        }

        public UnityEngine.Vector3 init_position
        {
            get
            {
                return init_position_;
            }
        }

        public EnemyParam inspector
        {
            get
            {
                return params_;
            }
        }

        /// <summary>
        /// Example: sarch_radius 4 and start_atk_radius_rate 0.5 give a start radius of 2.
        /// </summary>
        public float start_atk_radius
        {
            get
            {
                return params_.sarch_radius * params_.start_atk_radius_rate;
            }
        }

        public float valid_atk_radius
        {
            get
            {
                return params_.sarch_radius * params_.valid_atk_radius_rate;
            }
        }

        public float valid_atk_distance
        {
            get
            {
                return params_.sarch_distance * params_.valid_atk_distance_rate;
            }
        }

        /// <summary>
        /// Computed at most once per frame. The first call replaces the Init marker with the
        /// half-capsule result (1 near, 2 middle, 0 none), using the search radius, the player's
        /// check radius and the forward search segment. Later calls in the same frame return the
        /// cached value until Update resets it, and with no player the cache stays None.
        /// </summary>
        public bool IsFindTarget()
        {
            if (find_result_ == FindPlayer.kFindPlayerInit)
            {
                find_result_ = FindPlayer.kFindPlayerNone;
                MapPlayerCharacter player = GetTarget();
                if (player == null) { return false; }
                Vector3 height_pos = GetSarchAreaDistance()[2];
                FindPlayer result = (FindPlayer)this.IsInsideOfHalfCapsule(params_.sarch_radius, player.check_radius, height_pos);
                find_result_ = result;
            }
            return find_result_ != FindPlayer.kFindPlayerNone;
        }

        /// <summary>
        /// Also cached per frame. IsFindTarget is called first so that the search offsets are built
        /// before GetAtkAreaDistance scales them; the test uses the valid attack radius plus the
        /// player's agent radius.
        /// </summary>
        public bool IsTargetInAttackArea()
        {
            if(last_valid_atk_result_ == -1)
            {
                last_valid_atk_result_ = 0;
                IsFindTarget();
                MapPlayerCharacter player = GetTarget();
                if (player == null) { return false; }
                Vector3 height_pos = GetAtkAreaDistance()[2];
                int atk_rst = this.IsInsideOfHalfCapsule(valid_atk_radius, player.nav_mesh_agent.radius, height_pos);
                last_valid_atk_result_ = atk_rst > 0 ? 1 : 0;
            }

            return last_valid_atk_result_ == 1;
        }

        /// <summary>
        /// Not cached: a plain distance check against start_atk_radius plus the player's agent
        /// radius. With radius 2 and agent radius 0.5, a player 2.4 away qualifies, but the lurking
        /// exception can still block it.
        /// </summary>
        public bool IsTargetInStartAttackArea()
        {
            MapPlayerCharacter player = GetTarget();
            if (player == null) { return false; }
            Vector3 enemy_pos = transform.position;
            Vector3 player_pos = player.transform.position;
            float side = start_atk_radius + player.nav_mesh_agent.radius;
            return !IsExceptionSarch() && Vector3.Distance(enemy_pos, player_pos) < side;
        }


        /// <summary>
        /// attack_time_ only grows while reserve_attack_ is true and only in active, visible
        /// frames. With valid_atk_time 1.5 this turns true after 1.5 seconds of continuous
        /// reservation.
        /// </summary>
        public bool IsValidAttackTime()
        {
            return reserve_attack_ && attack_time_ >= params_.valid_atk_time;
        }

        /// <summary>
        /// lost_time_ is reset whenever the target is found and on every ChangeScript.
        /// </summary>
        public bool IsLostTimeOver()
        {
            return lost_time_ >= params_.lost_sight_time;
        }

        public bool IsNearInitPosition()
        {
            return IsNearPosition(init_position_);
        }

        public bool IsNearMoveTargetPosition()
        {
            return IsNearPosition(move_target_);
        }

        public void SetMoveTarget(Vector3 target)
        {
            move_target_ = target;
        }

        /// <summary>
        /// Picks a point around init_position_, not around the current position. Range over 0..2x
        /// minus x centres the offset, so with randam_distance_x 3 a draw of 5 gives +2. An axis
        /// with a non-positive distance keeps the init value, and y never changes.
        /// </summary>
        public void SetMoveTargetRandom()
        {
            Vector3 random = init_position_;
                        TaldaDor.MkGo.Math.MkRandom MkGoRandom = null;
            MkGoRandom = TaldaDor.MkGo.Math.MkRandom.Create();
            if (params_.randam_distance_x > 0.0f)
            {
                random.x += MkGoRandom.Range(0.0f, (params_.randam_distance_x * 2.0f), false) - params_.randam_distance_x;
            }
            if (params_.randam_distance_z > 0.0f)
            {
                random.z += MkGoRandom.Range(0.0f, (params_.randam_distance_z * 2.0f), false) - params_.randam_distance_z;
            }
            SetMoveTarget(random);
        }

        public void SetMoveTargetPosition()
        {
            MapPlayerCharacter player = GetTarget();
            if (player != null)
            {
                SetMoveTarget(player.transform.position);
            }
        }

        public void SetMoveTargetInit()
        {
            SetMoveTarget(init_position_);
        }

        /// <summary>
        /// Resets lost_time_ before switching so the new state starts its own lost-sight timer, and
        /// records the state name so OnEnable can restart it.
        /// </summary>
        public void ChangeScript(string script_name)
        {
            lost_time_ = 0f;
            SetScript(script_name);
            script_state_ = script_name;
        }

        /// <summary>
        /// Moves along the XZ direction to move_target_ without using the nav mesh. It turns
        /// gradually when within 30 degrees of the target direction and snaps otherwise, then steps
        /// forward by the agent speed times the frame time.
        /// </summary>
        public void UpdateMoveDirect()
        {
            Vector3 direction = move_target_ - transform.position;
            direction.y = 0;
            Quaternion rotation = Quaternion.LookRotation(direction);
            float next_distance = nav_mesh_agent.speed * Time.deltaTime;
            if (Vector3.Angle(transform.forward, direction) < 30.0f)
            {
                transform.rotation = Quaternion.Slerp(transform.rotation, rotation, next_distance);
            }
            else
            {
                transform.rotation = Quaternion.LookRotation(direction);
            }
            transform.position += transform.forward * next_distance;
        }

        /// <summary>
        /// The NavMeshAgent does the path-following; calling this again just refreshes the
        /// destination.
        /// </summary>
        public void UpdateMoveNavMesh()
        {
            nav_mesh_agent.SetDestination(move_target_);
        }

        /// <summary>
        /// Passes the current enemy-to-player distance to map_system_.AddEnemyRaderWave.
        /// </summary>
        public void AddEnemyRaderWave()
        {
            Vector3 enemy_pos = transform.position;
            Vector3 player_pos = GetTarget().transform.position;
            map_system_.AddEnemyRaderWave(Vector3.Distance(enemy_pos, player_pos));
        }

        /// <summary>
        /// Places the enemy hidden at the given spot and starts the delayed reveal. The delay comes
        /// from delay_appear_time_, so if Deactivate has not set it, the reveal happens at once.
        /// </summary>
        public void SetAppear(Vector3 appear_pos, float appear_rot_y)
        {
            transform.position = appear_pos;
            transform.rotation = Quaternion.Euler(0f, appear_rot_y, 0f);
            SetVisible(false);
            StartCoroutine(SetAppearCoroutine());
        }

        /// <summary>
        /// Besides hiding the enemy, stores how long it would need to run to the player plus 0.1 s:
        /// a distance of 10 at run_speed 5 gives 2.1 s, which SetAppearCoroutine waits out.
        /// </summary>
        public override void Deactivate()
        {
            base.Deactivate();
            Transform player_transform = GetTarget().transform;
            float dist = Vector3.Distance(transform.position, player_transform.position);
            delay_appear_time_ = (dist / params_.run_speed) + 0.1f;
        }



        /// <summary>
        /// Arrival tolerance is 1.5 agent radii; with radius 0.5, a point 0.7 away counts as
        /// reached.
        /// </summary>
        private bool IsNearPosition(Vector3 target)
        {
            return Vector3.Distance(transform.position, target) < (nav_mesh_agent.radius * 1.5f);
        }

        /// <summary>
        /// Runs the geometric test from the enemy to the player, then drops any hit that
        /// IsExceptionSarch rules out; the 0/1/2 value is kept so the caller can tell near from
        /// middle.
        /// </summary>
        private int IsInsideOfHalfCapsule(float self_radius, float target_radius, Vector3 height_pos)
        {
            MapPlayerCharacter player = GetTarget();
            if (player == null) { return 0; }
            Vector3 enemy_pos = transform.position;
            Vector3 player_pos = player.transform.position;
            int result = IsInsideOfHalfCapsule(enemy_pos, player_pos, self_radius, target_radius, height_pos);
            if (result != 0 &&  IsExceptionSarch()) { return 0; }
            return result;
        }

        /// <summary>
        /// True only while the map reports the player lurking and the enemy had not found them in
        /// the previous frame, so an enemy that already saw the player keeps tracking them.
        /// </summary>
        private bool IsExceptionSarch()
        {
            MapPlayerCharacter player = GetTarget();
            if (player == null) { return false; }
            if (map_system_.is_lurking_player == true && last_find_result_ == FindPlayer.kFindPlayerNone)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds the script path from the database id and the state name, then registers it with
        /// Lua under enemy_id_, passing the 1-based character index and the Lua wrapper.
        /// </summary>
        void SetScript(string state_name)
        {
            string script_path = "Enemies/" + current_data.id + "/" + state_name;
            MkLua.LuaFuncCallResult result = lua_.CallLuaFunction("SetEnemyCoroutine", script_path, character_index_ + 1, enemy_id_, this_for_lua_);
            CheckCallLuaFunctionResult(result);
        }

        /// <summary>
        /// A failed call logs Lua's last error and disables this component, which stops Update and
        /// so stops all further script updates.
        /// </summary>
        void CheckCallLuaFunctionResult(MkLua.LuaFuncCallResult result)
        {
            bool fail = (result != MkLua.LuaFuncCallResult.OK);
            if (fail)
            {
                Debug.LogError("CallLuaFunction() error : " + lua_.LastErrorText);
                enabled = false;
            }
            else if (!run_lua_)
            {
                run_lua_ = true;
            }
        }
        MapPlayerCharacter GetTarget()
        {

            return map_system_.player_character;
        }

        void GetFaceRenderer()
        {
            Transform face_object = null;
            foreach (Transform child in model_object_.transform)
            {
                if (child.name.Contains("face"))
                {
                    face_object = child;
                    break;
                }
            }
            if (face_object != null)
            {
            }
        }

        /// <summary>
        /// Built once per frame from the current rotation; the left, right and back entries use
        /// sarch_radius and the forward entry uses sarch_distance.
        /// </summary>
        Vector3[] GetSarchAreaDistance()
        {
            if (!get_area_distance_)
            {
                // calc sarch area
                area_distance_[0] = transform.rotation * Vector3.left * params_.sarch_radius;
                area_distance_[1] = transform.rotation * Vector3.right * params_.sarch_radius;
                area_distance_[2] = transform.rotation * Vector3.forward * params_.sarch_distance;
                area_distance_[3] = transform.rotation * Vector3.back * params_.sarch_radius;
                get_area_distance_ = true;
            }
            return area_distance_;
        }

        /// <summary>
        /// Scales the offsets from GetSarchAreaDistance by the attack rates, so the forward entry
        /// becomes sarch_distance times valid_atk_distance_rate.
        /// </summary>
        Vector3[] GetAtkAreaDistance()
        {
            Vector3[] atk_area = GetSarchAreaDistance();
            atk_area[0] *= params_.valid_atk_radius_rate;
            atk_area[1] *= params_.valid_atk_radius_rate;
            atk_area[2] *= params_.valid_atk_distance_rate;
            atk_area[3] *= params_.valid_atk_radius_rate;
            return atk_area;
        }

        /// <summary>
        /// Copies the database row into params_ and seeds the aura flags that Update writes back
        /// into params_ on each active frame.
        /// </summary>
        protected override void SetParams(Haunted.Database.Enemy enemy)
        {
            params_.walk_speed = enemy.walk_speed;
            params_.run_speed = enemy.run_speed;
            params_.sarch_radius = enemy.sarch_radius;
            params_.sarch_distance = enemy.sarch_distance;
            params_.lost_sight_time = enemy.lost_sight_time;
            params_.randam_distance_x = enemy.randam_distance_x;
            params_.randam_distance_z = enemy.randam_distance_z;
            params_.atk_hp = enemy.atk_hp;
            params_.atk_black = enemy.atk_black;
            params_.start_atk_radius_rate = enemy.start_atk_radius_rate;
            params_.valid_atk_radius_rate = enemy.valid_atk_radius_rate;
            params_.valid_atk_distance_rate = enemy.valid_atk_distance_rate;
            params_.valid_atk_time = enemy.valid_atk_time;
            params_.atk_effect = enemy.atk_effect;
            params_.visible_aura = enemy.visible_aura;
            params_.visible_black_aura = enemy.visible_black_aura;
            aura_visible_         = params_.visible_aura;
            black_aura_visible_ = params_.visible_black_aura;
        }

        void UpdateScript()
        {

            MkLua.LuaFuncCallResult result = lua_.CallLuaFunction("UpdateEnemyCoroutine", enemy_id_, Time.deltaTime);
            CheckCallLuaFunctionResult(result);
        }

        /// <summary>
        /// Runs right after UpdateScript on each active, visible frame; with a frame time of 0.02,
        /// fifty frames without the player add 1 second of lost time.
        /// </summary>
        void UpdateTimeCounter()
        {
            if (!IsFindTarget())
            {
                lost_time_ += 1.0f * Time.deltaTime;
            }
            else
            {
                lost_time_ = 0f;
            }
            
            if (reserve_attack_)
            {
                attack_time_ += 1.0f * Time.deltaTime;
            }
            else
            {
                attack_time_ = 0f;
            }
        }

        /// <summary>
        /// Counts the delay down only on frames where IsEnabledActive returns 1, so adventure
        /// scenes and loading pause it. If seal_appear_ becomes true, the enemy is destroyed and
        /// removed from the enemy list instead of appearing. On appearing, it is pushed off the
        /// player and its position becomes init_position_ for later return-home checks.
        /// </summary>
        IEnumerator SetAppearCoroutine()
        {
            float timer = delay_appear_time_;
            Debug.Log("[MapEnemyCharacter] " + name + " delay_appear_time : " + timer);
            while (timer > 0f && !seal_appear_)
            {
                if (IsEnabledActive() == 1) { timer -= 1.0f * Time.deltaTime; }
                yield return 0;
            }

            if (!seal_appear_)
            {
                Debug.Log("[MapEnemyCharacter] " + name + " appear!");
                AdjustPosition(gameObject, GetTarget().transform.position);
                init_position_ = transform.position;
                SetVisible(true);
            }
            else
            {
                Destroy(true);
            }
        }

        /// <summary>
        /// An instance whose name and non-empty unique id match an enemy the map system already
        /// knows destroys itself without touching the enemy list.
        /// </summary>
        void Awake()
        {
            AwakeInit();
            this_for_lua_ = new MapEnemyCharacterForLua(this);
            lua_ = HauntedLua.Instance().lua;
            if (IsExistEnemyList())
            {
                Debug.Log("This [" + name + "] is duplex gameobject! do the destroy.");
                Destroy(false);
            }
        }

        /// <summary>
        /// Runs after base.Start, which loads params and sets enemy_id_. The first script is Idle
        /// if start_idle_ is set, otherwise Chase if chasing_flag is set, otherwise Sarch.
        /// </summary>
        protected override void Start()
        {
            base.Start();

            init_position_ = transform.position;
            SetMoveTargetInit();
            if (start_idle_)
            {
                ChangeScript("Idle");
            }
            else if (chasing_flag)
            {
                ChangeScript("Chase");
            }
            else
            {
                ChangeScript("Sarch");
            }
            
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (run_lua_)
            {
                MkLua.LuaFuncCallResult result = lua_.CallLuaFunction("DeleteEnemyCoroutine", enemy_id_);
                CheckCallLuaFunctionResult(result);
            }
        }

        /// <summary>
        /// Re-registers the script after a disable, and an Attack state restarts as Chase.
        /// script_state_ is empty until the first ChangeScript in Start, so the first enable does
        /// nothing.
        /// </summary>
        void OnEnable()
        {
            if (script_state_ != string.Empty)
            {
                if (script_state_ == "Attack")
                {
                    ChangeScript("Chase");
                }
                else
                {
                    SetScript(script_state_);
                }
            }
        }

        /// <summary>
        /// The script and timers advance only when the game is active and the enemy is visible, but
        /// the caches are cleared on every active frame, so detection is recomputed on each frame's
        /// first query. The clear comes after UpdateScript so Lua sees one result per frame, and
        /// last_find_result_ captures that result before the reset.
        /// </summary>
        protected override void Update()
        {
            base.Update();

            int ret = IsEnabledActive();
            bool forced_move = (ret == 1) ? true : false;
            this.forced_move = forced_move;
            if (forced_move && visible_)
            {
                UpdateScript();
                UpdateTimeCounter();
            }

            if (forced_move)
            {
                params_.visible_aura = aura_visible_;
                params_.visible_black_aura = black_aura_visible_;
                last_find_result_ = find_result_;
                find_result_ = FindPlayer.kFindPlayerInit;
                last_valid_atk_result_ = -1;
                area_distance_[0] = Vector3.zero;
                area_distance_[1] = Vector3.zero;
                area_distance_[2] = Vector3.zero;
                area_distance_[3] = Vector3.zero;
                get_area_distance_ = false;
            }

        }

        /// <summary>
        /// Spawns from the EnemyCharacter prefab and passes the player position so that Create can
        /// push the new enemy off the player.
        /// </summary>
        public static MapEnemyCharacter CreateEnemy(Vector3 position, float angle, int character_index, string unique_id)
        {
            GameObject enemy = null;
            Quaternion rotation = Quaternion.AngleAxis(angle, Vector3.up);
            UnityEngine.Vector3 target_pos = MapSystem.Instance().player_character.transform.position;
            enemy = Create("EnemyCharacter", position, rotation, character_index, unique_id, target_pos);
            return enemy == null ? null : enemy.GetComponent<MapEnemyCharacter>();
        }

        public static MapEnemyCharacter GetEnemy(string object_path)
        {
            GameObject enemy = MapSystem.Instance().FindEnemy(object_path);
            return enemy == null ? null : enemy.GetComponent<MapEnemyCharacter>();
        }

        /// <summary>
        /// Pushes the enemy back along its facing by half the agent radius when it is within one
        /// radius of the player.
        /// </summary>
        private static void AdjustPosition(MapEnemyCharacter enemy)
        {
            Vector3 enemy_pos = enemy.transform.position;
            Vector3 target_pos = enemy.GetTarget().transform.position;
            float radius = enemy.GetComponent<UnityEngine.NavMeshAgent>().radius;
            if (Vector3.Distance(enemy_pos, target_pos) <= radius)
            {
                enemy.transform.position += (enemy.transform.forward * -(radius / 2.0f));
            }
        }

        /* <summary>
         * 半円カプセルに入っているかどうか到達判定処理
         *
         * p 始点の中心座標
         * q ターゲット座標
         * pr 始点の半径
         * qr ターゲットの半径
         * ph 頂点座標
         * 2:線分との到達判定, 1:到達判定, 0:到達していない
         * </summary>
         */
        private static int IsInsideOfHalfCapsule(UnityEngine.Vector3 p, UnityEngine.Vector3 q, float pr, float qr, Vector3 ph)
        {
            // The sphere test runs first, so a player who is both close and on the segment reports
            // 1. Example: pr 2, qr 0.5 and a distance of 2.4 give 1.
            if (Vector3.Distance(p, q) < (pr + qr)) //球体との到達判定
            {
                return 1;
            }
            // The segment runs from p along ph. For the search area, ph is forward times
            // sarch_distance, so this covers a band of half-width pr+qr ahead of the enemy.
            if (IsContactLine(p, p + ph, q, pr + qr))   // 線分との到達判定
            {
                return 2;
            }
            return 0;
        }

        /* <summary>
         * 線分
         * p 線分の一方の中心座標
         * q 線分のもう一方の中心座標
         * b ベクトル
         * br ベクトルの半径
         * </summary>
         */
        private static bool IsContactLine(Vector3 p, Vector3 q, Vector3 b, float br) 
        {
            float t;
            float d_len;
            float d_ab;
            float d_bb;
            float r;
            float res;

            // Both vectors drop y, so the test works in the XZ plane regardless of height.
            Vector3 pq = new Vector3(q.x - p.x, 0.0f, q.z - p.z);
            Vector3 pb = new Vector3(b.x - p.x, 0.0f, b.z - p.z);

            d_ab = InnerProduct(pq, pb);    // 内積
            d_len = InnerProduct(pq, pq);   // ベクトルの長さ
            d_bb = InnerProduct(pb, pb);

            // t is the projection of b onto the segment as a fraction of its length. Example: pq
            // (0,0,10) and pb (1,0,5) give d_ab 50, d_len 100 and t 0.5.
            t = (d_ab / d_len);

            // 線分の延長範囲に外れている場合
            if (t < 0.0f || t > 1.0f)
            {
                return false;
            }
            // res is the squared perpendicular distance: in the example, 26 minus 2500/100 gives
            // 1, so b is within reach when br is greater than 1.
            r = (d_ab * d_ab / d_len);  
            res = (d_bb - r);
            if (res < (br * br)) //　到達判定
            {
                return true;
            }
            return false;
        }

        // X-Z平面のベクトル内積
        private static float InnerProduct(Vector3 a, Vector3 b)
        {
            return a.x * b.x + a.z * b.z;
        }
    }

    /// <summary>
    /// Object handed to Lua as the enemy: its instance methods are the calls scripts make, and the
    /// static *_Lua functions read the wrapper back from the table's this field.
    /// </summary>
    public class MapEnemyCharacterForLua : MapEnemyCharacterForLuaBase
    {
        MapEnemyCharacter enemy_;

        public MapEnemyCharacterForLua(MapEnemyCharacter enemy) 
            : base(enemy)
        {
            enemy_ = enemy;
        }

        //enemy parameter getter(float)
        // Lua側の変数名はLua側の命名規約を利用

        public float walk_speed()
        {
            return enemy_.inspector.walk_speed;
        }

        public float run_speed()
        {
            return enemy_.inspector.run_speed;
        }

        public float sarch_radius()
        {
            return enemy_.inspector.sarch_radius;
        }

        public float sarch_distance()
        {
            return enemy_.inspector.sarch_distance;
        }

        public float lost_sight_time()
        {
            return enemy_.inspector.lost_sight_time;
        }

        public float randam_distance_x()
        {
            return enemy_.inspector.randam_distance_x;
        }

        public float randam_distance_z()
        {
            return enemy_.inspector.randam_distance_z;
        }

        //enemy parameter getter(int)

        public int atk_hp()
        {
            return enemy_.inspector.atk_hp;
        }

        public int atk_black()
        {
            return enemy_.inspector.atk_black;
        }

        //enemy parameter getter(string)
        public string atk_effect()
        {
            return enemy_.inspector.atk_effect;
        }

        public int character_index()
        {
            return enemy_.character_index + 1; /* 1 originで公開する */
        }

        public string unique_id() {
            return enemy_.unique_id;
        }

        //function
        public bool IsFindTarget()
        {
            return enemy_.IsFindTarget();
        }

        public bool IsTargetInAttackArea()
        {
            return enemy_.IsTargetInAttackArea();
        }

        public bool IsTargetInStartAttackArea()
        {
            return enemy_.IsTargetInStartAttackArea();
        }

        public bool IsValidAttackTime()
        {
            return enemy_.IsValidAttackTime();
        }

        public bool IsLostTimeOver()
        {
            return enemy_.IsLostTimeOver();
        }

        public bool IsNearInitPosition()
        {
            return enemy_.IsNearInitPosition();
        }

        public bool IsNearMoveTargetPosition()
        {
            return enemy_.IsNearMoveTargetPosition();
        }

        public bool IsDead()
        {
            return enemy_.dead;
        }

        public void SetMoveTargetRandom()
        {
            enemy_.SetMoveTargetRandom();
        }

        public void SetMoveTargetPosition()
        {
            enemy_.SetMoveTargetPosition();
        }

        public void SetMoveTargetInit()
        {
            enemy_.SetMoveTargetInit();
        }

        /// <summary>
        /// Targets a point ahead of the enemy at a distance equal to the current agent speed.
        /// </summary>
        public void SetMoveTargetForward()
        {
            enemy_.SetMoveTarget(enemy_.transform.position + enemy_.transform.forward * enemy_.nav_mesh_agent.speed);
        }

        /// <summary>
        /// Called from Lua with colon syntax: argument 1 must be the wrapper table, whose this
        /// field holds the C# object, and argument 2 is the position. It returns 0 because it
        /// pushes no results.
        /// </summary>
        [TaldaDor.MkGo.Lua.MkLuaCustomFuncName("SetPosition")]
        [TaldaDor.MkGo.Lua.MkLuaDynamicBind]
        static public int SetPosition_Lua(UniLua.ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("SetMoveTarget is function not static.");
            }
            lua.GetField(1, "this");
            MapEnemyCharacterForLua for_lua = lua.ToObject(-1) as MapEnemyCharacterForLua;
            lua.Pop(1);

            UnityEngine.Vector3 make_onwer_pos = Adventure.Vector3.Get(lua, 2);
            lua.SetTop(0);
            for_lua.enemy_.transform.position = make_onwer_pos;
            return 0;
        }

        /// <summary>
        /// Clears the stack and pushes the enemy's current position as a single result, hence the
        /// return value of 1.
        /// </summary>
        [TaldaDor.MkGo.Lua.MkLuaCustomFuncName("GetPosition")]
        [TaldaDor.MkGo.Lua.MkLuaDynamicBind]
        static public int GetPosition_Lua(UniLua.ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("GetPosition is function not static.");
            }
            lua.GetField(1, "this");
            MapEnemyCharacterForLua for_lua = lua.ToObject(-1) as MapEnemyCharacterForLua;
            lua.SetTop(0);
            Adventure.Vector3.Push(lua, for_lua.enemy_.transform.position);
            return 1;
        }

        /// <summary>
        /// Same as GetPosition, but pushes init_position_, which is the start point or the last
        /// reappearance point.
        /// </summary>
        [TaldaDor.MkGo.Lua.MkLuaCustomFuncName("GetPositionInit")]
        [TaldaDor.MkGo.Lua.MkLuaDynamicBind]
        static public int GetPositionInit_Lua(UniLua.ILuaState lua)
        {
            if (!lua.IsTable(1))
            {
                return lua.L_Error("GetPosition is function not static.");
            }
            lua.GetField(1, "this");
            MapEnemyCharacterForLua for_lua = lua.ToObject(-1) as MapEnemyCharacterForLua;
            lua.SetTop(0);
            Adventure.Vector3.Push(lua, for_lua.enemy_.init_position);
            return 1;
        }

        public void SetMotion(string motion_name, float time)
        {
            enemy_.SetMotion(motion_name, time);
        }

        public void SetMotionParam(string motion_name, bool enable)
        {
            enemy_.SetMotionParam(motion_name, enable);
        }

        /// <summary>
        /// Changes the NavMeshAgent speed, which also sets the step length of UpdateMoveDirect.
        /// </summary>
        public void SetSpeed(float speed)
        {
            enemy_.nav_mesh_agent.speed = speed;
        }

        public void SetDirectionTo(float x, float z)
        {
            enemy_.transform.LookAt(new UnityEngine.Vector3(x, 0.0f, z));
        }

        public void ChangeScript(string script_name)
        {
            enemy_.ChangeScript(script_name);
        }

        public void SetCheseFlag(bool chese)
        {
            enemy_.chasing_flag = chese;
        }

        public void SetAttackFlag(bool attack)
        {
            enemy_.reserve_attack = attack;
        }

        // Lua用モーション補間を利用しない
        public void UpdateMove() {
            enemy_.UpdateMoveDirect();
        }

        // Lua用モーション補間を利用する
        public void UpdateMoveFix()
        {
            enemy_.UpdateMoveNavMesh();
        }

        public void AddEnemyRaderWave()
        {
            enemy_.AddEnemyRaderWave();
        }

        public UnityEngine.GameObject GetGameObject()
        {
            return enemy_ == null ? null : enemy_.gameObject;
        }

        /// <summary>
        /// Marks the enemy dead and hides it; the GameObject itself stays alive.
        /// </summary>
        public void Destroy()
        {
            enemy_.dead = true;
            enemy_.SetVisible(false);
        }

        public static MapEnemyCharacterForLua GetEnemy(string object_name)
        {
            MapEnemyCharacter enemy = MapEnemyCharacter.GetEnemy(object_name);
            return enemy == null ? null : enemy.for_lua;
        }

        /// <summary>
        /// Spawns at the world origin with no rotation, then renames the enemy and parents it under
        /// the map's event group.
        /// </summary>
        public static MapEnemyCharacterForLua CreateEnemy(int character_index, string unique_id)
        {
            MapEnemyCharacter enemy = null;
            enemy = MapEnemyCharacter.CreateEnemy(UnityEngine.Vector3.zero, 0.0f, character_index, unique_id);
            enemy.name = unique_id + "_created_enemy";
            MapSystem.Instance().SetEnemyParent(enemy, "event");
            return enemy.for_lua;
        }
    }
}
