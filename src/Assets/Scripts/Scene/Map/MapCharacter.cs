/*
 * Base class for map characters. Each Update consumes the one-frame move_vector (dropped when
 * binding_move is set) and adds forced drift and pull when forced_move is set. The total is
 * applied through the NavMeshAgent when one is enabled, otherwise directly to the transform. The
 * character also owns a replaceable model, loaded by name through a shared CharacterModelResource
 * list and parented under it. Colour and visibility are stored and applied again to each new
 * model. Initialize runs InitializeImpl once, either from Start or earlier from code that needs
 * the agent.
 */
using UnityEngine;

namespace Scene.Map {
	public class MapCharacter : MonoBehaviour {
		/// <summary>
		/// 移動ベクトル (1フレーム分。移動すると消費される)
		/// </summary>
		public Vector3 move_vector = Vector3.zero;

		/// <summary>
		/// 強制移動を行うか (操作可能な間だけ真)
		/// </summary>
		public bool forced_move = false;

		/// <summary>
		/// 強制移動ベクトル (毎秒)
		/// </summary>
		public Vector3 forced_move_vector = Vector3.zero;

		/// <summary>
		/// 強制移動の引き寄せ先と強さ (毎秒)
		/// </summary>
		public Vector3 forced_move_to = Vector3.zero;
		/// <summary>
		/// Zero or less turns the pull toward forced_move_to off.
		/// </summary>
		public float forced_move_to_power = 0.0f;

		/// <summary>
		/// 移動の拘束 (真で移動ベクトルを無視する)
		/// </summary>
		public bool binding_move = false;

		protected bool visible_ = true;
		protected bool prev_visible_ = true;
		protected GameObject model_object_;
		[SerializeField]
		protected GameObject shadow_;
		[SerializeField]
		protected GameObject aura_;
		/// <summary>
		/// Kept apart from visible_ so SetVisible(true) shows the aura only if it is also flagged
		/// on; the same holds for black_aura_visible_.
		/// </summary>
		protected bool aura_visible_ = false;
		[SerializeField]
		protected GameObject black_aura_;
		protected bool black_aura_visible_ = false;
		protected MapCharacterAnimator character_animator_;
		protected Animator animator_;

		/// <summary>
		/// Null until Initialize runs, and stays null without a NavMeshAgent component; movement
		/// then falls back to the transform.
		/// </summary>
		NavMeshAgent nav_mesh_agent_;
		/// <summary>
		/// Stored so a model swapped in later gets the same colour.
		/// </summary>
		Color model_color_ = Color.white;
		bool initialized_ = false;

		/// <summary>
		/// モデル名からリソースパスを引くための一覧
		/// </summary>
		static CharacterModelResource model_resource_ = null;

		public NavMeshAgent nav_mesh_agent {
			get { return nav_mesh_agent_; }
		}

		/// <summary>
		/// アニメーターコントローラの読み込み
		/// </summary>
		/// <param name="name">コントローラ名</param>
		public static RuntimeAnimatorController LoadAnimatorController(string name) {
			// Loads from Resources/AnimatorControllers; a missing or wrongly typed asset gives
			// null.
			return Resources.Load("AnimatorControllers/" + name, typeof(RuntimeAnimatorController)) as RuntimeAnimatorController;
		}

		/// <summary>
		/// モデルプレハブの読み込み (一覧のパスの末尾がモデル名のもの)
		/// </summary>
		static GameObject LoadModel(string model_name) {
			if (model_resource_ == null) {
				model_resource_ = Resources.Load("ScriptableObject/CharacterModelResource", typeof(CharacterModelResource)) as CharacterModelResource;
			}
			foreach (string path in model_resource_.list) {
				// Matches only the part after the last '/', and a path without '/' is compared
				// whole. Example: "Chara/Enemy/ghost01" matches "ghost01". The first match in the
				// list wins.
				if (path.Substring(path.LastIndexOf('/') + 1) == model_name) {
					return Resources.Load(path) as GameObject;
				}
			}
			return null;
		}

		/// <summary>
		/// 初期化 (一度だけ)
		/// </summary>
		public void Initialize() {
			if (initialized_) return;
			// Set before InitializeImpl runs, so a second call made during initialization returns
			// at once.
			initialized_ = true;
			InitializeImpl();
		}

		protected virtual void InitializeImpl() {
			nav_mesh_agent_ = GetComponent<NavMeshAgent>();
		}

		protected virtual void Start() {
			Initialize();
		}

		protected virtual void Update() {
			// Binding drops only the requested vector; forced movement still applies. move_vector
			// is cleared either way, so a request made in a bound frame is lost, not deferred.
			Vector3 move = binding_move ? Vector3.zero : move_vector;
			move_vector = Vector3.zero;

			if (forced_move) {
				move += forced_move_vector * Time.deltaTime;
				if (forced_move_to_power > 0.0f) {
					Vector3 position = transform.position;
					// The pull is an offset toward forced_move_to capped at power times deltaTime,
					// measured from the position before this frame's move. Example: at (0,0,0)
					// with target (1,0,0), power 4 and 0.5 s, the step of 2 is capped at the
					// remaining 1, giving (1,0,0).
					move += Vector3.MoveTowards(position, forced_move_to, forced_move_to_power * Time.deltaTime) - position;
				}
			}

			if (move == Vector3.zero) return;

			if (nav_mesh_agent_ != null && nav_mesh_agent_.enabled) {
				// NavMeshAgent.Move applies the offset relative to the current position while
				// keeping the agent on the navmesh.
				nav_mesh_agent_.Move(move);
			}
			else {
				transform.position += move;
			}
		}

		protected virtual void OnDestroy() {
			character_animator_ = null;
			animator_ = null;
			nav_mesh_agent_ = null;
		}

		/// <summary>
		/// モデル、影、オーラの可視設定
		/// </summary>
		/// <param name="visible">真で可視</param>
		public void SetVisible(bool visible) {
			visible_ = visible;
			if (model_object_) {
				// Only the direct children of the model are switched, so the model root and its
				// Animator stay active.
				foreach (Transform node in model_object_.transform) {
					node.gameObject.SetActive(visible);
				}
			}
			if (shadow_) shadow_.SetActive(visible);
			if (aura_) aura_.SetActive(visible && aura_visible_);
			if (black_aura_) black_aura_.SetActive(visible && black_aura_visible_);
		}

		/// <summary>
		/// モデルの差し替え (モデル名が空なら外すだけ)
		/// </summary>
		/// <param name="model_name">モデル名</param>
		/// <param name="model_scale">モデルの倍率</param>
		/// <param name="animator_controller">アニメーターコントローラ</param>
		public virtual void SetModelObject(string model_name, float model_scale, RuntimeAnimatorController animator_controller) {
			if (model_object_ != null) {
				// Destroy is deferred to the end of the frame; clearing the references at once
				// lets the new model replace the old one straight away.
				Destroy(model_object_);
				model_object_ = null;
				character_animator_ = null;
				animator_ = null;
			}

			GameObject prefab = LoadModel(model_name);
			// An unknown name, including an empty one, leaves the character without a model;
			// colour and visibility stay stored for the next one.
			if (prefab == null) return;

			model_object_ = Instantiate(prefab) as GameObject;
			// Drops the "(Clone)" suffix Unity adds to instances, so the model keeps the prefab's
			// name.
			model_object_.name = prefab.name;
			Transform t = model_object_.transform;
			// Setting parent keeps the world pose, so local position, rotation and scale are reset
			// afterwards to sit exactly on the character. Example: a scale of 0.5 gives
			// (0.5,0.5,0.5).
			t.parent = transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one * model_scale;

			animator_ = model_object_.GetComponent<Animator>();
			if (animator_ != null) {
				animator_.runtimeAnimatorController = animator_controller;
			}

			// Applies the stored state to the new model, which would otherwise show default colour
			// and full visibility.
			SetModelColor(model_color_);
			SetVisible(visible_);
		}

		/// <summary>
		/// 表情の設定 (名前に face を含むレンダラーのUVをずらす)
		/// </summary>
		/// <param name="index">MapSystem の UV オフセット番号</param>
		public void SetFace(int index) {
			if (model_object_ == null) return;
			Vector2 offset = MapSystem.Instance().map_character_face_uv_offsets[index];
			ScriptHelper.EnumerateTransformChildren(model_object_.transform, (Transform node) => {
				// Matching is case-sensitive. Reading renderer.material gives each renderer its
				// own material instance, so the offset changes only this character.
				if (node.name.Contains("face") && node.renderer && node.renderer.material) {
					node.renderer.material.mainTextureOffset = offset;
				}
			});
		}

		public Color GetModelColor() {
			return model_color_;
		}

		public void SetModelColor(Color color) {
			// Stored even without a model, so the next SetModelObject applies it.
			model_color_ = color;
			if (model_object_ == null) return;
			ScriptHelper.EnumerateTransformChildren(model_object_.transform, (Transform node) => {
				if (node.renderer && node.renderer.material) {
					node.renderer.material.SetColor("_Color", color);
				}
			});
		}

		/// <summary>
		/// モデルの子ノードにオブジェクトを持たせる
		/// </summary>
		/// <param name="path">モデル内のノードのパス</param>
		/// <param name="obj">持たせるオブジェクト</param>
		public void SetModelChildObject(string path, GameObject obj) {
			if (model_object_ == null) return;
			Transform t = obj.transform;
			t.parent = ScriptHelper.GetChildTransform(model_object_.transform, path);
			// Snaps obj onto the node's position and rotation but keeps its local scale.
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
		}
	}
}
