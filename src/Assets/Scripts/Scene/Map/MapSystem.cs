/*
 * Singleton map controller that lives across scene loads and runs the player, enemies, triggers,
 * doors and on-screen effects of whichever map scene is loaded. Instance() builds it from a prefab
 * and calls Initialize once, which creates the player character and the enemy group roots. Each
 * map scene then calls Activate when it starts and Deactivate when it ends; Activate gathers that
 * scene's doors and chapter event prefab and places the player. Between those two calls, Update
 * turns controller input into movement, flashlight, character switching, trigger checks, the
 * Circle target search, the menu and the message log. Save data, trigger flags and the one-shot
 * flags such as flag_not_map_transitions_ carry state from one scene to the next.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Scene.Map
{
public class MapSystem : MonoBehaviour
{
	// 部屋ドア
	public List<MapDoor> map_door_list {
		get { return map_door_list_; }
	}
	private List<MapDoor> map_door_list_ = new List<MapDoor>();
	// オブジェクトターゲット
	public List<MapObjectTargetBase> object_target_list {
		get { return object_target_list_; }
	}
	private List<MapObjectTargetBase> object_target_list_ = new List<MapObjectTargetBase>();
	// オブジェクトトリガー
	public List<MapObjectTriggerBase> object_trigger_list {
		get { return object_trigger_list_; }
	}
	private List<MapObjectTriggerBase> object_trigger_list_ = new List<MapObjectTriggerBase>();
	string save_trigger_flag_scene_name_ = string.Empty;
	/// <summary>
	/// One trigger's saved state; both path_ (full hierarchy path) and position_ must match on
	/// restore, so two triggers with the same path are told apart by position.
	/// </summary>
	public struct MapObjectTriggerFlag
	{
		public string path_;
		public Vector3 position_;
		public bool flag_;
	}
	public List<MapObjectTriggerFlag> trigger_flag_list {
		get { return trigger_flag_list_; }
	}
	/// <summary>
	/// Replaced with a new list by ClearTriggerFlag, so a reference taken earlier through
	/// trigger_flag_list keeps the old entries.
	/// </summary>
	private List<MapObjectTriggerFlag> trigger_flag_list_ = new List<MapObjectTriggerFlag>();
	// ゲームオブジェクトレーダーターゲット
	public List<MapObjectRadarTarget> object_rader_target_list {
		get { return object_rader_target_list_; }
	}
	private List<MapObjectRadarTarget> object_rader_target_list_ = new List<MapObjectRadarTarget>();
	// カメラ遮蔽物
	public List<MapCameraObstructureBase> camera_obstructure_list {
		get { return camera_obstructure_list_; }
	}
	private List<MapCameraObstructureBase> camera_obstructure_list_ = new List<MapCameraObstructureBase>();

// 敵
	public List<MapEnemyCharacterBase> all_enemies_list {
		get { return all_enemies_list_; }
	}
	private List<MapEnemyCharacterBase> all_enemies_list_ = new List<MapEnemyCharacterBase>();

	// テキストウィンドウ
	[SerializeField]
	private MapNameWindow map_name_window_ = null;
	// 血染め表示クラス
	[SerializeField]
	private MapDispBlood map_disp_blood_ = null;
	// ノイズ
	[SerializeField]
	private MapDispNoise map_disp_noise_ = null;
	// レーダー
	[SerializeField]
	private MapEnemyRadar map_enemy_rader_ = null;
	// 懐中電灯の残量表示クラス
	[SerializeField]
	private MapFlashlightBatteryMessage map_flashlight_battery_message_ = null;
	// スタミナゲージ
	[SerializeField]
	private MapStaminaGauge map_stamina_gauge_ = null;
	// プレイヤーの初期座標
	private Vector3 player_character_first_position_ = Vector3.zero;
	// プレイヤーの初期回転角
	private float player_character_first_rotation_y_ = 0.0f;
	// プレイヤーの座標を変更したかどうか
	public bool player_character_first_position_setted {
		get { return player_character_first_position_setted_; }  
	}  
	// 初期座標が設定されているか
	private bool player_character_first_position_setted_ = false;
	// このシーンから別の部屋に移動したときに、部屋移動によるシーンの再読み込みをさせないためのフラグ
	private bool flag_not_map_transitions_ = false;
	public bool flag_not_map_transitions {
		get { return flag_not_map_transitions_; }
		set { flag_not_map_transitions_ = value; }
	}
	// 初期化済みかどうか
	private bool initialized_ = false;
	// 共通クラスへの参照
	private Common common_ = null;
	// バイタボタン入力クラス
	private VitaButtonInput vita_button_input_ = null;
	// セーブロードコントローラ
	private SaveLoadController save_load_controller_ = null;
	// マップカメラデフォルト設定への参照
	private MapCameraDefaultSetting map_camera_default_setting_ = null;
	[SerializeField]
	private Shader map_character_alpha_depth_shader_ = null;
	[SerializeField]
	private Shader map_character_alpha_color_shader_ = null;
	private MapPlayerCharacter player_character_ = null;
	[SerializeField]
	private Vector2[] map_character_face_uv_offsets_ = new Vector2[]{};
	public Vector2[] map_character_face_uv_offsets {
		get { return map_character_face_uv_offsets_; }
	}
	public Shader map_character_alpha_depth_shader {
		get { return map_character_alpha_depth_shader_; }
	}
	public Shader map_character_alpha_color_shader {
		get { return map_character_alpha_color_shader_; }
	}
	public bool is_lurking_player {
		get { return is_lurking_player_; }
		set { is_lurking_player_ = value; }
	}
	public bool prohibit_change_character {
		set { prohibit_change_character_ = value; }
	}
	public bool prohibit_open_menu {
		set { prohibit_open_menu_ = value; }
	}
	public bool prohibit_player_update {
		set { prohibit_player_update_ = value; }
	}
	public bool flashlight_no_cost {
		set { flashlight_no_cost_ = value; }
	}

	// プレイヤーキャラクター
	public MapPlayerCharacter player_character {
		get { return player_character_; }
	}

    private static MapSystem instance_ = null;
    /// <summary>
    /// Loads the prefab and keeps it inactive and alive across scene loads, then runs Initialize.
    /// Start destroys any MapSystem that did not go through Initialize, so only the instance built
    /// here stays in use.
    /// </summary>
    public static MapSystem Instance() {
        if (instance_ == null) {
            GameObject prefab = Resources.Load("Prefabs/MapSystem") as GameObject;
            GameObject instance = Instantiate(prefab) as GameObject;
            instance.name = prefab.name;
            instance.SetActive(false);
            Object.DontDestroyOnLoad(instance);
            instance_ = instance.GetComponent<MapSystem>();
            instance_.Initialize();
        }
        return instance_;
    }

	// 外部から途中で敵を呼び込むかどうか
	public bool seal_enemy_character_across_scene_to_player {
		get { return seal_enemy_character_across_scene_to_player_; }
		set { seal_enemy_character_across_scene_to_player_ = value; }
	}

	private bool seal_enemy_character_across_scene_to_player_ = false;
	
	// 保存されたマップシーンをロード
    public void LoadMapLevel() {
		// Does nothing when no scene name has been saved. Otherwise it queues the saved pose for
		// Activate, hides the room-name window and sets flag_not_map_transitions_ so that Activate
		// restores running enemies instead of treating this as a room change.
		Haunted.GameData game_data = common_.game_data;
		if (game_data.map_scene_name != null && game_data.map_scene_name.Length > 0) {
			SetPlayerCharacterFirstPosition(game_data.player_position, game_data.player_rotation_y);
			skip_map_name_window_action_ = true;
			flag_not_map_transitions_ = true;
			common_.LoadLevel(game_data.map_scene_name);
		}
	}

	// プレイヤーキャラクターの初期座標を設定
	public void SetPlayerCharacterFirstPosition(Vector3 position, float rotation_y) {
		// Activate reads this pose and then resets it. MapSystemCaller sets its own default only
		// while player_character_first_position_setted is false.
		player_character_first_position_ = position;
		player_character_first_rotation_y_ = rotation_y;
		player_character_first_position_setted_ = true;
	}

	// 操作キャラクターを変更
	public void ChangePlayerCharacter(int index) {
		Haunted.GameData game_data = common_.game_data;
		game_data.current_character_index = index;
		RefreshPlayerCharacter();
	}

	// プレイヤーキャラクターを再取得する
	public void RefreshPlayerCharacter() {
		Haunted.GameData game_data = common_.game_data;
		// A negative index with characters present is reset to 0. With no characters the index
		// stays negative, character stays null, and SetCharacterModel gets an empty model name and
		// scale 1.
		if (game_data.character_count > 0 && game_data.current_character_index < 0) {
			game_data.current_character_index = 0;
		}
		Haunted.Character character = null;
		if (game_data.current_character_index >= 0) {
			character = game_data.characters[game_data.current_character_index];
		}
		SetCharacterModel(player_character_, character);
	}

	// 敵キャラクターを再取得する
	public void RefreshEnemyCharacter(MapEnemyCharacterBase enemy) {
		// The model is refreshed only when character_index falls inside the enemy database;
		// otherwise the enemy keeps its current model.
		if (enemy.character_index < Haunted.Database.Enemy.ReadDatabase().Length)
		{
			SetCharacterModel(enemy, enemy.current_data);
		}
	}

	// 血染め表示のオンオフを切り替えます
	public void SetDispBloodActive(bool active) {
		Debug.Log("SetDispBloodActive " + active);
		map_disp_blood_.SetActive(active);
	}

	// ノイズ表示のオンオフを切り替えます
	public void SetDispNoiseActive(bool active) {
		Debug.Log("SetDispNoiseActive " + active);
		map_disp_noise_.SetActive(active);
	}

	// 初期化
	private void Initialize() {
		// Order matters: both script events are subscribed before anything else can start a
		// script. The player object must exist before RefreshPlayerCharacter sets its model. The
		// starting character is added before that refresh so that the index check there has a
		// character to fall back to.
		initialized_ = true;
		common_ = Common.Instance();
		vita_button_input_ = VitaButtonInput.Instance();
		Adventure.AdventureSystem adventrue_system = Adventure.AdventureSystem.Instance();
		// 進行用ゾーンからのスクリプトスタート通知
		adventrue_system.script_start_event += OnScriptStart;
		// 進行用ゾーンのスクリプトが終わるとセーブする
		adventrue_system.script_end_event += OnScriptEnd;
		adventrue_system_ = adventrue_system;
		save_load_controller_ = SaveLoadController.Instance();
		map_camera_default_setting_ = Resources.Load("ScriptableObject/MapCameraDefaultSetting", typeof(MapCameraDefaultSetting)) as MapCameraDefaultSetting;
		map_name_window_.Initialize();
		CreatePlayerCharacterObject();
		CreateEnemyCharactersObjectRoot();
		// あゆみで始める
		common_.game_data.AddCharacter("ayumi");
		// マップからゲームスタートの場合にもオペレーターに逸脱した値が入っていたときにこれで訂正される
		RefreshPlayerCharacter();
	}
	void Start() {
		// A MapSystem that reaches Start without Initialize was not made by Instance(); it removes
		// itself so it cannot run Update with null references.
		if (!initialized_) {
			this.enabled = false;
			Destroy(this);
		}
	}

	void OnDestroy() {
		DestroyPlayerCharacterObject();
		DestroyEnemyCharacters();
		common_ = null;
		vita_button_input_ = null;
		map_camera_default_setting_ = null;
		// Unsubscribes from the script events so the adventure system does not keep calling into a
		// destroyed component.
		if (adventrue_system_ != null) {
			adventrue_system_.script_start_event -= OnScriptStart;
			adventrue_system_.script_end_event -= OnScriptEnd;
		}
		adventrue_system_ = null;
	}

	// プレイヤーキャラクターを生成する
	private void CreatePlayerCharacterObject() {
		Object prefab = Resources.Load("Prefabs/PlayerCharacter");
		// The player is a child of this object, so its active state in the hierarchy follows
		// MapSystem. It stays inactive until Activate turns it on. The stamina gauge gets the
		// reference before Initialize runs.
		GameObject go = Instantiate(prefab) as GameObject;
		go.name = prefab.name;
		go.transform.parent = this.transform;
		player_character_ = go.GetComponent<MapPlayerCharacter>();
		map_stamina_gauge_.player_character = player_character_;
		player_character_.Initialize();
		player_character_.gameObject.SetActive(false);
		player_character_.nav_mesh_agent.enabled = true;
	}

	// プレイヤーキャラクターを破棄する
	private void DestroyPlayerCharacterObject() {
		if (player_character_ != null) {
			Destroy(player_character_.gameObject);
			player_character_ = null;
		}
	}
	
#region Update

	bool is_last_frame_adventure_running_ = false;
	/// <summary>
	/// Counts down in Update. OnScriptEnd sets it to map_object_target_cool_time_ (0.5 s by
	/// default), and the Circle search waits until it reaches 0 or below.
	/// </summary>
	float map_object_target_cool_timer_ = 0.0f;
	[SerializeField]
	float map_object_target_cool_time_ = 0.5f;
	[SerializeField]
	string flashlight_battery_off_message_ = "endless battery : OFF";
	[SerializeField]
	string flashlight_battery_on_message_ = "endless battery : ON";

	void Update() {
		if (map_object_target_cool_timer_ > 0.0f) {
			map_object_target_cool_timer_ -= Time.deltaTime;
		}

		// Any one of the five conditions below blocks player input for this frame.
		// UpdatePlayerCharacter still runs so that forced_move is updated and the player is
		// stopped while an adventure runs.
		bool is_player_update = true;
		// レベルロード中は更れない
		if (common_.is_level_loading) {
			is_player_update = false;
		}
		// アドベンチャー中はプレイヤーを操作できない
		if (adventrue_system_.is_running) {
			is_player_update = false;
		}
		// メッセージ表示ログ中はプレイヤーを操作できない
		if (adventrue_system_.message_log.activeSelf) {
			is_player_update = false;
		}
		// セーブロードコントローラがビジー中は操作できない
		if (save_load_controller_.IsBusy()) {
			is_player_update = false;
		}
		
		if (prohibit_player_update_) {
			is_player_update = false;
		}
		UpdatePlayerCharacter(is_player_update);
		// Recorded after the player update, so on the frame right after a script ends the Circle
		// check still sees true and ignores the press.
		is_last_frame_adventure_running_ = adventrue_system_.is_running;
	}

	private void UpdatePlayerCharacter(bool update) {
		if (player_character_ == null) {
			return;
		}
		player_character_.forced_move = update;
		if (update == false) {
			return;
		}
		// While lurking, movement, character switching, the flashlight and triggers are skipped,
		// but the Circle search below still runs.
		if (is_lurking_player == false) {
			// 左右キーを優先する
			Vector2 move_vector = new Vector2();
			if ((vita_button_input_.button & (VitaButtonInput.ButtonFlag.kLeft | VitaButtonInput.ButtonFlag.kUp | VitaButtonInput.ButtonFlag.kRight | VitaButtonInput.ButtonFlag.kDown)) != 0) {
				// 縦と横が左右上下キーで押せないようにする
				bool left  = vita_button_input_.IsButton(VitaButtonInput.ButtonFlag.kLeft);
				bool right = vita_button_input_.IsButton(VitaButtonInput.ButtonFlag.kRight);
				bool up    = vita_button_input_.IsButton(VitaButtonInput.ButtonFlag.kUp);
				bool down  = vita_button_input_.IsButton(VitaButtonInput.ButtonFlag.kDown);
				// Opposite keys cancel each other: Left+Right gives 0 on x. Left+Up gives (-1,-1),
				// with sqrMagnitude 2, which is normalized below to about (-0.707,-0.707) so that
				// diagonals are not faster. Stick input of length up to 1 passes through
				// unchanged.
				move_vector.Set((left ^ right) ? (left ? -1.0f :  1.0f) : 0.0f,
				                (up   ^  down) ? (  up ? -1.0f :  1.0f) : 0.0f);
			} else {
				move_vector = vita_button_input_.left_stick;
			}
			if (move_vector.sqrMagnitude > 1.0f) {
				move_vector.Normalize();	
			}
			player_character_.SetMoveVector(move_vector, vita_button_input_.IsButton(VitaButtonInput.ButtonFlag.kCross));
			// Rボタンで操作キャラクター変更
			if (!prohibit_change_character_ && vita_button_input_.IsButtonDown(VitaButtonInput.ButtonFlag.kRightShoulder)) {
				Haunted.GameData game_data = common_.game_data;
				// Cycles with wrap-around: with 3 characters, index 2 becomes 3 and then wraps to
				// 0. With fewer than 2 characters the press does nothing.
				if (game_data.character_count >= 2) {
					int index = game_data.current_character_index;
					// 次の操作キャラクターへ
					index++;
					if (index >= game_data.character_count) {
						index = 0;
					}
					// 次のキャラクターへ
					ChangePlayerCharacter(index);
				}
			}
			// Lボタンで懐中電灯ONOFF
			if (vita_button_input_.IsButtonDown(VitaButtonInput.ButtonFlag.kLeftShoulder)) {
				// Turning off works whenever the light is on. Turning on needs battery above 0, so
				// with an empty battery the press leaves the light off.
				bool enable = !player_character_.flashlight_enable && common_.game_data.flashlight_battery > 0; 
				player_character_.flashlight_enable = enable;
				if (enable) {
					HauntedLua.Instance().lua.CallLuaFunction("SetAdvFlag", "light", true);
				}
			}

			// Select toggles the no-cost flashlight mode and shows the matching message. The flag
			// is passed to FlashlightBatteryUpdate each frame.
			if (vita_button_input_.IsButtonDown(VitaButtonInput.ButtonFlag.kSelect)) {
				flashlight_no_cost_ = !flashlight_no_cost_;
				map_flashlight_battery_message_.SetMessage(flashlight_no_cost_ ? flashlight_battery_on_message_ : flashlight_battery_off_message_);
			}

			// 懐中電灯の電池を減らす
			player_character_.FlashlightBatteryUpdate(flashlight_no_cost_);

			// プレイヤーキャラクターの懐中電灯の向きを変える
			player_character_.SetFlashlightRotation(vita_button_input_.right_stick);
			// プレイヤーキャラクターのトリガー起動チェック
			Vector3 player_position = player_character_.transform.position;
			foreach (MapObjectTriggerBase trigger in object_trigger_list_) {
				if (trigger != null && trigger.enabled && trigger.gameObject.activeInHierarchy) {
					// プレイヤーとオブジェクトが交差していたらイベント発動
					trigger.Check(player_position, adventrue_system_);
					// Once a trigger starts an adventure, the remaining triggers are not checked
					// this frame.
					if (adventrue_system_.is_running) {
						break;
					}
				}
			}
		}
		// アドベンチャーをしていないとき(〇で行動)
		if (!adventrue_system_.is_running)
		{
			// アドベンチャーが完了した次のフレームより後でCircleボタンが押されたときに有効にする、操作ターゲット
			if (vita_button_input_.IsButtonDown(VitaButtonInput.ButtonFlag.kCircle) && !is_last_frame_adventure_running_ && map_object_target_cool_timer_ <= 0.0f) {
				// ○ボタンでイベント起動
				Vector3 player_position = player_character_.transform.position;
				Vector3 player_forward = player_character_.transform.forward;
				MapObjectTargetBase nearest_target = null;
				float nearest_distance = -1;
				// ゲームオブジェクトを調べていく
				foreach (MapObjectTargetBase target in object_target_list_) {
					if (target != null && target.enabled && target.gameObject.activeInHierarchy) {
						// A negative result from Check means not in reach. Among the rest the
						// smallest distance wins: results 2.0, -1 and 0.5 select the target that
						// returned 0.5.
						float target_distance = target.Check(player_position, player_forward);
						if (target_distance >= 0.0f) {
							if (nearest_distance < 0 || target_distance < nearest_distance) {
								//接触中の○ボタンターゲットで一番距離が近いもの
								nearest_distance = target_distance;
								nearest_target = target;
							}
						}
					}
				}
				// 見つかったターゲットのステートに合わせて処理
				if (nearest_target != null) {
					nearest_target.CallScript(adventrue_system_);
				}
			}
			else if (vita_button_input_.IsButtonDown(VitaButtonInput.ButtonFlag.kTriangle)) {
				// △ボタンでメニュー
				if (!prohibit_open_menu_ && !is_lurking_player) {
					// Map data and trigger flags are saved before leaving for the menu scene. The
					// adventure timer and effects are paused only if LoadLevel reports that the
					// load started.
					AudioSystem.Instance().PlaySystem(AudioSystem.SystemClip.kSystemMenu);
					//mapデータ保存
					SaveMapData();
					//トリガーフラグ保存
					SaveTriggerFlag();
					//ロード
					if (common_.LoadLevel("Menu")) {
						// アドベンチャータイマーを停止
						SetAdventureTimerPause(true);
						// 画面演出効果を停止(血しぶき)
						SetDispBloodActive(false);
						// 画面演出ノイズ
						SetDispNoiseActive(false);
					}
				}
			} else if (vita_button_input_.IsButtonDown(VitaButtonInput.ButtonFlag.kSquare)) {
				if (!is_lurking_player) {
					// アドベンチャータイマーを停止
					SetAdventureTimerPause(true);
					// 画面演出効果を停止(血しぶき)
					SetDispBloodActive(false);
					// 画面演出ノイズ
					SetDispNoiseActive(false);
					// メッセージログ
					adventrue_system_.message_log.SetActive(true);
				}
			}
		}
		// This also covers an adventure started earlier in this same frame by a trigger or a
		// target, so the player stops immediately.
		if (adventrue_system_.is_running) {
			// アドベンチャーをしているときは動かさない
			player_character_.SetMoveVector(Vector2.zero, false);
		}
	}

	private bool prohibit_change_character_ = false;
	private bool prohibit_open_menu_ = false;
	private bool prohibit_player_update_ = false;

	/// <summary>
	/// Tests every triangle of the current NavMesh triangulation, three indices at a time. The
	/// result is point moved by the nearest_length and direction that MathHelper.TriangleDistance
	/// reports for the triangle with the smallest length.
	/// </summary>
	public static Vector3 GetNearestNavMeshPoint(Vector3 point) {
		// ナビメッシュの中から調べる
		NavMeshTriangulation triangulation = NavMesh.CalculateTriangulation();
		int[] indices = triangulation.indices;
		Vector3[] vertices = triangulation.vertices;
		int indices_top = 0;
		Vector3 nearest = Vector3.one;
		float nearest_length = -1;
		while (indices_top + 3 <= indices.Length) {
			Vector3 direction;
			float length = MathHelper.TriangleDistance(point, vertices[indices[indices_top + 0]], vertices[indices[indices_top + 1]], vertices[indices[indices_top + 2]], out direction);
			if (nearest_length < 0 || length < nearest_length) {
				nearest_length = length;
				nearest = direction;
			}
			indices_top += 3;
		}
		return point + nearest * nearest_length;
	}

	private bool is_lurking_player_ = false;
	private bool flashlight_no_cost_ = false;

#endregion // Update


	/// <summary>
	/// Set by LoadMapLevel and cleared by Activate, so the room-name window is hidden for one
	/// activation only.
	/// </summary>
	private bool skip_map_name_window_action_ = false;

#region Activate, Deactivate
	// 有効化
	public void Activate() {
#region PlayerCharacter
		Camera camera = Camera.main;
		if (camera != null) {
			// プレイヤーキャラクターの設定
			// カメラ操作動作
			MapCameraBehaviour camera_behaviour = camera.GetComponent<MapCameraBehaviour>();
			// A camera without a MapCameraBehaviour gets the default behaviour with default
			// rotation, taken from the MapCameraDefaultSetting asset loaded in Initialize.
			if (camera_behaviour == null) {
				camera_behaviour = camera.gameObject.AddComponent<MapCameraDefaultBehaviour>();
				camera_behaviour.use_default_rotation = true;
			}
			// カメラ回転が再生されるとサークルカメラはLookAtの解除、移動しなので初期化処理でうまくいかない
			if (camera_behaviour.use_default_rotation) {
				Vector3 camera_rotation = map_camera_default_setting_.rotation_;
				camera.transform.rotation = Quaternion.Euler(camera_rotation.x, camera_rotation.y, camera_rotation.z);
			}
			camera_behaviour.obstructure_list = camera_obstructure_list_;
		}
#endregion PlayerCharacter
#region MapDoor
		//部屋ドアを取得する
		GameObject map_door_object = GameObject.Find("map_door");
		// Every direct child of the object named "map_door" becomes a door, with a MapDoor
		// component added if it lacks one. Deactivate clears this list.
		if (map_door_object != null) {
			foreach (Transform transform in map_door_object.transform) {
				MapDoor map_door = transform.GetComponent<MapDoor>();
				if (map_door == null) {
					map_door = transform.gameObject.AddComponent<MapDoor>();
				}
				map_door_list_.Add(map_door);
			}
		}
#endregion MapDoor
#region ChapterEvents

		// For level "Room01" and chapter "01" this loads "Prefabs/Scenario/Room01/Chapter_01".
		// When no such prefab exists, no event root or enemies are created.
		string path = GetChapterEventPrefabPath(Application.loadedLevelName, common_.game_data.chapter_name);
		GameObject prefab = Resources.Load(path) as GameObject;
		if (prefab != null) {
			event_game_object_root_ = Instantiate(prefab) as GameObject;
			event_game_object_root_.name = "Event";
			CreateEnemyCharacters();
			MapObjectInitializer map_obejct_initializer = event_game_object_root_.GetComponent<MapObjectInitializer>();
			if (map_obejct_initializer != null) {
				map_obejct_initializer.Initialize();
			}
		}
#endregion ChapterEvents
		{
			// このLevelにある初期化オブジェクトを全て破棄する
			MapObjectInitializer[] map_obejct_initializer_list = GameObject.FindObjectsOfType<MapObjectInitializer>();
			// Runs after the event prefab's own initializer, so every MapObjectInitializer found
			// in the loaded level, the event prefab's included, is then told to Suicide.
			foreach (MapObjectInitializer map_obejct_initializer in map_obejct_initializer_list) {
				map_obejct_initializer.Suicide();
			}
		}
		// 敵キャラクターのセットアップ、AIが動き他の前に
		List<MapEnemyCharacterBase> map_enemy_list = new List<MapEnemyCharacterBase>();
		List<MapEnemyCharacterBase> map_enemy_destroy_list = new List<MapEnemyCharacterBase>();
		map_enemy_list.Clear();
		map_enemy_destroy_list.Clear();
		// 同一シーンの他へ移動するとき以外は元の状態を復帰させる
		foreach (MapEnemyCharacterBase enemy in all_enemies_list_) {
			// Only enemies that have run_started are handled. flag_not_map_transitions_ tells a
			// reload of the same room, which restores visibility, from a room change. On a room
			// change, only a live, chasing MapEnemyCharacter follows the player, and only when
			// following is not sealed; every other running enemy is destroyed.
			if (enemy.run_started) {
				// 同じ部屋への移動中
				if (flag_not_map_transitions_) {
					if (enemy.dead) {
						// 死んでいるのは見えないように元から
						enemy.SetVisible(false);
					} else {
						// 生きている場合は表示させる
						enemy.SetPrevVisible();
					}
				// 初めてここに来た場合(部屋移動)
				} else {
					if (enemy.GetComponent<MapEnemyCharacter>() != null && !enemy.dead && enemy.chasing_flag && !seal_enemy_character_across_scene_to_player_) {
						// プレイヤーキャラクターに位置を合わせるもの
						map_enemy_list.Add(enemy);
					} else {
						// そうでなければ初期化時に消す
						map_enemy_destroy_list.Add(enemy);
					}
				}
			}
		}
		foreach (MapEnemyCharacterBase enemy in map_enemy_destroy_list) {
			enemy.Destroy(true);
		}
		map_enemy_destroy_list.Clear();
		map_object_target_cool_timer_ = 0.0f;

		// The system becomes active only after the unwanted enemies are removed and before the
		// followers are placed. CheckTriggerFlag below also depends on activeSelf being true.
		this.gameObject.SetActive(true);

		foreach (MapEnemyCharacterBase enemy in map_enemy_list) {
			MapEnemyCharacter map_enemy = enemy.GetComponent<MapEnemyCharacter>();
			// Followers appear at the player's start pose, read before that pose is reset further
			// down.
			map_enemy.SetAppear(player_character_first_position_, player_character_first_rotation_y_);
		}
		map_enemy_list.Clear();

		// トリガーフラグをセット
		if (string.Compare(save_trigger_flag_scene_name_, Application.loadedLevelName) != 0) {
			ClearTriggerFlag();
		}
		if (trigger_flag_list_.Count > 0) {
			foreach (MapObjectTriggerBase trigger in object_trigger_list_) {
				CheckTriggerFlag(trigger);
			}
		}
		// プレイヤーキャラクターの再配置
		player_character_.SetCamera(camera);
		player_character_.gameObject.SetActive(true);
		// Warp moves the NavMeshAgent itself, so the agent's position matches the transform. The
		// pose is then reset so that the next scene falls back to its own default unless a new
		// pose is set.
		player_character_.nav_mesh_agent.Warp(player_character_first_position_);
		player_character_.transform.rotation = Quaternion.Euler(0.0f, player_character_first_rotation_y_, 0.0f);

		player_character_first_position_ = Vector3.zero;
		player_character_first_rotation_y_ = 0.0f;
		player_character_first_position_setted_ = false;
		if (skip_map_name_window_action_) {
			skip_map_name_window_action_ = false;
			map_name_window_.gameObject.SetActive(false);
		} else {
			// 部屋名表示
			string message = Application.loadedLevelName;
			// The level name is the key into the Lua table Database.MapName. When there is no
			// entry the window is hidden instead of animated.
			using (ForUniLua.Table text_data = HauntedLua.Instance().GetTable("Database.MapName")) {
				if (text_data.IsNil(message)) {
					map_name_window_.gameObject.SetActive(false);
				} else {
					map_name_window_.Set(text_data.GetString(message));
					map_name_window_.StartAnimation();
				}
			}
		}
		// タイマーを解除する
		SetAdventureTimerPause(false);
		SetDispBloodActive(true);
		SetDispNoiseActive(true);
		map_stamina_gauge_.SetActive(true);
		// Both one-shot flags are consumed here: the seal is copied to MapEnemyCharacter and
		// reset, and the next activation is again treated as a room change unless someone sets the
		// flag again.
		MapEnemyCharacter.seal_appear_ = seal_enemy_character_across_scene_to_player_;
		seal_enemy_character_across_scene_to_player_ = false;
		flag_not_map_transitions_ = false;
	}

	GameObject event_game_object_root_ = null;

	public static string GetChapterEventPrefabPath(string level_name, string chapter_name) {
		return "Prefabs/Scenario/" + level_name + "/Chapter_" + chapter_name;
	}

	bool is_adventure_timer_pause_setted_ = false;
	public void SetAdventureTimerPause(bool pause) {
		// Forwards only changes, so repeated pause or unpause calls reach the adventure system
		// once. Because the flag starts false, an unpause before any pause is not forwarded.
		if (pause != is_adventure_timer_pause_setted_) {
			is_adventure_timer_pause_setted_ = pause;
			// タイマーを解除する
			adventrue_system_.SetTimerPause(pause);
		}
	}

	// 無効化
	public void Deactivate() {
		foreach (MapEnemyCharacterBase enemy in all_enemies_list_) {
			enemy.Deactivate();
		}

		// The player is a child of this object, so SetActive(true) on it only marks the player
		// itself active. It stays hidden until Activate turns MapSystem back on.
		this.gameObject.SetActive(false);
		if (event_game_object_root_ != null) {
			Destroy(event_game_object_root_);
			event_game_object_root_ = null;
		}
		player_character_.SetCamera(null);
		player_character_.gameObject.SetActive(true);
		map_door_list_.Clear();
	}
#endregion // Activate, Deactivate

	// マップの状態を保存する
	public void SaveMapData() {
		// Stores the scene name and player pose that LoadMapLevel later reads back to restore the
		// map.
		Haunted.GameData game_data = common_.game_data;
		// マップ情報をセーブ
		{
			// 最終地点保存
			game_data.map_scene_name = Application.loadedLevelName;
			// プレイヤー座標
			Transform player_transform = player_character_.transform;
			game_data.player_position = player_transform.position;
			game_data.player_rotation_y = player_transform.rotation.eulerAngles.y;
		}
	}
	
#region Enemies
	GameObject enemy_characters_game_object_root_ = null;
	private void CreateEnemyCharactersObjectRoot() {
		// Builds EnemyCharacters with the groups "base", "trap" and "event"; FindEnemy and
		// SetEnemyParent search only these groups.
		GameObject go = new GameObject("EnemyCharacters");
		go.transform.parent = this.transform;
		enemy_characters_game_object_root_ = go;
		go = new GameObject("base");
		go.transform.parent = enemy_characters_game_object_root_.transform;
		go = new GameObject("trap");
		go.transform.parent = enemy_characters_game_object_root_.transform;
		go = new GameObject("event");
		go.transform.parent = enemy_characters_game_object_root_.transform;
	}
	private void CreateEnemyCharacters() {
		if (event_game_object_root_ != null) {
			Transform default_enemy_root = event_game_object_root_.transform.FindChild("enemies");
			if (default_enemy_root != null) {
				// 移動させたものは要素がずれるので、同じ位置で見続ける
				int i = 0;
				// Reparenting an enemy removes it from default_enemy_root and shifts the child
				// indices, so the scan restarts at 0. It ends when every remaining child is
				// inactive, and those are destroyed along with the root.
				while (default_enemy_root.childCount != i) {
					MapEnemyCharacter enemy = default_enemy_root.GetChild(i).GetComponent<MapEnemyCharacter>();
					if (enemy.gameObject.activeSelf) {
						SetEnemyParent(enemy.gameObject, "base");
						i = 0;
					} else {
						++i;
					}
				}
				GameObject.Destroy(default_enemy_root.gameObject);
			}
		}
	}

	private void DestroyEnemyCharacters() {
		foreach (MapEnemyCharacterBase enemy in all_enemies_list_) {
			// Each enemy is destroyed with false here, where Activate passes true. The group root
			// is removed afterwards.
			enemy.Destroy(false);
		}
		all_enemies_list_.Clear();
		if (enemy_characters_game_object_root_ != null) {
			Destroy(enemy_characters_game_object_root_);
			enemy_characters_game_object_root_ = null;
		}
	}

	public GameObject FindEnemy(string target_path) {
		if (enemy_characters_game_object_root_ != null) {
			// Only the last path segment is compared: "Event/enemies/ghost_a" searches for
			// "ghost_a", and a path with no slash is used whole. The first match across the groups
			// wins.
			string join_path = target_path.Substring(target_path.LastIndexOf("/") + 1);
			foreach (Transform parent in enemy_characters_game_object_root_.transform) {
				foreach (Transform target in parent) {
					if (target.name == join_path) {
						return target.gameObject;
					}
				}
			}
		}
		return null;
	}

	public void SetEnemyParent(MapEnemyCharacterBase enemy, string parent_name) {
		SetEnemyParent(enemy.gameObject, parent_name);
	}
	private void SetEnemyParent(GameObject target, string parent_name) {
		Transform parent = enemy_characters_game_object_root_.transform.FindChild(parent_name);
		// An unknown group name leaves the target where it is.
		if (parent != null) {
			target.transform.parent = parent;
		}
	}
#endregion // Enemies

#region EnemyRader
	// レーダー有効化
	public void SetEnemyRaderVisible(bool visible) {
		map_enemy_rader_.gameObject.SetActive(visible);
		if (!visible) {
			map_enemy_rader_.ClearWave();
		}
	}
	// レーダーに波紋を発生させる
	public void AddEnemyRaderWave(float distance) {
		map_enemy_rader_.AddWave(distance);
	}
#endregion // EnemyRader

	// キャラクターのモデルをセットする
	private void SetCharacterModel(MapCharacter map_character, Haunted.CharacterBase character) {
		// A null character falls back to an empty model name, scale 1 and no animator controller.
		string model_name = string.Empty;
		float model_scale = 1.0f;
		RuntimeAnimatorController animator_controller = null;
		if (character != null) {
			model_name = character.model_name;
			model_scale = character.model_scale;
			animator_controller = MapCharacter.LoadAnimatorController(character.animator_controller_name);
		}
		map_character.SetModelObject(model_name, model_scale, animator_controller);
	}

	// アドベンチャー用スクリプトからのコールバック
	private void OnScriptStart() {
	}
	private void OnScriptEnd() {
		// チャットターゲットのクールタイム
		map_object_target_cool_timer_ = map_object_target_cool_time_;
	}

	private Adventure.AdventureSystem adventrue_system_ = null;


#region Trigger
	public void ClearTriggerFlag() {
		// Resets the owning scene name too, so after this call Activate discards nothing else and
		// CheckTriggerFlag finds no entries.
		save_trigger_flag_scene_name_ = string.Empty;
		trigger_flag_list_ = new List<MapObjectTriggerFlag>();
	}

	// トリガーフラグを保存する
	public void SaveTriggerFlag() {
		ClearTriggerFlag();
		save_trigger_flag_scene_name_ = Application.loadedLevelName;
		// Saves every registered trigger, including disabled and inactive ones, together with
		// whether its script has been called.
		foreach (MapObjectTriggerBase trigger in object_trigger_list_) {
			MapObjectTriggerFlag map_object_trigger_flag;
			map_object_trigger_flag.path_ = GetHierarchyPath(trigger.transform);
			map_object_trigger_flag.position_ = trigger.transform.position;
			map_object_trigger_flag.flag_ = trigger.script_called;
			trigger_flag_list_.Add(map_object_trigger_flag);
		}
	}
	// トリガーフラグをオブジェクトにコール
	public void CheckTriggerFlag(MapObjectTriggerBase trigger) {
		// Does nothing while MapSystem is inactive; Activate calls this only after setting itself
		// active.
		if (this.gameObject.activeSelf) {
			bool flag = false;
			if (GetTriggerFlag(trigger.transform, out flag)) {
				trigger.script_called = flag;
			}
		}
	}
	private bool GetTriggerFlag(Transform trans, out bool flag)
	{
		string path = GetHierarchyPath(trans);
		foreach (MapObjectTriggerFlag data in trigger_flag_list_) {
			// Both the hierarchy path and the exact world position must match; the first match is
			// used. With no match the trigger keeps its current script_called.
			if (string.Compare(data.path_, path) == 0 && data.position_ == trans.position) {
				flag = data.flag_;
				return true;
			}
		}
		flag = false;
		return false;
	}
	// ルートからtransまでの階層パスを返す
	private static string GetHierarchyPath(Transform trans) {
		// Builds the path from the scene root down: a trigger "door" under "triggers" under
		// "Event" gives "Event/triggers/door".
		string path = trans.name;
		trans = trans.parent;
		while (trans != null) {
			path = trans.name + "/" + path;
			trans = trans.parent;
		}
		return path;
	}
#endregion // Trigger

}

}
