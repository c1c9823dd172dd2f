/*
 * Lets Lua scripts use MapPlayerCharacterForLua objects as tables whose "this" field holds the C#
 * object as light userdata and whose metatable is the library table. OpenLib builds that library
 * and makes it its own __index, so calls on an instance resolve to the glue functions. New,
 * GetComponent and PushInstance create instances by fetching the library through the global of the
 * same name.
 */
using UnityEngine;
using UniLua;
using TaldaDor.MkGo.Lua;

using Scene.Map;

public class LuaBind_MapPlayerCharacter : MkLuaLibInterface
{
	public string			LibName { get { return "MapPlayerCharacterObject"; } }
	public System.Type		BaseType { get { return typeof(MapPlayerCharacterForLua); } }

	public int OpenLib(ILuaState lua)
	{
		lua.SetTop(0);

		NameFuncPair[] library = {
			new NameFuncPair("SetProhibitRun", SetProhibitRun_Glue),
			new NameFuncPair("SetStaminaMax", SetStaminaMax_Glue),
			new NameFuncPair("New", __New_Glue),
			new NameFuncPair("GetComponent", __GetComponent_Glue)
		};
		lua.L_NewLib(library);

		// The library sits at index 1 after SetTop(0), so this copy becomes its own __index.
		lua.PushValue(1);
		lua.SetField(1, "__index");
		return 1;
	}

	public static void PushInstance(ILuaState lua, MapPlayerCharacterForLua instance)
	{
		lua.NewTable();
		lua.PushLightUserData(instance);
		lua.SetField(-2, "this");	// this
		lua.GetGlobal("MapPlayerCharacterObject");		// table lib
		// SetMetaTable pops the library, leaving the instance table on top as the pushed value.
		lua.SetMetaTable(-2);		// set lib to metatable (return at top)
	}

	public void PushInstance(ILuaState lua, object instance)
	{
		PushInstance(lua, (MapPlayerCharacterForLua)instance);
	}

	public static int __GetComponent_Glue(ILuaState lua)
	{
		GameObject instance = (GameObject)lua.ToObject(1);
		// The stack is cleared after reading the GameObject, so the single result lands at index
		// 1.
		lua.SetTop(0);
		MapPlayerCharacterForLua ret = instance.GetComponent<MapPlayerCharacterForLua>();
		if(ret == null) lua.PushNil();
		else PushInstance(lua, ret);
		return 1;
	}

	public static int __New_Glue(ILuaState lua)
	{
		lua.SetTop(0);
		lua.NewTable();
		lua.PushLightUserData(new MapPlayerCharacterForLua());
		lua.SetField(1, "this");
		lua.GetGlobal("MapPlayerCharacterObject");
		lua.SetMetaTable(1);
		return 1;
	}

	public static int SetProhibitRun_Glue(ILuaState lua)
	{
		// Colon-syntax calls pass the instance table as argument 1; a dot call puts something else
		// there and raises this error.
		if(!lua.IsTable(1)) return lua.L_Error("SetProhibitRun is function not static.");
		lua.GetField(1, "this");
		MapPlayerCharacterForLua self = lua.ToObject(-1) as MapPlayerCharacterForLua;
		lua.Pop(1);
		// Lua truthiness applies here: only nil, false or a missing argument give false.
		bool flag = lua.ToBoolean(2);
		self.SetProhibitRun(flag);
		lua.SetTop(0);
		return 0;
	}
	public static int SetStaminaMax_Glue(ILuaState lua)
	{
		if(!lua.IsTable(1)) return lua.L_Error("SetStaminaMax is function not static.");
		lua.GetField(1, "this");
		MapPlayerCharacterForLua self = lua.ToObject(-1) as MapPlayerCharacterForLua;
		lua.Pop(1);
		self.SetStaminaMax();
		lua.SetTop(0);
		return 0;
	}
}
