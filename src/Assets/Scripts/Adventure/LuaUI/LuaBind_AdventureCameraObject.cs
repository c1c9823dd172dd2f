/*
 * Exposes Adventure.CameraObject to Lua as the library AdventureCameraObject. Native cameras are
 * wrapped in tables that keep the object under "this" and use the library as metatable and
 * __index. Bind and GetMainCamera are called without self and return a wrapper or nil.
 * GetFieldOfView and SetFieldOfView need a wrapper as self.
 */
using System;
using UniLua;
using TaldaDor.MkGo.Lua;

public class LuaBind_AdventureCameraObject: MkLuaLibInterface
{
	public LuaBind_AdventureCameraObject(){
	}
	
	public string LibName 
	{
		get{
			return "AdventureCameraObject";
		}
	}
	
	public Type BaseType
	{
		get{
			return typeof(Adventure.CameraObject);
		}
	}
	
	public int OpenLib(UniLua.ILuaState lua_)
	{
		lua_.SetTop(0);
		NameFuncPair[] define_funcs_ = 
		{
			new NameFuncPair("Bind", Bind_Glue),
			new NameFuncPair("GetMainCamera", GetMainCamera_Glue),
			new NameFuncPair("GetFieldOfView", GetFieldOfView_Glue),
			new NameFuncPair("SetFieldOfView", SetFieldOfView_Glue),
		};
		lua_.L_NewLib(define_funcs_);
		// SetField consumes the copy, leaving only the library table on the stack for the single
		// return value.
		lua_.PushValue(1);
		lua_.SetField(1, "__index");
		return 1;
	}
	
	public static void PushInstance(UniLua.ILuaState lua_, Adventure.CameraObject instance_)
	{
		lua_.NewTable();
		lua_.PushLightUserData(instance_);
		lua_.SetField(-2, "this");
		lua_.GetGlobal("AdventureCameraObject");
		lua_.SetMetaTable(-2);
	}
	
	public void PushInstance(UniLua.ILuaState lua, object instance)
	{
		PushInstance(lua, (Adventure.CameraObject)instance);
	}
	
	public static int Bind_Glue(UniLua.ILuaState lua_)
	{
		UnityEngine.GameObject arg0 = null;
		// A wrapper table is unwrapped through its "this" field; any other value at index 1 is
		// cast as it is.
		if( lua_.IsTable(1) ){
			lua_.GetField(1, "this");
			arg0 = (UnityEngine.GameObject)lua_.ToObject(-1);
			lua_.Pop(1);
		}else{
			arg0 = (UnityEngine.GameObject)lua_.ToObject(1);
		}
		
		Adventure.CameraObject ret_ = Adventure.CameraObject.Bind(  arg0  ); 
		
		lua_.SetTop(0);
		
		if(ret_ == null){
			lua_.PushNil();
		}else{
			PushInstance(lua_, ret_);
		}
		
		return 1;
	}
	
	public static int GetMainCamera_Glue(UniLua.ILuaState lua_)
	{
		// Reads no arguments and ignores any that are passed. The stack is cleared afterwards so
		// the wrapper or nil is the only result.
		Adventure.CameraObject ret_ = Adventure.CameraObject.GetMainCamera(); 
		
		lua_.SetTop(0);
		
		if(ret_ == null){
			lua_.PushNil();
		}else{
			PushInstance(lua_, ret_);
		}
		
		return 1;
	}
	
	public static int GetFieldOfView_Glue(UniLua.ILuaState lua_)
	{
		if(!lua_.IsTable(1))
		{
			return lua_.L_Error("GetFieldOfView is function not static.");
		}
		
		//1st: self, 2nd: arguments
		
		lua_.GetField(1, "this");
		Adventure.CameraObject nativeInst = lua_.ToObject(-1) as Adventure.CameraObject;
		lua_.Pop(1);
		
		float ret_ = nativeInst.GetFieldOfView();
		
		lua_.SetTop(0);
		
		// The float widens to a Lua number without loss.
		lua_.PushNumber(ret_);
		
		return 1;
	}
	
	public static int SetFieldOfView_Glue(UniLua.ILuaState lua_)
	{
		if(!lua_.IsTable(1))
		{
			return lua_.L_Error("SetFieldOfView is function not static.");
		}
		
		//1st: self, 2nd: arguments
		
		lua_.GetField(1, "this");
		Adventure.CameraObject nativeInst = lua_.ToObject(-1) as Adventure.CameraObject;
		lua_.Pop(1);
		
		// Here 1 is the 1st argument, 2 is the 2nd argument, ect..
		float arg0 = (float)lua_.ToNumber(2);
		// Index 2 is the first argument after self, so cam:SetFieldOfView(60) reads 60 just above.
		nativeInst.SetFieldOfView(  arg0  );
		
		lua_.SetTop(0);
		
		return 0;
	}
}
