/*
 * Loads enemy and item definitions from tables in the Lua global Database and exposes them as
 * read-only objects. ReadDatabase walks the array part of Database.Enemy or Database.Item, passing
 * each 1-based index to ReadTable. ReadTable pulls named fields off the Lua stack, runs display
 * strings through the Lua StringEncode function and builds one object. Each read pops what it
 * pushed, so the stack is back to its starting height when ReadDatabase returns. Item effects are
 * not stored in C#; checking or using one calls a Lua function by name.
 */
using UnityEngine;
using UniLua;
using TaldaDor.MkGo.Lua;
using System.Globalization;

namespace Haunted.Database
{
	/// <summary>
	/// 敵データ
	/// </summary>
	public class Enemy : CharacterBase
	{
		/// <summary>
		/// Every field is readonly and set once in the constructor, so an Enemy never changes after
		/// ReadDatabase builds it.
		/// </summary>
		private readonly float walk_speed_;
		private readonly float run_speed_;
		private readonly float sarch_radius_;
		private readonly float sarch_distance_;
		private readonly float lost_sight_time_;
		private readonly float randam_distance_x_;
		private readonly float randam_distance_z_;
		private readonly int atk_hp_;
		private readonly int atk_black_;
		private readonly float start_atk_radius_rate_;
		private readonly float valid_atk_radius_rate_;
		private readonly float valid_atk_distance_rate_;
		private readonly float valid_atk_time_;
		private readonly string atk_effect_;
		private readonly bool visible_aura_;
		private readonly bool visible_black_aura_;

		/// <summary>
		/// params_ holds every field as a string, in the slot order ReadTable fills: slots 0 to 4
		/// go to the base class, 5 to 20 to this class. Floats parse with the invariant culture, so
		/// "0.5" reads the same on any device locale. A slot holding null or non-numeric text makes
		/// its Parse call throw, so each Lua entry needs every numeric field.
		/// </summary>
		private Enemy(string[] params_) : base(params_[0],
		                                       params_[1],
		                                       params_[2],
		                                       float.Parse(params_[3], CultureInfo.InvariantCulture),
		                                       params_[4])
		{
			this.walk_speed_ = float.Parse(params_[5], CultureInfo.InvariantCulture);
			this.run_speed_ = float.Parse(params_[6], CultureInfo.InvariantCulture);
			this.sarch_radius_ = float.Parse(params_[7], CultureInfo.InvariantCulture);
			this.sarch_distance_ = float.Parse(params_[8], CultureInfo.InvariantCulture);
			this.lost_sight_time_ = float.Parse(params_[9], CultureInfo.InvariantCulture);
			this.randam_distance_x_ = float.Parse(params_[10], CultureInfo.InvariantCulture);
			this.randam_distance_z_ = float.Parse(params_[11], CultureInfo.InvariantCulture);
			this.atk_hp_ = int.Parse(params_[12]);
			this.atk_black_ = int.Parse(params_[13]);
			this.start_atk_radius_rate_ = float.Parse(params_[14], CultureInfo.InvariantCulture);
			this.valid_atk_radius_rate_ = float.Parse(params_[15], CultureInfo.InvariantCulture);
			this.valid_atk_distance_rate_ = float.Parse(params_[16], CultureInfo.InvariantCulture);
			this.valid_atk_time_ = float.Parse(params_[17], CultureInfo.InvariantCulture);
			this.atk_effect_ = params_[18];
			// These slots hold "True" or "False" from bool.ToString in ReadTable, which bool.Parse
			// reads back.
			this.visible_aura_ = bool.Parse(params_[19]);
			this.visible_black_aura_ = bool.Parse(params_[20]);
		}

		/// <summary>
		/// 歩く速さ
		/// </summary>
		/// <value>The walk speed.</value>
		public float walk_speed { get { return walk_speed_; } }

		/// <summary>
		/// 走る速さ
		/// </summary>
		/// <value>The run speed.</value>
		public float run_speed { get { return run_speed_; } }

		/// <summary>
		/// 索敵範囲R
		/// </summary>
		/// <value>The sarch radius.</value>
		public float sarch_radius { get { return sarch_radius_; } }

		/// <summary>
		/// 索敵距離
		/// </summary>
		/// <value>The sarch distance.</value>
		public float sarch_distance { get { return sarch_distance_; } }

		/// <summary>
		/// 敵が見失う時間
		/// </summary>
		/// <value>The lost sight time.</value>
		public float lost_sight_time { get { return lost_sight_time_; } }

		/// <summary>
		/// 索敵範囲ランダム距離X
		/// </summary>
		/// <value>The randam distance x.</value>
		public float randam_distance_x { get { return randam_distance_x_; } }

		/// <summary>
		/// 索敵範囲ランダム距離Z
		/// </summary>
		/// <value>The randam distance z.</value>
		public float randam_distance_z { get { return randam_distance_z_; } }

		/// <summary>
		/// 攻撃時のダメージ値
		/// </summary>
		/// <value>The atk_hp.</value>
		public int atk_hp { get { return atk_hp_; } }

		/// <summary>
		/// 攻撃時の黒化度
		/// </summary>
		/// <value>The atk_black.</value>
		public int atk_black { get { return atk_black_; } }


		/// <summary>
		/// 攻撃開始間合い比率
		/// </summary>
		/// <value>The start atk radius rate.</value>
		public float start_atk_radius_rate { get { return start_atk_radius_rate_; } }

		/// <summary>
		/// 攻撃判定間合い比率
		/// </summary>
		/// <value>The valid atk radius rate.</value>
		public float valid_atk_radius_rate { get { return valid_atk_radius_rate_; } }

		/// <summary>
		/// 攻撃判定距離比率
		/// </summary>
		/// <value>攻撃判定距離比率</value>
		public float valid_atk_distance_rate { get { return valid_atk_distance_rate_; } }

		/// <summary>
		/// 攻撃判定時間
		/// </summary>
		/// <value>The valid atk time.</value>
		public float valid_atk_time { get { return valid_atk_time_; } }

		/// <summary>
		/// 攻撃エフェクト
		/// </summary>
		/// <value>攻撃エフェクト</value>
		public string atk_effect { get { return atk_effect_; } }

		/// <summary>
		/// オーラを表示するかどうか
		/// </summary>
		/// <value>true 表示する false 表示しない</value>
		public bool visible_aura { get { return visible_aura_; } }

		/// <summary>
		/// 黒化度のオーラを表示するかどうか
		/// </summary>
		/// <value>true 表示する false 表示しない</value>
		public bool visible_black_aura { get { return visible_black_aura_; } }

		/// <summary>
		/// 敵データベースの読み取り
		/// </summary>
		/// <returns>敵データベース</returns>
		public static Enemy[] ReadDatabase()
		{
			ILuaState lua = HauntedLua.Instance().lua.LuaState;

			lua.GetGlobal ("Database");
			lua.GetField (-1, "Enemy");
			lua.Remove (-2);
			// Len pushes the Enemy table's length on top of the table; after the Pop only the
			// table remains at -1 for ReadTable to index. An empty table gives count 0 and an
			// empty array.
			lua.Len (-1);
			int count = lua.ToInteger (-1);
			lua.Pop (1);

			Enemy[] enemies = new Enemy[count];
			// Lua arrays start at 1, so array slot i takes Lua entry i + 1; e.g. count 3 reads
			// entries 1, 2 and 3 into slots 0 to 2.
			for (int i = 0; i < count; i++) {
				enemies [i] = ReadTable(lua, 1 + i);
			}

			// Removes the Enemy table, the last value this method left on the stack.
			lua.Pop(1);

			return enemies;
		}

		/// <summary>
		/// Luaから敵データの読み取り
		/// </summary>
		/// <returns>敵データ</returns>
		/// <param name="lua">Lua.</param>
		/// <param name="i">読み取る番号</param>
		private static Enemy ReadTable(ILuaState lua, int i)
		{
			// With the Enemy table at -1, pushing i and calling GetTable(-2) replaces the key with
			// entry i, so the entry sits at -1 for every GetField below.
			lua.PushInteger (i);
			lua.GetTable (-2);

			// Slots 0 to 20 are filled, in the order the constructor reads them.
			string[] params_ = new string[32];

			lua.GetField (-1, "id");
			params_ [0] = lua.ToString (-1);
			lua.Pop (1);

			// Pushing StringEncode moves the entry down to -2, so GetField(-2) reads the entry's
			// name; Call(1, 1) then replaces the function and its argument with one result.
			lua.GetGlobal ("StringEncode");
			lua.GetField (-2, "name");
			lua.Call (1, 1);
			params_ [1] = lua.ToString (-1);
			lua.Pop (1);

			lua.GetField (-1, "model_name");
			params_ [2] = lua.ToString (-1);
			lua.Pop (1);

			lua.GetField (-1, "model_scale");
			// Numeric fields are read with ToString, which turns a Lua number into text for the
			// constructor to parse back.
			params_ [3] = lua.ToString (-1);
			lua.Pop (1);

			lua.GetField (-1, "animator_controller");
			params_ [4] = lua.ToString (-1);
			lua.Pop (1);

			lua.GetField (-1, "walk_speed");
			params_ [5] = lua.ToString (-1);
			lua.Pop (1);

			lua.GetField (-1, "run_speed");
			params_ [6] = lua.ToString (-1);
			lua.Pop (1);

			lua.GetField (-1, "sarch_radius");
			params_ [7] = lua.ToString (-1);
			lua.Pop (1);

			lua.GetField (-1, "sarch_distance");
			params_ [8] = lua.ToString (-1);
			lua.Pop (1);

			lua.GetField (-1, "lost_sight_time");
			params_ [9] = lua.ToString (-1);
			lua.Pop (1);

			lua.GetField (-1, "randam_distance_x");
			params_ [10] = lua.ToString (-1);
			lua.Pop (1);

			lua.GetField (-1, "randam_distance_z");
			params_ [11] = lua.ToString (-1);
			lua.Pop (1);

			lua.GetField (-1, "atk_hp");
			params_ [12] = lua.ToString (-1);
			lua.Pop (1);

			lua.GetField (-1, "atk_black");
			params_ [13] = lua.ToString (-1);
			lua.Pop (1);

			lua.GetField (-1, "start_atk_radius_rate");
			params_ [14] = lua.ToString (-1);
			lua.Pop (1);

			lua.GetField (-1, "valid_atk_radius_rate");
			params_ [15] = lua.ToString (-1);
			lua.Pop (1);

			lua.GetField (-1, "valid_atk_distance_rate");
			params_ [16] = lua.ToString (-1);
			lua.Pop (1);

			lua.GetField (-1, "valid_atk_time");
			params_ [17] = lua.ToString (-1);
			lua.Pop (1);

			lua.GetField (-1, "atk_effect");
			params_ [18] = lua.ToString (-1);
			lua.Pop (1);

			lua.GetField (-1, "visible_aura");
			// ToBoolean treats nil and false as false and any other value as true, so a missing
			// key gives "False".
			params_ [19] = lua.ToBoolean (-1).ToString ();
			lua.Pop (1);

			lua.GetField (-1, "visible_black_aura");
			params_ [20] = lua.ToBoolean (-1).ToString ();

			// Pops the visible_black_aura value and the entry together, leaving the Enemy table at
			// -1 for the next index.
			lua.Pop (2);

			return new Enemy(params_);
		}

		/// <summary>
		/// Logs the base fields first, then the enemy-specific ones.
		/// </summary>
		public override void Print()
		{
			base.Print ();
			Debug.Log ("walk_speed = " + walk_speed_);
			Debug.Log ("run_speed = " + run_speed_);
			Debug.Log ("sarch_radius = " + sarch_radius_);
			Debug.Log ("sarch_distance = " + sarch_distance_);
			Debug.Log ("lost_sight_time = " + lost_sight_time_);
			Debug.Log ("randam_distance_x = " + randam_distance_x_);
			Debug.Log ("randam_distance_z = " + randam_distance_z_);
			Debug.Log ("atk_hp = " + atk_hp_);
			Debug.Log ("atk_black = " + atk_black_);
			Debug.Log ("start_atk_radius_rate = " + start_atk_radius_rate_);
			Debug.Log ("valid_atk_radius_rate = " + valid_atk_radius_rate_);
			Debug.Log ("valid_atk_distance_rate = " + valid_atk_distance_rate_);
			Debug.Log ("valid_atk_time = " + valid_atk_time_);
			Debug.Log ("atk_effect = " + atk_effect_);
			Debug.Log ("visible_aura = " + visible_aura_);
			Debug.Log ("visible_black_aura = " + visible_black_aura_);
		}
	}

	/// <summary>
	/// アイテムデータ
	/// </summary>
	public class Item
	{
		private readonly string id_;
		private readonly int sort_id_;
		private readonly string icon_id_;
		private readonly string name_;
		private readonly string desc_;
		private readonly bool can_use_;
		private readonly bool select_target_;
		private readonly bool use_event_;

		/// <summary>
		/// Private, so items only come from ReadTable.
		/// </summary>
		private Item(string id,
		             int sort_id,
		             string icon_id,
		             string name,
		             string desc,
		             bool can_use,
		             bool select_target,
		             bool use_event)
		{
			this.id_ = id;
			this.sort_id_ = sort_id;
			this.icon_id_ = icon_id;
			this.name_ = name;
			this.desc_ = desc;
			this.can_use_ = can_use;
			this.select_target_ = select_target;
			this.use_event_ = use_event;
		}

		/// <summary>
		/// アイテムID
		/// </summary>
		/// <value>The id.</value>
		public string id { get { return id_; } }

		/// <summary>
		/// ソートID
		/// </summary>
		/// <value>The sort id.</value>
		public int sort_id { get { return sort_id_; } }

		/// <summary>
		/// アイコンID
		/// </summary>
		/// <value>The icon id.</value>
		public string icon_id { get { return icon_id_; } }

		/// <summary>
		/// アイテム名
		/// </summary>
		/// <value>The name.</value>
		public string name { get { return name_; } }

		/// <summary>
		/// アイテム説明
		/// </summary>
		/// <value>The desc.</value>
		public string desc { get { return desc_; } }

		/// <summary>
		/// 使用可能かどうか
		/// </summary>
		/// <value><c>true</c> if this instance can use; otherwise, <c>false</c>.</value>
		public bool can_use { get { return can_use_; } }

		/// <summary>
		/// 使用対象を選択するかどうか
		/// </summary>
		/// <value><c>true</c> if select_target; otherwise, <c>false</c>.</value>
		public bool select_target { get { return select_target_; } }

		/// <summary>
		/// 使用イベントがあるかどうか
		/// </summary>
		/// <value><c>true</c> if use_event; otherwise, <c>false</c>.</value>
		public bool use_event { get { return use_event_; } }

		/// <summary>
		/// 効果が有効かどうかを取得
		/// </summary>
		/// <returns><c>true</c>, if valid effect was ised, <c>false</c> otherwise.</returns>
		/// <param name="target">Target.</param>
		public bool IsValidEffect(int target)
		{
			// An item whose entry had no use_effect returns false without calling Lua.
			bool result = false;

			if (can_use_) {
				result = IsValidEffect(id_, target);
			}

			return result;
		}

		/// <summary>
		/// 効果の発動
		/// </summary>
		/// <returns><c>true</c>, if valid effect was ised, <c>false</c> otherwise.</returns>
		/// <param name="target">Target.</param>
		public bool UseEffect(int target)
		{
			// As in IsValidEffect, an item without use_effect skips the Lua call and returns
			// false.
			bool result = false;

			if (can_use_) {
				result = UseEffect(id_, target);
			}

			return result;
		}

		/// <summary>
		/// 効果が有効かどうかを取得
		/// </summary>
		/// <returns><c>true</c>, if valid effect was ised, <c>false</c> otherwise.</returns>
		/// <param name="target">Target.</param>
		public static bool IsValidEffect(string id, int target)
		{
			bool result = false;

			MkLua lua = HauntedLua.Instance().lua;

			object[] returns;
			// Calls the Lua function IsValidItemEffect with the id and target and asks for one
			// return value. That value is unboxed as bool, so the Lua function is expected to
			// return a boolean. A failed call logs the Lua error text and reports false.
			MkLua.LuaFuncCallResult function_call_result = lua.CallLuaFunction(
				"IsValidItemEffect",
				out returns,
				1,
				new object[]{ id, target }
			);
			if (function_call_result == MkLua.LuaFuncCallResult.OK) {
				result = (bool)returns [0];
			}
			else {
				Debug.Log("CallLuaFunction() error:" + lua.LastErrorText);
			}

			return result;
		}

		/// <summary>
		/// 効果の発動
		/// </summary>
		/// <returns><c>true</c>, if valid effect was ised, <c>false</c> otherwise.</returns>
		/// <param name="target">Target.</param>
		public static bool UseEffect(string id, int target)
		{
			bool result = false;

			MkLua lua = HauntedLua.Instance().lua;

			object[] returns;
			// Same call pattern as the static IsValidEffect, but for UseItemEffect. A failed call
			// logs the error and returns false, the same value a false result gives.
			MkLua.LuaFuncCallResult function_call_result = lua.CallLuaFunction(
				"UseItemEffect",
				out returns,
				1,
				new object[]{ id, target }
			);
			if (function_call_result == MkLua.LuaFuncCallResult.OK) {
				result = (bool)returns [0];
			}
			else {
				Debug.Log("CallLuaFunction() error:" + lua.LastErrorText);
			}

			return result;
		}

		/// <summary>
		/// アイテムデータベースの読み取り
		/// </summary>
		/// <returns>アイテムデータベース</returns>
		public static Item[] ReadDatabase()
		{
			// Same stack pattern as Enemy.ReadDatabase, over Database.Item.
			ILuaState lua = HauntedLua.Instance().lua.LuaState;

			lua.GetGlobal ("Database");
			lua.GetField (-1, "Item");
			lua.Remove (-2);
			lua.Len (-1);
			int count = lua.ToInteger (-1);
			lua.Pop (1);

			Item[] items = new Item[count];
			for (int i = 0; i < count; i++) {
				items [i] = ReadTable(lua, 1 + i);
			}

			lua.Pop(1);

			return items;
		}

		/// <summary>
		/// Luaからアイテムデータの読み取り
		/// </summary>
		/// <returns>アイテムデータ</returns>
		/// <param name="lua">Lua.</param>
		/// <param name="i">読み取る番号</param>
		private static Item ReadTable(ILuaState lua, int i)
		{
			lua.PushInteger (i);
			lua.GetTable (-2);

			lua.GetField (-1, "id");
			string id = lua.ToString (-1);
			lua.Pop (1);

			lua.GetField (-1, "sort_id");
			int sort_id = lua.ToInteger (-1);
			lua.Pop (1);

			lua.GetField (-1, "icon_id");
			string icon_id = lua.ToString (-1);
			lua.Pop (1);

			// Name and desc both go through StringEncode, with the entry at -2 while the function
			// is on top.
			lua.GetGlobal ("StringEncode");
			lua.GetField (-2, "name");
			lua.Call (1, 1);
			string name = lua.ToString (-1);
			lua.Pop (1);

			lua.GetGlobal ("StringEncode");
			lua.GetField (-2, "desc");
			lua.Call (1, 1);
			string desc = lua.ToString (-1);
			lua.Pop (1);

			lua.GetField (-1, "use_effect");
			// can_use depends only on whether use_effect exists, not on its value: use_effect =
			// false still gives true, because false is not nil.
			bool can_use = (lua.IsNil (-1) == false);
			lua.Pop (1);

			lua.GetField (-1, "select_target");
			// A missing select_target or use_event reads as false.
			bool select_target = lua.ToBoolean (-1);
			lua.Pop (1);

			lua.GetField (-1, "use_event");
			bool use_event = lua.ToBoolean (-1);
			// Pops use_event and the entry together, leaving the Item table for the next index.
			lua.Pop (2);

			return new Item(id, sort_id, icon_id, name, desc, can_use, select_target, use_event);
		}
	}
}
