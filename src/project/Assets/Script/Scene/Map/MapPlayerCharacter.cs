/*
 * Controls the player on the map. SetMoveVector turns stick input into a camera-relative movement
 * step, picks a move state, and updates stamina. It forces a rest period when stamina runs out.
 * Update turns the player toward the move direction at a limited rate and publishes the move state
 * for the animator. It also drives the flashlight, which blinks off briefly at low battery and
 * goes out when the battery is empty. The flashlight's enabled flag and battery are stored in
 * shared game data. InitializeImpl must run before Update, because Update reads common_ and
 * flashlight_.
 */
using UnityEngine;
using TaldaDor.MkGo.Lua;
using Haunted;

namespace Scene.Map
{
    public class MapPlayerCharacter : MapCharacterForLua
    {
        /// <summary>
        /// プレイヤーの移動状態
        /// </summary>
        public enum MoveState
        {
            kStop,  // 停止
            kWalk,  // 歩き
            kRun,   // 走り
        }

        /// <summary>
        /// 移動速度
        /// </summary>
        [SerializeField]
        float walk_speed_ = 1;

        /// <summary>
        /// 走り速度
        /// </summary>
        [SerializeField]
        float run_speed_ = 3;

        /// <summary>
        /// 疲労状態の走り速度
        /// </summary>
        [SerializeField]
        float tired_run_speed_ = 2;

        /// <summary>
        /// 最大スタミナ値
        /// </summary>
        [SerializeField]
        float max_stamina_ = 10;

        /// <summary>
        /// 疲労状態突入スタミナ
        /// </summary>
        [SerializeField]
        float tired_stamina_threshold_ = 0.3f;

        /// <summary>
        /// 走りによるスタミナ消費
        /// </summary>
        [SerializeField]
        float run_stamina_cost_ = 10;

        /// <summary>
        /// 停止時のスタミナ回復
        /// </summary>
        [SerializeField]
        float idle_stamina_recover_ = 6.67f;

        /// <summary>
        /// 歩きのスタミナ回復
        /// </summary>
        [SerializeField]
        float walk_stamina_recover_ = 5;

        /// <summary>
        /// スタミナがきれた場合の休憩時間
        /// </summary>
        [SerializeField]
        float stamina_penalty_time_ = 3;

        /// <summary>
        /// キャラクター回転制限値
        /// </summary>
        [SerializeField]
        float rotation_limit_ = 360;

        /// <summary>
        /// 懐中電灯消費時間
        /// </summary>
        [SerializeField]
        float flashlight_cost_ = 0.166f;

        /// <summary>
        /// 懐中電灯点滅を開始するタイミング
        /// </summary>
        [SerializeField]
        float[] flashlight_threshold_ = new float[] {
            10,
            20,
        };

        /// <summary>
        /// 懐中電灯消灯タイミング
        /// </summary>
        [SerializeField]
        float[] flashlight_threshold_deactive_interval_ = new float[] {
            10,
            20,
        };

        /// <summary>
        /// 懐中電灯消灯時間
        /// </summary>
        [SerializeField]
        float[] flashlight_threshold_deactive_time_ = new float[] {
             0.5f,
             0.5f,
        };

        /// <summary>
        /// 懐中電灯の回転角
        /// </summary>
        [SerializeField]
        float flashlight_rotation_angle_ = 30;

        /// <summary>
        /// 仮想的なキャラクター半径 
        /// (懐中電灯をあてると大きくなる)
        /// </summary>
        [SerializeField]
        float check_radius_ = 0.5f;

        /// <summary>
        /// 懐中電灯を当てると厳密なキャラクター半径の何倍になるか
        /// </summary>
        [SerializeField]
        float light_on_rate_ = 2.5f;

        /// <summary>
        /// 懐中電灯プレハブ定義
        /// </summary>
        [SerializeField]
        GameObject[] flashlight_prefabs_ = new GameObject[0];

        /// <summary>
        /// 懐中電灯を持たせる手のhierarchy上のパス
        /// </summary>
        [SerializeField]
        string hand_hierarchy_path_ = string.Empty;

        /// <summary>
        /// 共通データ
        /// </summary>
        Common common_;

        /// <summary>
        /// 現在の移動状態
        /// </summary>
        MoveState move_state_;

        /// <summary>
        /// 前フレームの移動状態
        /// </summary>
        MoveState last_move_state_;

        /// <summary>
        /// スタミナ値
        /// </summary>
        float stamina_;

        /// <summary>
        /// スタミナ切れによる休憩タイマー
        /// </summary>
        float stamina_penalty_timer_;

        /// <summary>
        /// 走りを禁止する
        /// </summary>
        bool prohibit_run_;

        /// <summary>
        /// ターゲットのビュー
        /// </summary>
        Camera target_camera_;

        /// <summary>
        /// ターゲットのtransform
        /// </summary>
        Transform target_camera_transform_;

        /// <summary>
        /// 懐中電灯のオブジェクト
        /// </summary>
        GameObject flashlight_object_;

        /// <summary>
        /// 懐中電灯
        /// </summary>
        [SerializeField]
        Light flashlight_;

        /// <summary>
        /// 懐中電灯のデフォルトの回転値
        /// </summary>
        Quaternion flashlight_default_rotation_ = Quaternion.identity;

        /// <summary>
        /// 懐中電灯の親オブジェクト
        /// </summary>
        [SerializeField]
        GameObject flashlight_object_root_;

        /// <summary>
        /// 懐中電灯の消灯間隔タイマー
        /// </summary>
        float flashlight_deactive_interval_timer_ = 0;

        /// <summary>
        /// 懐中電灯の消灯タイマー
        /// </summary>
        float flashlight_deactive_timer_ = 0;

        //==============================================================================
        // プロパティ
        //==============================================================================

        public MoveState move_state
        {
            // Returns the state from the previous frame. Update copies move_state_ here and then
            // resets it to kStop, so this reports what SetMoveVector chose before the last Update.
            get { return last_move_state_; }            
        }

        public bool prohibit_run
        {
            // There is only a setter. SetMoveVector reads the flag and downgrades a run request to
            // a walk.
            set
            {
                prohibit_run_ = value;
            }
        }

        /// <summary>
        /// スタミナ値
        /// </summary>
        public float stamina
        {
            get { return stamina_; }
            // Clamped to the range 0 to max_stamina_. With a maximum of 10, setting 12 stores 10
            // and setting -1 stores 0.
            set { stamina_ = Mathf.Clamp(value, 0, max_stamina_); }
        }

        /// <summary>
        /// 最大スタミナ値
        /// </summary>
        public float max_stamina
        {
            get { return max_stamina_; }
        }

        public float stamina_penalty_timer
        {
            get { return stamina_penalty_timer_; }
            // Not clamped. A positive value starts the rest period in SetMoveVector, which blocks
            // stamina changes until it counts down.
            set { stamina_penalty_timer_ = value; }
        }
        
        /// <summary>
        /// 疲労状態かどうか
        /// </summary>
        public bool is_tired
        {
            // With the defaults of 10 maximum and a 0.3 threshold, the player is tired at 3
            // stamina or less.
            get { return stamina_ / max_stamina_ <= tired_stamina_threshold_; }
        }

        /// <summary>
        /// 懐中電灯が使える
        /// </summary>
        public bool flashlight_enable
        {
            get
            {
                // Stored in shared game data, not on this component, so Update and other code read
                // the same flag.
                return common_.game_data.flashlight_enable;
            }
            set
            {
                common_.game_data.flashlight_enable = value;
            }
        }

        /// <summary>
        /// ダメージ判定に使う径
        /// (懐中電灯をあてると拡張される)
        /// </summary>
        public float check_radius
        {
            // Grows while the flashlight light is active. With the defaults, 0.5 becomes 1.25. It
            // follows the SetActive call at the end of Update.
            get { return flashlight_.gameObject.activeSelf ? check_radius_ * light_on_rate_ : check_radius_; }
        }

        //==============================================================================
        // 関数
        //==============================================================================
        protected override void Start()
        {
            base.Start();
        }

        protected override void Update()
        {

            bool is_rot = false;
            Quaternion new_rot = Quaternion.identity;

            // No turning happens while an adventure script is running.
            if (!Adventure.AdventureSystem.Instance().is_running)
            {
                // 移動ベクトルから移動方向の回転値を作る
                if (move_vector.sqrMagnitude > 0)
                {
                    // 最大「rotation_limit_」度(角度/秒)ずつ回転させる
                    float rot_deg = rotation_limit_ * Time.deltaTime;

                    // The turn per frame is limited to rotation_limit_ multiplied by
                    // Time.deltaTime. At 360 degrees per second and 60 fps that is 6 degrees, so a
                    // target 90 degrees away is Slerped 6/90 of the way.
                    Quaternion rot0 = transform.rotation;
                    Quaternion rot1 = Quaternion.LookRotation(move_vector);

                    float dist_deg = Quaternion.Angle(rot0, rot1);
                    // When the target is within the limit, no rotation is stored and this method
                    // leaves the rotation as it is.
                    if (dist_deg > rot_deg)
                    {
                        is_rot = true;
                        new_rot = Quaternion.Slerp(rot0, rot1, rot_deg / dist_deg);
                    }
                }
            }

            // The turn is computed before base.Update and applied after it, so it replaces any
            // rotation base.Update set this frame.
            base.Update();

            if (is_rot)
            {
                transform.rotation = new_rot;
            }
            // Passes this frame's state to the move_state property and resets it. If SetMoveVector
            // is not called before the next Update, the player reads as stopped.
            last_move_state_ = move_state_;
            move_state_ = MoveState.kStop;

            bool flash_light_active = false;

            //==========================================================================
            // 懐中電灯
            GameData game_data=common_.game_data;
            // Read into a local so the adventure override below does not change the stored
            // battery.
            float flashlight_battery = game_data.flashlight_battery;

            if( Adventure.AdventureSystem.Instance().is_running )
            {
                // While an adventure script runs, the blink logic treats the battery as full, so
                // the light does not blink.
                flashlight_battery=Constants.kMaxFlashlightBattery;
            }

            if (game_data.flashlight_enable)
            {
                // An empty battery turns the shared flag off. flash_light_active stays false, so
                // the light goes out this frame.
                if (flashlight_battery <= 0)
                {
                    game_data.flashlight_enable = false;
                }
                else
                {
                    // Finds the first threshold above the battery. With the default {10, 20}, a
                    // battery of 5 gives index 0, 15 gives index 1, and 25 gives -1. The
                    // thresholds are expected in ascending order.
                    int index = -1;
                    for (int i = 0; i < flashlight_threshold_.Length; i++)
                    {
                        if (flashlight_threshold_[i] > flashlight_battery)
                        {
                            index = i;
                            break;
                        }
                    }

                    if (index >= 0)
                    {
                        // When the interval ends, both timers reload. With index 1 the light turns
                        // off for 0.5 seconds, and the next reload comes about 20 seconds later.
                        if (flashlight_deactive_interval_timer_ <= 0)
                        {
                            flashlight_deactive_interval_timer_ = flashlight_threshold_deactive_interval_[index];
                            flashlight_deactive_timer_ = flashlight_threshold_deactive_time_[index];
                        }
                        else
                        {
                            flashlight_deactive_interval_timer_ -= Time.deltaTime;
                            flashlight_deactive_timer_ -= Time.deltaTime;

                            // The off timer stops at 0, so the light stays on for the rest of the
                            // interval.
                            if (flashlight_deactive_timer_ < 0)
                            {
                                flashlight_deactive_timer_ = 0;
                            }
                        }
                    }
                    else
                    {
                        // Above every threshold the timers are cleared, so the light stays on
                        // steadily.
                        flashlight_deactive_interval_timer_ = 0;
                        flashlight_deactive_timer_ = 0;
                    }

                    // The light is on only after the off timer has run out, so it is off on the
                    // frame the timers reload.
                    flash_light_active = flashlight_deactive_timer_ <= 0;
                }
            }

            // This also switches check_radius between its two values.
            flashlight_.gameObject.SetActive(flash_light_active);

            if (model_object_ != null)
            {
                // The held flashlight model is shown only when a model exists and the flashlight
                // is enabled. The flag may have just been cleared above.
                flashlight_object_root_.SetActive(flashlight_enable);
            }
        }

        /// <summary>
        /// Drains the battery by flashlight_cost_ per second, so each call uses one frame's worth.
        /// At the default cost, that is about 10 units per minute. Nothing is drained while the
        /// flashlight is disabled or when flashlight_no_cost is true.
        /// </summary>
        public void FlashlightBatteryUpdate(bool flashlight_no_cost)
        {
            GameData game_data = common_.game_data;

            if (game_data.flashlight_enable && !flashlight_no_cost)
            {
                game_data.flashlight_battery -= flashlight_cost_ * Time.deltaTime;
            }
        }

        protected override void OnDestroy()
        {
            // Clears the camera and model references after the base cleanup.
            base.OnDestroy();
            target_camera_ = null;
            target_camera_transform_ = null;

            model_object_ = null;
        }

        protected override void InitializeImpl()
        {
            base.InitializeImpl();
            // common_ must be assigned here before Update or the flashlight_enable property use
            // it.
            common_ = Common.Instance();

            stamina_ = max_stamina_;

            // Recorded once, and SetFlashlightRotation always composes on top of this value.
            flashlight_default_rotation_ = flashlight_.transform.localRotation;

            // Spawns the "light_01" prefab when flashlight_prefabs_ has one with that name.
            SetFlashlightObject("light_01");
        }

        public override void SetModelObject(string model_name, float model_scale, RuntimeAnimatorController animator_controller)
        {
            // Before the model is replaced, the flashlight root is moved back under this object
            // and hidden, so it does not stay in the old model's hierarchy.
            if (model_object_ != null)
            {
                flashlight_object_root_.transform.parent = transform;
                flashlight_object_root_.SetActive(false);
            }
            base.SetModelObject(model_name, model_scale, animator_controller);

            if (model_object_ != null)
            {
                // Each new model gets a new MapPlayerCharacterAnimator, which reads movement and
                // flashlight state from this object.
                MapPlayerCharacterAnimator animator = model_object_.AddComponent<MapPlayerCharacterAnimator>();

                animator.player_character = this;
                character_animator_ = animator;

                Transform hand = ScriptHelper.GetChildTransform(model_object_.transform, hand_hierarchy_path_);

                // If the hand path is not found, the flashlight root stays under this object and
                // hidden.
                if (hand)
                {
                    Transform t = flashlight_object_root_.transform;
                    t.parent = hand;
                    // Zeroes the local offset so the flashlight sits exactly at the hand bone.
                    t.localPosition = Vector3.zero;
                    t.localRotation = Quaternion.identity;
                    flashlight_object_root_.SetActive(true);
                }
            }
        }

        /// <summary>
        /// フラッシュライトOBJの設定
        /// </summary>
        public void SetFlashlightObject(string name)
        {
            // Only one flashlight object exists at a time, so the previous one is destroyed first.
            if (flashlight_object_ != null)
            {
                Destroy(flashlight_object_);
                flashlight_object_ = null;
            }

            GameObject prefab = null;
            foreach (GameObject obj in flashlight_prefabs_)
            {
                // Uses the first prefab with exactly this name. If none matches, no flashlight
                // object is left.
                if (obj.name == name)
                {
                    prefab = obj;
                    break;
                }
            }

            if (prefab != null)
            {
                flashlight_object_ = Instantiate(prefab) as GameObject;
                Transform t = flashlight_object_.transform;
                // Placed under the flashlight root, so it follows the root to the hand in
                // SetModelObject.
                t.parent = flashlight_object_root_.transform;
                t.localPosition = Vector3.zero;
                t.localRotation = Quaternion.identity;
            }
        }

        /// <summary>
        /// 移動の起点となるカメラを指定する
        /// </summary>
        /// <param name="target">Target.</param>
        public void SetCamera(Camera target)
        {
            // SetMoveVector does nothing until a camera is set, and passing null turns movement
            // handling off again.
            target_camera_ = target;
            if (target_camera_ != null)
            {
                target_camera_transform_ = target_camera_.transform;
            }
            else
            {
                target_camera_transform_ = null;
            }
        }

        /// <summary>
        /// 移動ベクトルを設定する
        /// </summary>
        /// <param name="input">Input.</param>
        /// <param name="run">If set to <c>true</c> run.</param>
        public void SetMoveVector(Vector2 input, bool run)
        {
            if (target_camera_transform_ == null)
            {
                // Without a camera, move_vector, move_state_ and stamina all keep their previous
                // values.
                return;
            }

            // 走りを禁止する
            if (prohibit_run_)
            {
                run = false;
            }

            float vector_speed = 0;

            // With no stamina, as during a rest period, the state stays kStop and the speed stays
            // 0, so the player cannot move.
            move_state_ = MoveState.kStop;
            if (stamina_ > 0)
            {
                if ((input.x != 0) || (input.y != 0))
                {
                    vector_speed = walk_speed_;
                    move_state_ = MoveState.kWalk;
                    if (run)
                    {
                        // While tired, running uses the slower speed. With the defaults that is 2
                        // instead of 3.
                        vector_speed = is_tired ? tired_run_speed_ : run_speed_;
                        move_state_ = MoveState.kRun;
                    }
                }
            }

            Vector3 vec = Vector3.zero;
            
            Vector3 forward = target_camera_transform_.forward;
            // The camera forward is flattened onto the ground plane and normalized, so camera
            // pitch does not change the speed.
            forward.y = 0;
            float len = forward.magnitude;
            if( len > 0 )
            {
                forward /= len;
                // Rotates the input into the camera's frame. With forward (0,0,1), this gives (x,
                // 0, -y), so an input of (0,-1) moves along the camera's forward direction.
                vec = new Vector3(
                    forward.z * input.x + forward.x * -input.y,
                    0,
                    -forward.x * input.x + forward.z * -input.y);
            }
            else
            {
                // When the camera looks straight up or down, its flattened forward has zero
                // length, and the fixed world mapping used for forward (0,0,1) is applied instead.
                vec = new Vector3(input.x, 0, -input.y);
            }

            // This is a displacement for one frame, not a velocity. Input magnitude scales it too.
            // Walking at 1 with full input at 60 fps moves about 0.017 units.
            move_vector = vec * (vector_speed * Time.deltaTime);

            // スタミナによって停止か？
            if (stamina_penalty_timer_ <= 0)
            {
                // スタミナ値を更新する
                switch (move_state_)
                {
                    // Resting and walking restore stamina, and running drains it, all through the
                    // clamping setter. With the defaults, running empties full stamina in one
                    // second.
                    case MoveState.kStop:
                        stamina += idle_stamina_recover_ * Time.deltaTime;
                        break;
                    case MoveState.kWalk:
                        stamina += walk_stamina_recover_ * Time.deltaTime;
                        break;
                    case MoveState.kRun:
                        stamina -= run_stamina_cost_ * Time.deltaTime;
                        break;
                }
                // スタミナが枯渇したか?
                if (stamina_ <= 0)
                {
                    // Running out of stamina starts a 3-second rest. During the rest, stamina
                    // stays at 0, so every input produces kStop.
                    stamina_penalty_timer_ = stamina_penalty_time_;
                }
            }
            else
            {
                // スタミナ回復中
                stamina_penalty_timer_ -= Time.deltaTime;
                // When the rest ends, stamina returns to the maximum in one step instead of
                // refilling gradually.
                if (stamina_penalty_timer_ <= 0)
                {
                    stamina_penalty_timer_ = 0;
                    stamina_ = max_stamina_;
                }
            }
        }
        
        /// <summary>
        /// 懐中電灯の回転指示
        /// </summary>
        /// <param name="input">Input.</param>
        public void SetFlashlightRotation(Vector2 input)
        {
			// input.y pitches and input.x yaws, each by up to 30 degrees. For example, (1,0) turns
			// the light 30 degrees sideways from its default direction.
			Quaternion rot = Quaternion.Euler (input.y * flashlight_rotation_angle_, input.x * flashlight_rotation_angle_, 0);
			flashlight_.transform.localRotation = flashlight_default_rotation_ * rot;
        }
    }
}
