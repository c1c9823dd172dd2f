/*
 * Registers a Lua library named "AdventureSystem" whose functions forward to
 * Adventure.AdventureSystemForLua. OpenLib makes the function table its own __index. A table
 * pushed by PushInstance holds the native object in "this" and uses the global AdventureSystem as
 * its metatable, so method calls on it find OnSetScript. Instance_Glue returns such a table, or
 * nil when no instance exists.
 */
using System;
using UniLua;
using TaldaDor.MkGo.Lua;

public class LuaBind_AdventureSystem: MkLuaLibInterface
{
	public LuaBind_AdventureSystem(){
	}
	
	public string LibName 
	{
		get{
			return "AdventureSystem";
		}
	}
	
	public Type BaseType
	{
		get{
			return typeof(Adventure.AdventureSystemForLua);
		}
	}
	
	public int OpenLib(UniLua.ILuaState lua_)
	{
		lua_.SetTop(0);
		NameFuncPair[] define_funcs_ = 
		{
			new NameFuncPair("OnSetScript", OnSetScript_Glue),
			new NameFuncPair("Instance", Instance_Glue),
		};
		lua_.L_NewLib(define_funcs_);
		// The stack was cleared first, so the new library table sits at index 1; a copy of it is
		// stored as its own __index.
		lua_.PushValue(1);
		lua_.SetField(1, "__index");
		return 1;
	}
	
	public static void PushInstance(UniLua.ILuaState lua_, Adventure.AdventureSystemForLua instance_)
	{
		lua_.NewTable();
		lua_.PushLightUserData(instance_);
		lua_.SetField(-2, "this");
		// This relies on the library already being registered under the global name
		// AdventureSystem.
		lua_.GetGlobal("AdventureSystem");
		lua_.SetMetaTable(-2);
	}
	
	public void PushInstance(UniLua.ILuaState lua, object instance)
	{
		PushInstance(lua, (Adventure.AdventureSystemForLua)instance);
	}
	
	public static int OnSetScript_Glue(UniLua.ILuaState lua_)
	{
		if(!lua_.IsTable(1))
		{
			return lua_.L_Error("OnSetScript is function not static.");
		}
		
		//1st: self, 2nd: arguments
		
		lua_.GetField(1, "this");
		Adventure.AdventureSystemForLua nativeInst = lua_.ToObject(-1) as Adventure.AdventureSystemForLua;
		lua_.Pop(1);
		
		// Here 1 is the 1st argument, 2 is the 2nd argument, ect..
		bool arg0 = lua_.ToBoolean(2);
		nativeInst.OnSetScript(  arg0  );
		
		lua_.SetTop(0);
		
		return 0;
	}
	
	public static int Instance_Glue(UniLua.ILuaState lua_)
	{
		Adventure.AdventureSystemForLua ret_ = Adventure.AdventureSystemForLua.Instance(); 
		
		lua_.SetTop(0);
		
		if(ret_ == null){
			lua_.PushNil();
		}else{
			PushInstance(lua_, ret_);
		}
		
		return 1;
	}
}
