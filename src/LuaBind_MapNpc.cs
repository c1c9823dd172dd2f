using UnityEngine;
using UniLua;
using TaldaDor.MkGo.Lua;

using Scene.Map;

/// <summary>
/// Exposes MapNpcForLua as "MapNpc". Create is bound directly and handles the Lua stack itself.
/// </summary>
public class LuaBind_MapNpc : MkLuaLibInterface
{
	public string			LibName { get { return "MapNpc"; } }
	public System.Type		BaseType { get { return typeof(MapNpcForLua); } }

	public int OpenLib(ILuaState lua)
	{
		lua.SetTop(0);

		NameFuncPair[] library = {
			new NameFuncPair("Create", MapNpcForLua.Create),
			new NameFuncPair("Destroy", Destroy_Glue),
			new NameFuncPair("Load", Load_Glue),
			new NameFuncPair("New", __New_Glue),
			new NameFuncPair("GetComponent", __GetComponent_Glue)
		};
		lua.L_NewLib(library);

		lua.PushValue(1);
		lua.SetField(1, "__index");
		return 1;
	}

	public static void PushInstance(ILuaState lua, MapNpcForLua instance)
	{
		lua.NewTable();
		lua.PushLightUserData(instance);
		lua.SetField(-2, "this");	// this
		lua.GetGlobal("MapNpc");		// table lib
		lua.SetMetaTable(-2);		// set lib to metatable (return at top)
	}

	public void PushInstance(ILuaState lua, object instance)
	{
		PushInstance(lua, (MapNpcForLua)instance);
	}

	public static int __GetComponent_Glue(ILuaState lua)
	{
		// Argument 1 must be a raw GameObject. It is read before clearing discards it.
		GameObject instance = (GameObject)lua.ToObject(1);
		lua.SetTop(0);
		MapNpcForLua ret = instance.GetComponent<MapNpcForLua>();
		if(ret == null) lua.PushNil();
		else PushInstance(lua, ret);
		return 1;
	}

	public static int __New_Glue(ILuaState lua)
	{
		lua.SetTop(0);
		lua.NewTable();
		lua.PushLightUserData(new MapNpcForLua());
		lua.SetField(1, "this");
		lua.GetGlobal("MapNpc");
		lua.SetMetaTable(1);
		return 1;
	}

	public static int Destroy_Glue(ILuaState lua)
	{
		// Requires colon-call syntax so the wrapper table is argument 1.
		if(!lua.IsTable(1)) return lua.L_Error("Destroy is function not static.");
		lua.GetField(1, "this");
		MapNpcForLua self = lua.ToObject(-1) as MapNpcForLua;
		lua.Pop(1);
		self.Destroy();
		lua.SetTop(0);
		return 0;
	}
	public static int Load_Glue(ILuaState lua)
	{
		if(!lua.IsTable(1)) return lua.L_Error("Load is function not static.");
		lua.GetField(1, "this");
		MapNpcForLua self = lua.ToObject(-1) as MapNpcForLua;
		lua.Pop(1);
		string arg1 = lua.ToString(2);
		// A missing or non-numeric third argument reads as 0.
		float arg2 = (float)lua.ToNumber(3);
		string arg3 = lua.ToString(4);
		self.Load(arg1, arg2, arg3);
		lua.SetTop(0);
		return 0;
	}
}
