/*
 * Exposes map enemy characters to Lua as a library table called "MapEnemyObject", whose functions
 * wrap a MapEnemyCharacterForLua. OpenLib builds the function table and points its __index at
 * itself. Each instance is then a plain Lua table holding the wrapper as light userdata under
 * "this", with the global "MapEnemyObject" as its metatable, so method calls on an instance
 * resolve to the library functions. Every instance glue function checks that argument 1 is a
 * table, reads "this", calls the wrapper, clears the stack and pushes at most one result.
 * PushInstance and New fetch the metatable by global name, so instances only get methods once that
 * global holds the table OpenLib returns.
 */
using UnityEngine;
using System;
using UniLua;
using TaldaDor.MkGo.Lua;
using Scene.Map;

/// <summary>
/// Registered as a MkLuaLibInterface, so LibName, BaseType, OpenLib and the instance overload of
/// PushInstance are the members the interface requires.
/// </summary>
public class LuaBind_MapEnemy : MkLuaLibInterface
{
	public LuaBind_MapEnemy()
	{
	}

	/// <summary>
	/// This string has to match the literal passed to GetGlobal in PushInstance and __New_Glue; if
	/// they differ, new instances get the wrong metatable or none.
	/// </summary>
	public string LibName
	{
		get
		{
			return "MapEnemyObject";
		}
	}

	/// <summary>
	/// PushInstance(object) casts to this type, so any object handed to the interface overload must
	/// be a MapEnemyCharacterForLua.
	/// </summary>
	public Type BaseType
	{
		get
		{
			return typeof(MapEnemyCharacterForLua);
		}
	}

	public int OpenLib(ILuaState lua)
	{
		// Clearing the stack puts the new library table at index 1, which the absolute indices in
		// PushValue(1) and SetField(1, ...) below rely on.
		lua.SetTop(0);
		// The keys are the names scripts call, normally as obj:Name(...) so the instance table
		// arrives as argument 1. The first three entries bind the wrapper's own Lua functions
		// directly instead of glue methods in this class.
		NameFuncPair[] l = new NameFuncPair[]
		{
			new NameFuncPair("SetPosition", MapEnemyCharacterForLua.SetPosition_Lua),
			new NameFuncPair("GetPosition", MapEnemyCharacterForLua.GetPosition_Lua),
			new NameFuncPair("GetPositionInit", MapEnemyCharacterForLua.GetPositionInit_Lua),
			new NameFuncPair("GetEnemy", GetEnemy_Glue),
			new NameFuncPair("CreateEnemy", CreateEnemy_Glue),
			new NameFuncPair("walk_speed", walk_speed_Glue),
			new NameFuncPair("run_speed", run_speed_Glue),
			new NameFuncPair("sarch_radius", sarch_radius_Glue),
			new NameFuncPair("sarch_distance", sarch_distance_Glue),
			new NameFuncPair("lost_sight_time", lost_sight_time_Glue),
			new NameFuncPair("randam_distance_x", randam_distance_x_Glue),
			new NameFuncPair("randam_distance_z", randam_distance_z_Glue),
			new NameFuncPair("atk_hp", atk_hp_Glue),
			new NameFuncPair("atk_black", atk_black_Glue),
			new NameFuncPair("atk_effect", atk_effect_Glue),
			new NameFuncPair("character_index", character_index_Glue),
			new NameFuncPair("unique_id", unique_id_Glue),
			new NameFuncPair("IsFindTarget", IsFindTarget_Glue),
			new NameFuncPair("IsTargetInAttackArea", IsTargetInAttackArea_Glue),
			new NameFuncPair("IsTargetInStartAttackArea", IsTargetInStartAttackArea_Glue),
			new NameFuncPair("IsValidAttackTime", IsValidAttackTime_Glue),
			new NameFuncPair("IsLostTimeOver", IsLostTimeOver_Glue),
			new NameFuncPair("IsNearInitPosition", IsNearInitPosition_Glue),
			new NameFuncPair("IsNearMoveTargetPosition", IsNearMoveTargetPosition_Glue),
			new NameFuncPair("IsDead", IsDead_Glue),
			new NameFuncPair("SetMoveTargetRandom", SetMoveTargetRandom_Glue),
			new NameFuncPair("SetMoveTargetPosition", SetMoveTargetPosition_Glue),
			new NameFuncPair("SetMoveTargetInit", SetMoveTargetInit_Glue),
			new NameFuncPair("SetMoveTargetForward", SetMoveTargetForward_Glue),
			new NameFuncPair("SetMotion", SetMotion_Glue),
			new NameFuncPair("SetMotionParam", SetMotionParam_Glue),
			new NameFuncPair("SetSpeed", SetSpeed_Glue),
			new NameFuncPair("SetDirectionTo", SetDirectionTo_Glue),
			new NameFuncPair("ChangeScript", ChangeScript_Glue),
			new NameFuncPair("SetCheseFlag", SetCheseFlag_Glue),
			new NameFuncPair("SetAttackFlag", SetAttackFlag_Glue),
			new NameFuncPair("UpdateMove", UpdateMove_Glue),
			new NameFuncPair("UpdateMoveFix", UpdateMoveFix_Glue),
			new NameFuncPair("AddEnemyRaderWave", AddEnemyRaderWave_Glue),
			new NameFuncPair("GetGameObject", GetGameObject_Glue),
			new NameFuncPair("Destroy", Destroy_Glue),
			new NameFuncPair("New", __New_Glue)
		};
		// Creates one table with every pair above as a field and pushes it, so it sits at index 1.
		lua.L_NewLib(l);
		// Pushing a copy of the table and storing it as its own "__index" means that, when the
		// table is used as a metatable, a key missing on an instance falls back to these
		// functions. Returning 1 hands the table back to the loader.
		lua.PushValue(1);
		lua.SetField(1, "__index");
		return 1;
	}

	/// <summary>
	/// Leaves exactly one new instance table on the stack and returns nothing, so callers must
	/// count it in their own return value. Index -2 refers to the new table in both SetField and
	/// SetMetaTable, because one value sits above it each time.
	/// </summary>
	public static void PushInstance(ILuaState lua, MapEnemyCharacterForLua instance)
	{
		lua.NewTable();
		lua.PushLightUserData(instance);
		// Glue functions read the wrapper back from this "this" key, so renaming it here would
		// break every one of them.
		lua.SetField(-2, "this");
		lua.GetGlobal("MapEnemyObject");
		lua.SetMetaTable(-2);
	}

	/// <summary>
	/// Explicit cast: an object of any other type throws InvalidCastException instead of pushing a
	/// table.
	/// </summary>
	public void PushInstance(ILuaState lua, object instance)
	{
		LuaBind_MapEnemy.PushInstance(lua, (MapEnemyCharacterForLua)instance);
	}

	/// <summary>
	/// Called as MapEnemyObject.New(actor), where argument 1 must be a MapEnemyCharacter. Unlike
	/// PushInstance, it builds a fresh wrapper around that actor instead of reusing an existing
	/// wrapper.
	/// </summary>
	public static int __New_Glue(ILuaState lua)
	{
		// The argument must be read before SetTop(0) removes it. A value of another type fails the
		// cast with InvalidCastException.
		MapEnemyCharacter actor = (MapEnemyCharacter)lua.ToObject(1);
		lua.SetTop(0);
		// With the stack empty, the new table lands at index 1, so the absolute index 1 in
		// SetField and SetMetaTable targets it even while the userdata or the global sits on top.
		lua.NewTable();
		lua.PushLightUserData(new MapEnemyCharacterForLua(actor));
		lua.SetField(1, "this");
		lua.GetGlobal("MapEnemyObject");
		lua.SetMetaTable(1);
		return 1;
	}

	/// <summary>
	/// Static lookup by name, called as MapEnemyObject.GetEnemy(name). It returns nil when nothing
	/// is found, so scripts can test the result directly.
	/// </summary>
	public static int GetEnemy_Glue(ILuaState lua)
	{
		string enemyName = lua.ToString(1);
		MapEnemyCharacterForLua enemy = MapEnemyCharacterForLua.GetEnemy(enemyName);
		lua.SetTop(0);
		if (enemy == null)
		{
			lua.PushNil();
		}
		else
		{
			LuaBind_MapEnemy.PushInstance(lua, enemy);
		}
		return 1;
	}

	/// <summary>
	/// Argument 1 is an integer key and argument 2 a name, both forwarded to
	/// MapEnemyCharacterForLua.CreateEnemy. As in GetEnemy, a null result becomes nil instead of a
	/// table.
	/// </summary>
	public static int CreateEnemy_Glue(ILuaState lua)
	{
		int key = lua.ToInteger(1);
		string enemyName = lua.ToString(2);
		MapEnemyCharacterForLua enemy = MapEnemyCharacterForLua.CreateEnemy(key, enemyName);
		lua.SetTop(0);
		if (enemy == null)
		{
			lua.PushNil();
		}
		else
		{
			LuaBind_MapEnemy.PushInstance(lua, enemy);
		}
		return 1;
	}

	/// <summary>
	/// This body is the template for every instance getter below. A call without a table as
	/// argument 1, for example MapEnemyObject.walk_speed() using a dot, raises a Lua error carrying
	/// the message. The "this" field must hold a MapEnemyCharacterForLua, because the as-cast
	/// yields null otherwise and the method call on it would throw.
	/// </summary>
	public static int walk_speed_Glue(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("walk_speed is function not static.");
		}
		lua.GetField(1, "this");
		MapEnemyCharacterForLua mapEnemyCharacterForLua = lua.ToObject(-1) as MapEnemyCharacterForLua;
		// Popping the fetched field restores the stack to the original arguments before the
		// wrapper runs.
		lua.Pop(1);
		float ret = mapEnemyCharacterForLua.walk_speed();
		// Clearing the stack before pushing puts the single result at index 1, which matches the
		// returned count of 1.
		lua.SetTop(0);
		// The float widens to a Lua number, so a walk speed of 2.5f reaches the script as 2.5.
		lua.PushNumber(ret);
		return 1;
	}

	public static int run_speed_Glue(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("run_speed is function not static.");
		}
		lua.GetField(1, "this");
		MapEnemyCharacterForLua mapEnemyCharacterForLua = lua.ToObject(-1) as MapEnemyCharacterForLua;
		lua.Pop(1);
		float ret = mapEnemyCharacterForLua.run_speed();
		lua.SetTop(0);
		lua.PushNumber(ret);
		return 1;
	}

	public static int sarch_radius_Glue(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("sarch_radius is function not static.");
		}
		lua.GetField(1, "this");
		MapEnemyCharacterForLua mapEnemyCharacterForLua = lua.ToObject(-1) as MapEnemyCharacterForLua;
		lua.Pop(1);
		float ret = mapEnemyCharacterForLua.sarch_radius();
		lua.SetTop(0);
		lua.PushNumber(ret);
		return 1;
	}

	public static int sarch_distance_Glue(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("sarch_distance is function not static.");
		}
		lua.GetField(1, "this");
		MapEnemyCharacterForLua mapEnemyCharacterForLua = lua.ToObject(-1) as MapEnemyCharacterForLua;
		lua.Pop(1);
		float ret = mapEnemyCharacterForLua.sarch_distance();
		lua.SetTop(0);
		lua.PushNumber(ret);
		return 1;
	}

	public static int lost_sight_time_Glue(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("lost_sight_time is function not static.");
		}
		lua.GetField(1, "this");
		MapEnemyCharacterForLua mapEnemyCharacterForLua = lua.ToObject(-1) as MapEnemyCharacterForLua;
		lua.Pop(1);
		float ret = mapEnemyCharacterForLua.lost_sight_time();
		lua.SetTop(0);
		lua.PushNumber(ret);
		return 1;
	}

	public static int randam_distance_x_Glue(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("randam_distance_x is function not static.");
		}
		lua.GetField(1, "this");
		MapEnemyCharacterForLua mapEnemyCharacterForLua = lua.ToObject(-1) as MapEnemyCharacterForLua;
		lua.Pop(1);
		float ret = mapEnemyCharacterForLua.randam_distance_x();
		lua.SetTop(0);
		lua.PushNumber(ret);
		return 1;
	}

	public static int randam_distance_z_Glue(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("randam_distance_z is function not static.");
		}
		lua.GetField(1, "this");
		MapEnemyCharacterForLua mapEnemyCharacterForLua = lua.ToObject(-1) as MapEnemyCharacterForLua;
		lua.Pop(1);
		float ret = mapEnemyCharacterForLua.randam_distance_z();
		lua.SetTop(0);
		lua.PushNumber(ret);
		return 1;
	}

	public static int atk_hp_Glue(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("atk_hp is function not static.");
		}
		lua.GetField(1, "this");
		MapEnemyCharacterForLua mapEnemyCharacterForLua = lua.ToObject(-1) as MapEnemyCharacterForLua;
		lua.Pop(1);
		// Integer-valued stats such as this one are pushed with PushInteger rather than as floats.
		int ret = mapEnemyCharacterForLua.atk_hp();
		lua.SetTop(0);
		lua.PushInteger(ret);
		return 1;
	}

	public static int atk_black_Glue(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("atk_black is function not static.");
		}
		lua.GetField(1, "this");
		MapEnemyCharacterForLua mapEnemyCharacterForLua = lua.ToObject(-1) as MapEnemyCharacterForLua;
		lua.Pop(1);
		int ret = mapEnemyCharacterForLua.atk_black();
		lua.SetTop(0);
		lua.PushInteger(ret);
		return 1;
	}

	public static int atk_effect_Glue(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("atk_effect is function not static.");
		}
		lua.GetField(1, "this");
		MapEnemyCharacterForLua mapEnemyCharacterForLua = lua.ToObject(-1) as MapEnemyCharacterForLua;
		lua.Pop(1);
		// String results go out through PushString. A null string is passed straight to PushString
		// without its own nil branch, unlike GetGameObject.
		string ret = mapEnemyCharacterForLua.atk_effect();
		lua.SetTop(0);
		lua.PushString(ret);
		return 1;
	}

	public static int character_index_Glue(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("character_index is function not static.");
		}
		lua.GetField(1, "this");
		MapEnemyCharacterForLua mapEnemyCharacterForLua = lua.ToObject(-1) as MapEnemyCharacterForLua;
		lua.Pop(1);
		int ret = mapEnemyCharacterForLua.character_index();
		lua.SetTop(0);
		lua.PushInteger(ret);
		return 1;
	}

	public static int unique_id_Glue(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("unique_id is function not static.");
		}
		lua.GetField(1, "this");
		MapEnemyCharacterForLua mapEnemyCharacterForLua = lua.ToObject(-1) as MapEnemyCharacterForLua;
		lua.Pop(1);
		string ret = mapEnemyCharacterForLua.unique_id();
		lua.SetTop(0);
		lua.PushString(ret);
		return 1;
	}

	public static int IsFindTarget_Glue(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("IsFindTarget is function not static.");
		}
		lua.GetField(1, "this");
		MapEnemyCharacterForLua mapEnemyCharacterForLua = lua.ToObject(-1) as MapEnemyCharacterForLua;
		lua.Pop(1);
		// Boolean checks like this and the Is* functions below push a Lua boolean, so scripts can
		// use them directly in if conditions.
		bool ret = mapEnemyCharacterForLua.IsFindTarget();
		lua.SetTop(0);
		lua.PushBoolean(ret);
		return 1;
	}

	public static int IsTargetInAttackArea_Glue(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("IsTargetInAttackArea is function not static.");
		}
		lua.GetField(1, "this");
		MapEnemyCharacterForLua mapEnemyCharacterForLua = lua.ToObject(-1) as MapEnemyCharacterForLua;
		lua.Pop(1);
		bool ret = mapEnemyCharacterForLua.IsTargetInAttackArea();
		lua.SetTop(0);
		lua.PushBoolean(ret);
		return 1;
	}

	public static int IsTargetInStartAttackArea_Glue(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("IsTargetInStartAttackArea is function not static.");
		}
		lua.GetField(1, "this");
		MapEnemyCharacterForLua mapEnemyCharacterForLua = lua.ToObject(-1) as MapEnemyCharacterForLua;
		lua.Pop(1);
		bool ret = mapEnemyCharacterForLua.IsTargetInStartAttackArea();
		lua.SetTop(0);
		lua.PushBoolean(ret);
		return 1;
	}

	public static int IsValidAttackTime_Glue(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("IsValidAttackTime is function not static.");
		}
		lua.GetField(1, "this");
		MapEnemyCharacterForLua mapEnemyCharacterForLua = lua.ToObject(-1) as MapEnemyCharacterForLua;
		lua.Pop(1);
		bool ret = mapEnemyCharacterForLua.IsValidAttackTime();
		lua.SetTop(0);
		lua.PushBoolean(ret);
		return 1;
	}

	public static int IsLostTimeOver_Glue(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("IsLostTimeOver is function not static.");
		}
		lua.GetField(1, "this");
		MapEnemyCharacterForLua mapEnemyCharacterForLua = lua.ToObject(-1) as MapEnemyCharacterForLua;
		lua.Pop(1);
		bool ret = mapEnemyCharacterForLua.IsLostTimeOver();
		lua.SetTop(0);
		lua.PushBoolean(ret);
		return 1;
	}

	public static int IsNearInitPosition_Glue(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("IsNearInitPosition is function not static.");
		}
		lua.GetField(1, "this");
		MapEnemyCharacterForLua mapEnemyCharacterForLua = lua.ToObject(-1) as MapEnemyCharacterForLua;
		lua.Pop(1);
		bool ret = mapEnemyCharacterForLua.IsNearInitPosition();
		lua.SetTop(0);
		lua.PushBoolean(ret);
		return 1;
	}

	public static int IsNearMoveTargetPosition_Glue(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("IsNearMoveTargetPosition is function not static.");
		}
		lua.GetField(1, "this");
		MapEnemyCharacterForLua mapEnemyCharacterForLua = lua.ToObject(-1) as MapEnemyCharacterForLua;
		lua.Pop(1);
		bool ret = mapEnemyCharacterForLua.IsNearMoveTargetPosition();
		lua.SetTop(0);
		lua.PushBoolean(ret);
		return 1;
	}

	public static int IsDead_Glue(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("IsDead is function not static.");
		}
		lua.GetField(1, "this");
		MapEnemyCharacterForLua mapEnemyCharacterForLua = lua.ToObject(-1) as MapEnemyCharacterForLua;
		lua.Pop(1);
		bool ret = mapEnemyCharacterForLua.IsDead();
		lua.SetTop(0);
		lua.PushBoolean(ret);
		return 1;
	}

	public static int SetMoveTargetRandom_Glue(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("SetMoveTargetRandom is function not static.");
		}
		lua.GetField(1, "this");
		MapEnemyCharacterForLua mapEnemyCharacterForLua = lua.ToObject(-1) as MapEnemyCharacterForLua;
		lua.Pop(1);
		// The SetMoveTarget* functions take no arguments beyond the instance. They return 0, so a
		// script that assigns their result gets nil.
		mapEnemyCharacterForLua.SetMoveTargetRandom();
		lua.SetTop(0);
		return 0;
	}

	public static int SetMoveTargetPosition_Glue(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("SetMoveTargetPosition is function not static.");
		}
		lua.GetField(1, "this");
		MapEnemyCharacterForLua mapEnemyCharacterForLua = lua.ToObject(-1) as MapEnemyCharacterForLua;
		lua.Pop(1);
		mapEnemyCharacterForLua.SetMoveTargetPosition();
		lua.SetTop(0);
		return 0;
	}

	public static int SetMoveTargetInit_Glue(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("SetMoveTargetInit is function not static.");
		}
		lua.GetField(1, "this");
		MapEnemyCharacterForLua mapEnemyCharacterForLua = lua.ToObject(-1) as MapEnemyCharacterForLua;
		lua.Pop(1);
		mapEnemyCharacterForLua.SetMoveTargetInit();
		lua.SetTop(0);
		return 0;
	}

	public static int SetMoveTargetForward_Glue(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("SetMoveTargetForward is function not static.");
		}
		lua.GetField(1, "this");
		MapEnemyCharacterForLua mapEnemyCharacterForLua = lua.ToObject(-1) as MapEnemyCharacterForLua;
		lua.Pop(1);
		mapEnemyCharacterForLua.SetMoveTargetForward();
		lua.SetTop(0);
		return 0;
	}

	public static int SetMotion_Glue(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("SetMotion is function not static.");
		}
		lua.GetField(1, "this");
		MapEnemyCharacterForLua mapEnemyCharacterForLua = lua.ToObject(-1) as MapEnemyCharacterForLua;
		lua.Pop(1);
		// Argument 2 is the motion name and argument 3 the playback speed. The speed is read as a
		// double and narrowed to float before it is forwarded.
		string motionName = lua.ToString(2);
		float speed = (float)lua.ToNumber(3);
		mapEnemyCharacterForLua.SetMotion(motionName, speed);
		lua.SetTop(0);
		return 0;
	}

	public static int SetMotionParam_Glue(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("SetMotionParam is function not static.");
		}
		lua.GetField(1, "this");
		MapEnemyCharacterForLua mapEnemyCharacterForLua = lua.ToObject(-1) as MapEnemyCharacterForLua;
		lua.Pop(1);
		string motionName = lua.ToString(2);
		// ToBoolean follows Lua truthiness: only nil and false map to false, so a number 0 passed
		// here becomes true.
		bool isBody = lua.ToBoolean(3);
		mapEnemyCharacterForLua.SetMotionParam(motionName, isBody);
		lua.SetTop(0);
		return 0;
	}

	public static int SetSpeed_Glue(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("SetSpeed is function not static.");
		}
		lua.GetField(1, "this");
		MapEnemyCharacterForLua mapEnemyCharacterForLua = lua.ToObject(-1) as MapEnemyCharacterForLua;
		lua.Pop(1);
		// Argument 2 is the speed, narrowed from the Lua double to float.
		float speed = (float)lua.ToNumber(2);
		mapEnemyCharacterForLua.SetSpeed(speed);
		lua.SetTop(0);
		return 0;
	}

	public static int SetDirectionTo_Glue(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("SetDirectionTo is function not static.");
		}
		lua.GetField(1, "this");
		MapEnemyCharacterForLua mapEnemyCharacterForLua = lua.ToObject(-1) as MapEnemyCharacterForLua;
		lua.Pop(1);
		// Takes two coordinates only, x from argument 2 and z from argument 3; no y value is read.
		float x = (float)lua.ToNumber(2);
		float z = (float)lua.ToNumber(3);
		mapEnemyCharacterForLua.SetDirectionTo(x, z);
		lua.SetTop(0);
		return 0;
	}

	public static int ChangeScript_Glue(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("ChangeScript is function not static.");
		}
		lua.GetField(1, "this");
		MapEnemyCharacterForLua mapEnemyCharacterForLua = lua.ToObject(-1) as MapEnemyCharacterForLua;
		lua.Pop(1);
		// Argument 2 names the script to switch to. It is forwarded unchanged, and nothing is
		// returned to Lua.
		string scriptName = lua.ToString(2);
		mapEnemyCharacterForLua.ChangeScript(scriptName);
		lua.SetTop(0);
		return 0;
	}

	public static int SetCheseFlag_Glue(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("SetCheseFlag is function not static.");
		}
		lua.GetField(1, "this");
		MapEnemyCharacterForLua mapEnemyCharacterForLua = lua.ToObject(-1) as MapEnemyCharacterForLua;
		lua.Pop(1);
		// Uses the same truthiness rule as SetMotionParam, so omitting argument 2 reads as false.
		bool isChese = lua.ToBoolean(2);
		mapEnemyCharacterForLua.SetCheseFlag(isChese);
		lua.SetTop(0);
		return 0;
	}

	public static int SetAttackFlag_Glue(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("SetAttackFlag is function not static.");
		}
		lua.GetField(1, "this");
		MapEnemyCharacterForLua mapEnemyCharacterForLua = lua.ToObject(-1) as MapEnemyCharacterForLua;
		lua.Pop(1);
		// Same argument layout as SetCheseFlag: argument 2 is read as a Lua boolean and forwarded.
		bool isAttack = lua.ToBoolean(2);
		mapEnemyCharacterForLua.SetAttackFlag(isAttack);
		lua.SetTop(0);
		return 0;
	}

	public static int UpdateMove_Glue(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("UpdateMove is function not static.");
		}
		lua.GetField(1, "this");
		MapEnemyCharacterForLua mapEnemyCharacterForLua = lua.ToObject(-1) as MapEnemyCharacterForLua;
		lua.Pop(1);
		// UpdateMove and UpdateMoveFix only forward to the wrapper. Scripts decide which of them
		// to call and when.
		mapEnemyCharacterForLua.UpdateMove();
		lua.SetTop(0);
		return 0;
	}

	public static int UpdateMoveFix_Glue(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("UpdateMoveFix is function not static.");
		}
		lua.GetField(1, "this");
		MapEnemyCharacterForLua mapEnemyCharacterForLua = lua.ToObject(-1) as MapEnemyCharacterForLua;
		lua.Pop(1);
		mapEnemyCharacterForLua.UpdateMoveFix();
		lua.SetTop(0);
		return 0;
	}

	public static int AddEnemyRaderWave_Glue(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("AddEnemyRaderWave is function not static.");
		}
		lua.GetField(1, "this");
		MapEnemyCharacterForLua mapEnemyCharacterForLua = lua.ToObject(-1) as MapEnemyCharacterForLua;
		lua.Pop(1);
		// Forwards to the wrapper and returns no values to Lua.
		mapEnemyCharacterForLua.AddEnemyRaderWave();
		lua.SetTop(0);
		return 0;
	}

	public static int GetGameObject_Glue(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("GetGameObject is function not static.");
		}
		lua.GetField(1, "this");
		MapEnemyCharacterForLua mapEnemyCharacterForLua = lua.ToObject(-1) as MapEnemyCharacterForLua;
		lua.Pop(1);
		// The result is typed as object, and it is pushed as light userdata rather than wrapped in
		// an instance table, so scripts receive a raw handle without the MapEnemyObject methods.
		object ret = mapEnemyCharacterForLua.GetGameObject();
		lua.SetTop(0);
		// A null result becomes nil, so scripts can test it before passing the handle on.
		if (ret == null)
		{
			lua.PushNil();
		}
		else
		{
			lua.PushLightUserData(ret);
		}
		return 1;
	}

	public static int Destroy_Glue(ILuaState lua)
	{
		if (!lua.IsTable(1))
		{
			return lua.L_Error("Destroy is function not static.");
		}
		lua.GetField(1, "this");
		MapEnemyCharacterForLua mapEnemyCharacterForLua = lua.ToObject(-1) as MapEnemyCharacterForLua;
		lua.Pop(1);
		// Only the wrapper's Destroy runs here. The Lua table is left as it is, so its "this"
		// field still refers to the same wrapper afterwards.
		mapEnemyCharacterForLua.Destroy();
		lua.SetTop(0);
		return 0;
	}
}
