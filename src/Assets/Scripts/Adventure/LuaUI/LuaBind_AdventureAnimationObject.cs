/*
 * Exposes Adventure.AnimationObject to Lua as the library AdventureAnimationObject. PushInstance
 * wraps a native object in a new table that holds it under "this" and uses the library table as
 * its metatable. The library is also its own __index, so scripts call methods with colon syntax.
 * Create and Bind take no self and return such a wrapper or nil, while the other functions read
 * their native object back out of self's "this". Each glue function clears the stack before
 * pushing, so its return count is exactly what it pushes.
 */
using System;
using UniLua;
using TaldaDor.MkGo.Lua;

public class LuaBind_AdventureAnimationObject: MkLuaLibInterface
{
	public LuaBind_AdventureAnimationObject(){
	}
	
	public string LibName 
	{
		get{
			return "AdventureAnimationObject";
		}
	}
	
	public Type BaseType
	{
		get{
			return typeof(Adventure.AnimationObject);
		}
	}
	
	public int OpenLib(UniLua.ILuaState lua_)
	{
		lua_.SetTop(0);
		NameFuncPair[] define_funcs_ = 
		{
			new NameFuncPair("Create", Create_Glue),
			new NameFuncPair("Bind", Bind_Glue),
			new NameFuncPair("Destroy", Destroy_Glue),
			new NameFuncPair("Load", Load_Glue),
			new NameFuncPair("Unload", Unload_Glue),
			new NameFuncPair("CrossFade", CrossFade_Glue),
		};
		lua_.L_NewLib(define_funcs_);
		// Index 1 holds the new library table because the stack was cleared first. Storing a copy
		// as its own "__index" lets wrapper tables find these functions, and returning 1 leaves
		// the table for the caller.
		lua_.PushValue(1);
		lua_.SetField(1, "__index");
		return 1;
	}
	
	public static void PushInstance(UniLua.ILuaState lua_, Adventure.AnimationObject instance_)
	{
		lua_.NewTable();
		lua_.PushLightUserData(instance_);
		lua_.SetField(-2, "this");
		// The metatable is fetched by global name, so methods only resolve if the library table is
		// stored under the global "AdventureAnimationObject".
		lua_.GetGlobal("AdventureAnimationObject");
		lua_.SetMetaTable(-2);
	}
	
	public void PushInstance(UniLua.ILuaState lua, object instance)
	{
		PushInstance(lua, (Adventure.AnimationObject)instance);
	}
	
	public static int Create_Glue(UniLua.ILuaState lua_)
	{
		Adventure.AnimationObject ret_ = Adventure.AnimationObject.Create(); 
		
		lua_.SetTop(0);
		
		if(ret_ == null){
			lua_.PushNil();
		}else{
			PushInstance(lua_, ret_);
		}
		
		return 1;
	}
	
	public static int Bind_Glue(UniLua.ILuaState lua_)
	{
		// Takes "this" from a wrapper table, or else the raw value at index 1. The direct cast
		// raises InvalidCastException for any non-null value that is not a GameObject.
		UnityEngine.GameObject arg0 = null;
		if( lua_.IsTable(1) ){
			lua_.GetField(1, "this");
			arg0 = (UnityEngine.GameObject)lua_.ToObject(-1);
			lua_.Pop(1);
		}else{
			arg0 = (UnityEngine.GameObject)lua_.ToObject(1);
		}
		
		Adventure.AnimationObject ret_ = Adventure.AnimationObject.Bind(  arg0  ); 
		
		lua_.SetTop(0);
		
		if(ret_ == null){
			lua_.PushNil();
		}else{
			PushInstance(lua_, ret_);
		}
		
		return 1;
	}
	
	public static int Destroy_Glue(UniLua.ILuaState lua_)
	{
		if(!lua_.IsTable(1))
		{
			return lua_.L_Error("Destroy is function not static.");
		}
		
		//1st: self, 2nd: arguments
		
		lua_.GetField(1, "this");
		Adventure.AnimationObject nativeInst = lua_.ToObject(-1) as Adventure.AnimationObject;
		lua_.Pop(1);
		
		nativeInst.Destroy();
		
		lua_.SetTop(0);
		
		return 0;
	}
	
	public static int Load_Glue(UniLua.ILuaState lua_)
	{
		if(!lua_.IsTable(1))
		{
			return lua_.L_Error("Load is function not static.");
		}
		
		//1st: self, 2nd: arguments
		
		lua_.GetField(1, "this");
		Adventure.AnimationObject nativeInst = lua_.ToObject(-1) as Adventure.AnimationObject;
		lua_.Pop(1);
		
		// Here 1 is the 1st argument, 2 is the 2nd argument, ect..
		string arg0 = lua_.ToString(2);
		nativeInst.Load(  arg0  );
		
		lua_.SetTop(0);
		
		return 0;
	}
	
	public static int Unload_Glue(UniLua.ILuaState lua_)
	{
		if(!lua_.IsTable(1))
		{
			return lua_.L_Error("Unload is function not static.");
		}
		
		//1st: self, 2nd: arguments
		
		lua_.GetField(1, "this");
		Adventure.AnimationObject nativeInst = lua_.ToObject(-1) as Adventure.AnimationObject;
		lua_.Pop(1);
		
		nativeInst.Unload();
		
		lua_.SetTop(0);
		
		return 0;
	}
	
	public static int CrossFade_Glue(UniLua.ILuaState lua_)
	{
		if(!lua_.IsTable(1))
		{
			return lua_.L_Error("CrossFade is function not static.");
		}
		
		//1st: self, 2nd: arguments
		
		lua_.GetField(1, "this");
		Adventure.AnimationObject nativeInst = lua_.ToObject(-1) as Adventure.AnimationObject;
		lua_.Pop(1);
		
		// Here 1 is the 1st argument, 2 is the 2nd argument, ect..
		string arg0 = lua_.ToString(2);
		// For obj:CrossFade("walk", 0.3), index 2 holds "walk" and index 3 holds 0.3, which is
		// narrowed from a Lua number to float.
		float arg1 = (float)lua_.ToNumber(3);
		nativeInst.CrossFade(  arg0  ,   arg1  );
		
		lua_.SetTop(0);
		
		return 0;
	}
}
