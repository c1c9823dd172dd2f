/*
 * Lets Lua scripts drive a MapCharacter through UniLua. The static methods marked MkLuaDynamicBind
 * take the raw ILuaState and expect method-call syntax, where stack slot 1 is the script-side
 * table whose "this" field holds the C# instance and later slots are the arguments. Each one reads
 * its arguments, clears the stack, acts on the character's transform, NavMeshAgent, animator or
 * visuals, and returns how many values it pushed. The plain instance methods wrap base-class
 * state: the agent, animator_, visible_, the aura flags and binding_move. Direct position writes
 * require the agent to be disabled first, and SetVisible turns the agent on or off together with
 * visibility.
 */
using System.Diagnostics;

using UnityEngine;

using UniLua;
using ForUniLua;
using Adventure;
using System.Reflection;

using TaldaDor.MkGo;
using TaldaDor.MkGo.Lua;

namespace Scene.Map {
	public class MapCharacterForLua : MapCharacter {
		public MapCharacterForLua() : base() { }

		/// <summary>
		/// ゲームオブジェクトの取得
		/// </summary>
		/// <returns>ゲームオブジェクト</returns>
		public GameObject GetGameObject() {
			return gameObject;
		}

		[MkLuaDynamicBind]
		public static int GetLuaGameObject(ILuaState lua) {
			// Calling with dot syntax leaves no self table in slot 1, so L_Error raises a Lua
			// error instead of continuing.
			if (!lua.IsTable(1)) return lua.L_Error("GetLuaGameObject is function not static.");

			// GetField pushes the table's "this" value onto the stack top, which is why it is then
			// read at index -1.
			lua.GetField(1, "this");
			MapCharacterForLua instance = lua.ToObject(-1) as MapCharacterForLua;

			// Wraps the character's GameObject in a new MkLuaGameObject and pushes it, giving Lua
			// one result.
			var luaGO = new MkLuaGameObject(instance.gameObject);

			LuaBind_MkLuaGameObject.PushInstance(lua, luaGO);

			return 1;
		}

		[MkLuaDynamicBind]
		public static int GetPosition(ILuaState lua) {
			if (!lua.IsTable(1)) return lua.L_Error("GetPosition is function not static.");

			lua.GetField(1, "this");
			MapCharacterForLua instance = lua.ToObject(-1) as MapCharacterForLua;
			// Clearing the stack removes the self table and the pushed "this" value, so the pushed
			// position is the only value on the stack.
			lua.SetTop(0);

			var pos = instance.transform.position;

			Adventure.Vector3.Push(lua, pos);

			return 1;
		}

		[MkLuaDynamicBind]
		public static int SetPosition(ILuaState lua) {
			if (!lua.IsTable(1)) return lua.L_Error("SetPosition is function not static.");

			lua.GetField(1, "this");
			MapCharacterForLua instance = lua.ToObject(-1) as MapCharacterForLua;

			// Popping only "this" keeps the argument at absolute index 2 readable.
			lua.Pop(1);

			var enabled = instance.nav_mesh_agent.enabled;

			// An enabled NavMeshAgent drives the transform itself, so a script must first call
			// SetNavMeshAgentEnabled(false) or use Warp instead.
			if (enabled) return lua.L_Error("Can't use SetPosition while NavMeshAgent is enabled.");

			instance.transform.position = Adventure.Vector3.Get(lua, 2);
			lua.SetTop(0);

			return 0;
		}

		[MkLuaDynamicBind]
		[MkLuaCustomFuncName("MoveAgent")]
		public static int MoveAgent_Lua(ILuaState lua) {
			if (!lua.IsTable(1)) return lua.L_Error("MoveAgent is function not static.");

			lua.GetField(1, "this");
			MapCharacterForLua instance = lua.ToObject(-1) as MapCharacterForLua;
			lua.Pop(1);
			var vec = Adventure.Vector3.Get(lua, 2);
			lua.SetTop(0);

			// This only records the vector; nothing moves during this call.
			instance.move_vector = vec;

			return 0;
		}

		[MkLuaDynamicBind]
		[MkLuaCustomFuncName("MoveFrontAgent")]
		public static int MoveFrontAgent_Lua(ILuaState lua) {
			if (!lua.IsTable(1)) return lua.L_Error("MoveFrontAgent is function not static.");

			lua.GetField(1, "this");
			MapCharacterForLua instance = lua.ToObject(-1) as MapCharacterForLua;
			lua.Pop(1);
			var vec = Adventure.Vector3.Get(lua, 2);
			lua.SetTop(0);

			// The vector is local and is rotated into world space by the current rotation. For
			// example, (0,0,1) at a yaw of 90 degrees becomes (1,0,0). With the agent on, Move
			// keeps the step on the NavMesh; with it off, the transform is offset directly.
			if (instance.nav_mesh_agent.enabled) {
				instance.nav_mesh_agent.Move(instance.transform.rotation * vec);
			}
			else {
				instance.transform.position += instance.transform.rotation * vec;
			}

			return 0;
		}

		[MkLuaDynamicBind]
		[MkLuaCustomFuncName("MoveToAgent")]
		public static int MoveToAgent_Lua(ILuaState lua) {
			if (!lua.IsTable(1)) return lua.L_Error("MoveToAgent is function not static.");

			lua.GetField(1, "this");
			MapCharacterForLua instance = lua.ToObject(-1) as MapCharacterForLua;
			lua.Pop(1);
			var vec = Adventure.Vector3.Get(lua, 2);
			lua.SetTop(0);

			// The agent plans a path to the target and walks there over later frames, so the call
			// returns at once.
			instance.nav_mesh_agent.SetDestination(vec);

			return 0;
		}

		[MkLuaDynamicBind]
		[MkLuaCustomFuncName("SetForceMove")]
		public static int SetForceMove_Lua(ILuaState lua) {
			if (!lua.IsTable(1)) return lua.L_Error("SetForceMove is function not static.");

			lua.GetField(1, "this");
			MapCharacterForLua instance = lua.ToObject(-1) as MapCharacterForLua;
			lua.Pop(1);
			var vec = Adventure.Vector3.Get(lua, 2);
			lua.SetTop(0);

			// Only stored here; no movement happens in this call.
			instance.forced_move_vector = vec;

			return 0;
		}

		[MkLuaDynamicBind]
		[MkLuaCustomFuncName("SetForceMoveTo")]
		public static int SetForceMoveTo_Lua(ILuaState lua) {
			if (!lua.IsTable(1)) return lua.L_Error("SetForceMove is function not static.");

			lua.GetField(1, "this");
			MapCharacterForLua instance = lua.ToObject(-1) as MapCharacterForLua;
			lua.Pop(1);
			UnityEngine.Vector3 vec = UnityEngine.Vector3.zero;
			float power = 0.0f;

			// A call without a table in slot 2, such as obj:SetForceMoveTo(), sets both the target
			// and the power to zero. When slot 2 is a table, slot 3 supplies the power.
			if (lua.IsTable(2)) {
				vec = Adventure.Vector3.Get(lua, 2);
				power = (float)lua.ToNumber(3);
			}
			else {
				vec = UnityEngine.Vector3.zero;
				power = 0.0f;
			}
			lua.SetTop(0);

			instance.forced_move_to = vec;
			instance.forced_move_to_power = power;

			return 0;
		}

		/// <summary>
		/// エージェントパス削除
		/// </summary>
		public void ResetAgentPath() {
			nav_mesh_agent.ResetPath();
		}

		/// <summary>
		/// エージェントのスピード設定
		/// </summary>
		/// <param name="speed">スピード</param>
		public void SetAgentSpeed(float speed) {
			nav_mesh_agent.speed = speed;
		}

		/// <summary>
		/// エージェントのストップ距離設定
		/// </summary>
		/// <param name="distance">ストップ距離</param>
		public void SetAgentStoppingDistance(float distance) {
			nav_mesh_agent.stoppingDistance = distance;
		}

		/// <summary>
		/// エージェントの半径取得
		/// </summary>
		/// <returns>半径</returns>
		public float GetAgentRadius() {
			return nav_mesh_agent.radius;
		}

		/// <summary>
		/// エージェントの半径設定
		/// </summary>
		/// <param name="radius">半径</param>
		public void SetAgentRadius(float radius) {
			nav_mesh_agent.radius = radius;
		}

		//----------------------------------------------
		// スクリプトは NavMeshHit を登録されていない様だ。

		/// <summary>
		/// NavMesh上の最寄り位置を取得
		/// </summary>
		/// <param name="lua">スクリプトステート</param>
		[MkLuaDynamicBind]
		[MkLuaCustomFuncName("NavMeshSamplePosition")]
		public static int NavMeshSanplePosition_Lua(ILuaState lua) {
			// This function takes no self table: it is called as a plain function with a position,
			// a search distance and an area mask in slots 1 to 3.
			var pos = Adventure.Vector3.Get(lua, 1);
			var dist = (float)lua.ToNumber(2);
			var mask = lua.ToInteger(3);
			lua.SetTop(0);

			NavMeshHit hit;

			bool isSuccess = NavMesh.SamplePosition(pos, out hit, dist, mask);

			// Lua receives true plus a table with distance, hit, mask, position and normal when a
			// point lies within dist. Otherwise it receives false alone, which is why the return
			// count is 2 or 1.
			lua.PushBoolean(isSuccess);

			if (isSuccess) {
				lua.NewTable();

				lua.PushNumber(hit.distance);
				lua.SetField(-2, "distance");

				lua.PushBoolean(hit.hit);
				lua.SetField(-2, "hit");

				lua.PushInteger(hit.mask);
				lua.SetField(-2, "mask");

				Adventure.Vector3.Push(lua, hit.position);
				lua.SetField(-2, "position");

				Adventure.Vector3.Push(lua, hit.normal);
				lua.SetField(-2, "normal");

				return 2;
			}
			else {
				return 1;
			}
		}

		[MkLuaDynamicBind]
		public static int GetRotation(ILuaState lua) {
			if (!lua.IsTable(1)) return lua.L_Error("GetPosition is function not static.");

			lua.GetField(1, "this");
			MapCharacterForLua instance = lua.ToObject(-1) as MapCharacterForLua;
			lua.SetTop(0);

			// The result is localEulerAngles, in degrees and relative to the parent, not world
			// rotation.
			Adventure.Vector3.Push(lua, instance.transform.localEulerAngles);

			return 1;
		}

		//------------------------------------

		[MkLuaDynamicBind]
		public static int Rotate_Lua(ILuaState lua) {
			if (!lua.IsTable(1)) return lua.L_Error("Rotate_Lua is function not static.");

			lua.GetField(1, "this");
			MapCharacterForLua instance = lua.ToObject(-1) as MapCharacterForLua;
			lua.Pop(1);
			var vec = Adventure.Vector3.Get(lua, 2);
			lua.SetTop(0);

			// Transform.Rotate with no Space argument applies these Euler degrees in local space,
			// on top of the current rotation.
			instance.transform.Rotate(vec);

			return 0;
		}

		//----------------------------------------------
		// ワープ

		[MkLuaDynamicBind]
		public static int Warp(ILuaState lua) {
			if (!lua.IsTable(1)) return lua.L_Error("Warp is function not static.");

			lua.GetField(1, "this");
			MapCharacterForLua instance = lua.ToObject(-1) as MapCharacterForLua;
			lua.Pop(1);
			var vec = Adventure.Vector3.Get(lua, 2);
			lua.SetTop(0);

			// Warp moves both the agent and the transform to the target.
			instance.nav_mesh_agent.Warp(vec);

			return 0;
		}

		/// <summary>
		/// エージェントが有効か？
		/// </summary>
		/// <returns>真で有効</returns>
		public bool GetNavMeshAgentEnabled() {
			return nav_mesh_agent.enabled;
		}

		/// <summary>
		/// エージェントの有無設定
		/// </summary>
		/// <param name="enabled">真で有効</param>
		public void SetNavMeshAgentEnabled(bool enabled) {
			nav_mesh_agent.enabled = enabled;
		}

		/// <summary>
		/// 可視設定
		/// </summary>
		/// <param name="visible">真で可視</param>
		public void SetVisible(bool visible) {
			// The previous visibility is kept in prev_visible_ before it is overwritten. Only the
			// model's direct children are toggled, not the model object itself.
			prev_visible_ = visible_;
			visible_ = visible;
			if (model_object_) {
				foreach (Transform node in model_object_.transform) {
					node.gameObject.SetActive(visible);
				}
			}

			if (shadow_) {
				shadow_.SetActive(visible);
			}

			if (aura_) {
				// Each aura shows only while the character is visible and its own flag is set, so
				// hiding the character hides the auras without losing those flags.
				aura_.SetActive(visible && aura_visible_);
			}

			if (black_aura_) {
				black_aura_.SetActive(visible && black_aura_visible_);
			}
				
			if (nav_mesh_agent) {
				// Hiding the character also disables the agent, which makes SetPosition usable.
				// Showing it enables the agent again.
				nav_mesh_agent.enabled = visible;
			}
		}

		/// <summary>
		/// オーラ可視設定
		/// </summary>
		/// <param name="visible">真で可視</param>
		public void SetAura(bool visible) {
			// The flag is stored even when the character is hidden, so a later SetVisible(true)
			// restores this aura state.
			aura_visible_ = visible;
			if (aura_) {
				aura_.SetActive(visible_ && visible);
			}
		}

		/// <summary>
		/// アニメーター設定
		/// </summary>
		/// <param name="enable">真で有効化する</param>
		public void SetAnimatorEnable(bool enable) {
			if (character_animator_) {
				character_animator_.enabled = enable;
			}
		}

		/// <summary>
		/// モーション設定
		/// </summary>
		/// <param name="motion_name">モーション名</param>
		/// <param name="time">補完時間</param>
		public void SetMotion(string motion_name, float time) {
			// Each call logs the motion name before the CrossFade, which blends to the named state
			// over the given time.
			if (animator_) {
				UnityEngine.Debug.Log("MotionName " + motion_name);
				animator_.CrossFade(motion_name, time);
			}
		}

		/// <summary>
		/// モーションパラメータ取得
		/// </summary>
		/// <param name="param_name">パラメータ名</param>
		/// <returns>アニメーターがないなら偽</returns>
		public bool GetMotionParam(string param_name) {
			if (animator_) {
				return animator_.GetBool(param_name);
			}
			
			// The result is false both when there is no animator and when the parameter itself is
			// false, so callers cannot tell those cases apart.
			return false;
		}

		/// <summary>
		/// モーションパラメータ設定
		/// </summary>
		/// <param name="param_name">パラメータ名</param>
		/// <param name="flag">フラグ</param>
		public void SetMotionParam(string param_name, bool flag) {
			if (animator_) {
				UnityEngine.Debug.Log("MotionParamName " + param_name);
				animator_.SetBool(param_name, flag);
			}
		}

		/// <summary>
		/// Returns false when there is no animator.
		/// </summary>
		public bool AnimatorIsInTransition(int layer) {
			bool is_transition = false;
			if (animator_ != null) {
				is_transition = animator_.IsInTransition(layer);
			}
			return is_transition;
		}

		public float AnimatorCurrentNormalizedTime(int layer) {
			float normalized = 0.0f;
			if (animator_ != null) {
				AnimatorStateInfo info = animator_.GetCurrentAnimatorStateInfo(layer);
				// A zero-length state returns raw normalizedTime. Otherwise it is divided by
				// length and scaled by 60 over the first clip's frame rate. For example, 0.5 / 2.0
				// at 30 fps gives 0.25 × 2 = 0.5; at 60 fps it gives 0.25.
				if (info.length > 0.0f) {
					float frame_rate = 1.0f;
					AnimationInfo[] clip_info = animator_.GetCurrentAnimationClipState(layer);
					// With no clip info the factor stays 1.0, and only the first clip is
					// consulted.
					if (clip_info.Length > 0) {
						frame_rate = 60.0f / clip_info[0].clip.frameRate;
					}
					normalized = (info.normalizedTime / info.length) * frame_rate;
				}
				else {
					normalized = info.normalizedTime;
				}
			}
			return normalized;
		}

		/// <summary>
		/// マップ座標が変換する要求を出すかの設定.
		/// </summary>
		/// <param name="binding">真で</param>
		public void SetBindingMove(bool binding) {
			// Only sets the base-class binding_move flag; this class takes no other action on it.
			binding_move = binding;
		}

		/// <summary>
		/// マップ座標が変換する要求を出すかの取得.
		/// </summary>
		/// <returns>要求があり。真で。</returns>
		public bool GetBindingMove() {
			return binding_move;
		}

		//------------------------------------

		/// <summary>
		/// フェイスの設定.
		/// </summary>
		/// <param name="index">フレームインデックス</param>
		public void SetFace_Lua(int index) {
			// Forwards the index to the base SetFace.
			SetFace(index);
		}

		//------------------------------------

		/// <summary>
		/// モデル色の取得.
		/// </summary>
		/// <param name="lua">スクリプトステート</param>
		[MkLuaDynamicBind]
		[MkLuaCustomFuncName("GetModelColor")]
		public static int GetModelColor_Lua(ILuaState lua) {
			if (!lua.IsTable(1)) return lua.L_Error("GetModelColor is function not static.");

			lua.GetField(1, "this");
			MapCharacterForLua self = lua.ToObject(-1) as MapCharacterForLua;
			// The stack is cleared before the color is pushed, so the color is the single result.
			lua.SetTop(0);

			UnityEngine.Color color = self.GetModelColor();

			ForUniLua.Color.Push(lua, color);

			return 1;
		}

		/// <summary>
		/// モデルの色設定.
		/// </summary>
		/// <param name="lua">スクリプトステート</param>
		[MkLuaDynamicBind]
		[MkLuaCustomFuncName("SetModelColor")]
		public static int SetModelColor_Lua(ILuaState lua) {
			if (!lua.IsTable(1)) return lua.L_Error("SetModelColor is function not static.");

			lua.GetField(1, "this");
			MapCharacterForLua self = lua.ToObject(-1) as MapCharacterForLua;

			lua.Pop(1);
			// The color argument is read from slot 2 after "this" has been popped, and the stack
			// is cleared only after it is applied.
			var color = ForUniLua.Color.Get(lua, 2);

			self.SetModelColor(color);

			lua.SetTop(0);

			return 0;
		}

		//------------------------------------

		/// <summary>
		/// 子オブジェクト設定
		/// </summary>
		/// <param name="path">オブジェクト名</param>
		/// <param name="obj">設定に使うオブジェクト</param>
		[MkLuaCustomFuncName("SetModelChildObject")]
		public void SetModelChildObject_Lua(string path, GameObject obj) {
			// Forwards the path and object to the base SetModelChildObject.
			SetModelChildObject(path, obj);
		}

		//------------------------------------

		/// <summary>
		/// 名前の取得
		/// </summary>
		/// <returns>名前</returns>
		public string GetName() {
			return name;
		}

		/// <summary>
		/// 名前の設定
		/// </summary>
		/// <param name="name">名前</param>
		public void SetName(string name) {
			this.name = name;
		}

		//------------------------------------

		/// <summary>
		/// レイヤーの設定
		/// </summary>
		/// <param name="layer_name">レイヤー名</param>
		public void SetLayer(string layer_name) {
			// NameToLayer looks up the layer index by name and returns -1 for a name that is not
			// defined.
			var layer = LayerMask.NameToLayer(layer_name);

			gameObject.layer = layer;

			// The callback gives every transform the helper passes it the same layer as the root
			// object.
			ScriptHelper.EnumerateTransformChildren(
				transform,
				(Transform trans) => {
					trans.gameObject.layer = layer;
				}
			);
		}
	}
}
