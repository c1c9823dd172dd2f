/*
 * Exposes Adventure.QuaternionForLua to Lua as one table of its static functions plus New, which
 * serves as both library and instance metatable. An instance is a Lua table whose this field holds
 * the C# object as light userdata. PushInstance and New fetch the metatable from the global
 * QuaternionForLua, so OpenLib's result must be stored there first, as MkLua.Require does.
 */
using System;
using UniLua;
using TaldaDor.MkGo.Lua;

public class LuaBind_QuaternionForLua: MkLuaLibInterface
{
	public LuaBind_QuaternionForLua(){
	}
	
	public string LibName 
	{
		get{
			return "QuaternionForLua";
		}
	}
	
	public Type BaseType
	{
		get{
			return typeof(Adventure.QuaternionForLua);
		}
	}
	
	public int OpenLib(UniLua.ILuaState lua_)
	{
		lua_.SetTop(0);
		NameFuncPair[] define_funcs_ = 
		{
			new NameFuncPair("Angle", Adventure.QuaternionForLua.Angle),
			new NameFuncPair("AngleAxis", Adventure.QuaternionForLua.AngleAxis),
			new NameFuncPair("Dot", Adventure.QuaternionForLua.Dot),
			new NameFuncPair("Euler", Adventure.QuaternionForLua.Euler),
			new NameFuncPair("LookRotation", Adventure.QuaternionForLua.LookRotation),
			new NameFuncPair("Slerp", Adventure.QuaternionForLua.Slerp),
			new NameFuncPair("MultiQuaternion", Adventure.QuaternionForLua.MultiQuaternion),
			new NameFuncPair("MultiVector3", Adventure.QuaternionForLua.MultiVector3),
			new NameFuncPair("New", __New_Glue),
		};
		lua_.L_NewLib(define_funcs_);
		// SetTop(0) emptied the stack, so the new table sits at index 1. Making its __index itself
		// lets instances find these functions.
		lua_.PushValue(1);
		lua_.SetField(1, "__index");
		return 1;
	}
	
	public static void PushInstance(UniLua.ILuaState lua_, Adventure.QuaternionForLua instance_)
	{
		lua_.NewTable();
		lua_.PushLightUserData(instance_);
		lua_.SetField(-2, "this");
		lua_.GetGlobal("QuaternionForLua");
		lua_.SetMetaTable(-2);
	}
	
	public void PushInstance(UniLua.ILuaState lua, object instance)
	{
		PushInstance(lua, (Adventure.QuaternionForLua)instance);
	}
	
	public static int __New_Glue(UniLua.ILuaState lua_)
	{
		// Any arguments given to New are dropped.
		lua_.SetTop(0);
		
		lua_.NewTable();
		lua_.PushLightUserData(new Adventure.QuaternionForLua());
		lua_.SetField(1, "this");
		lua_.GetGlobal("QuaternionForLua");
		lua_.SetMetaTable(1);
		
		return 1;
	}
}
