/*
 * Exposes Adventure.Blind to Lua as the library AdventureBlind, using the same wrapper scheme:
 * instances are tables holding the native object under "this", with the library as metatable and
 * __index. Bind and GetComponent return such a wrapper or nil. The setters, BlindIn, BlindOut and
 * IsBling act on the wrapper passed as self. GetColor and SetColor are Blind's own static
 * functions registered as they are, so they read and write the Lua stack themselves.
 */
using System;
using UniLua;
using TaldaDor.MkGo.Lua;

public class LuaBind_AdventureBlind: MkLuaLibInterface
{
	public LuaBind_AdventureBlind(){
	}
	
	public string LibName 
	{
		get{
			return "AdventureBlind";
		}
	}
	
	public Type BaseType
	{
		get{
			return typeof(Adventure.Blind);
		}
	}
	
	public int OpenLib(UniLua.ILuaState lua_)
	{
		lua_.SetTop(0);
		// The first two entries take the ILuaState directly and bypass the glue pattern used
		// below, so their argument handling lives in Blind rather than here.
		NameFuncPair[] define_funcs_ = 
		{
			new NameFuncPair("GetColor", Adventure.Blind.GetColor),
			new NameFuncPair("SetColor", Adventure.Blind.SetColor),
			new NameFuncPair("Bind", Bind_Glue),
			new NameFuncPair("SetBlindAlpha", SetBlindAlpha_Glue),
			new NameFuncPair("SetBlindTime", SetBlindTime_Glue),
			new NameFuncPair("BlindIn", BlindIn_Glue),
			new NameFuncPair("BlindOut", BlindOut_Glue),
			new NameFuncPair("IsBling", IsBling_Glue),
			new NameFuncPair("GetComponent", __GetComponent_Glue),
		};
		lua_.L_NewLib(define_funcs_);
		lua_.PushValue(1);
		lua_.SetField(1, "__index");
		return 1;
	}
	
	public static void PushInstance(UniLua.ILuaState lua_, Adventure.Blind instance_)
	{
		lua_.NewTable();
		lua_.PushLightUserData(instance_);
		lua_.SetField(-2, "this");
		lua_.GetGlobal("AdventureBlind");
		lua_.SetMetaTable(-2);
	}
	
	public void PushInstance(UniLua.ILuaState lua, object instance)
	{
		PushInstance(lua, (Adventure.Blind)instance);
	}
	
	public static int __GetComponent_Glue(UniLua.ILuaState lua_)
	{
		// Unlike Bind, this does not unwrap a table: index 1 must be the GameObject itself.
		UnityEngine.GameObject arg0 = (UnityEngine.GameObject)lua_.ToObject(1);
		
		lua_.SetTop(0);
		// Unity's GetComponent yields null when the GameObject has no Blind, and that null reaches
		// Lua as nil.
		Adventure.Blind ret_ = arg0.GetComponent<Adventure.Blind>(); 
		
		if(ret_ == null){
			lua_.PushNil();
		}else{
			PushInstance(lua_, ret_);
		}
		
		return 1;
	}
	
	public static int Bind_Glue(UniLua.ILuaState lua_)
	{
		UnityEngine.GameObject arg0 = null;
		if( lua_.IsTable(1) ){
			lua_.GetField(1, "this");
			arg0 = (UnityEngine.GameObject)lua_.ToObject(-1);
			lua_.Pop(1);
		}else{
			arg0 = (UnityEngine.GameObject)lua_.ToObject(1);
		}
		
		Adventure.Blind ret_ = Adventure.Blind.Bind(  arg0  ); 
		
		lua_.SetTop(0);
		
		if(ret_ == null){
			lua_.PushNil();
		}else{
			PushInstance(lua_, ret_);
		}
		
		return 1;
	}
	
	public static int SetBlindAlpha_Glue(UniLua.ILuaState lua_)
	{
		// A non-table first argument means the call was made with a dot and no self. It stops with
		// a Lua error before touching any native object.
		if(!lua_.IsTable(1))
		{
			return lua_.L_Error("SetBlindAlpha is function not static.");
		}
		
		//1st: self, 2nd: arguments
		
		lua_.GetField(1, "this");
		Adventure.Blind nativeInst = lua_.ToObject(-1) as Adventure.Blind;
		lua_.Pop(1);
		
		// Here 1 is the 1st argument, 2 is the 2nd argument, ect..
		float arg0 = (float)lua_.ToNumber(2);
		// Self occupies index 1, so obj:SetBlindAlpha(0.5) arrives with 0.5 at index 2, read just
		// above as a float.
		nativeInst.SetBlindAlpha(  arg0  );
		
		lua_.SetTop(0);
		
		return 0;
	}
	
	public static int SetBlindTime_Glue(UniLua.ILuaState lua_)
	{
		if(!lua_.IsTable(1))
		{
			return lua_.L_Error("SetBlindTime is function not static.");
		}
		
		//1st: self, 2nd: arguments
		
		lua_.GetField(1, "this");
		Adventure.Blind nativeInst = lua_.ToObject(-1) as Adventure.Blind;
		lua_.Pop(1);
		
		// Here 1 is the 1st argument, 2 is the 2nd argument, ect..
		float arg0 = (float)lua_.ToNumber(2);
		nativeInst.SetBlindTime(  arg0  );
		
		lua_.SetTop(0);
		
		return 0;
	}
	
	public static int BlindIn_Glue(UniLua.ILuaState lua_)
	{
		if(!lua_.IsTable(1))
		{
			return lua_.L_Error("BlindIn is function not static.");
		}
		
		//1st: self, 2nd: arguments
		
		lua_.GetField(1, "this");
		Adventure.Blind nativeInst = lua_.ToObject(-1) as Adventure.Blind;
		lua_.Pop(1);
		
		nativeInst.BlindIn();
		
		lua_.SetTop(0);
		
		return 0;
	}
	
	public static int BlindOut_Glue(UniLua.ILuaState lua_)
	{
		if(!lua_.IsTable(1))
		{
			return lua_.L_Error("BlindOut is function not static.");
		}
		
		//1st: self, 2nd: arguments
		
		lua_.GetField(1, "this");
		Adventure.Blind nativeInst = lua_.ToObject(-1) as Adventure.Blind;
		lua_.Pop(1);
		
		nativeInst.BlindOut();
		
		lua_.SetTop(0);
		
		return 0;
	}
	
	public static int IsBling_Glue(UniLua.ILuaState lua_)
	{
		if(!lua_.IsTable(1))
		{
			return lua_.L_Error("IsBling is function not static.");
		}
		
		//1st: self, 2nd: arguments
		
		lua_.GetField(1, "this");
		Adventure.Blind nativeInst = lua_.ToObject(-1) as Adventure.Blind;
		lua_.Pop(1);
		
		bool ret_ = nativeInst.IsBling();
		
		lua_.SetTop(0);
		
		// The bool is pushed after the stack is cleared, so it is the single value the returned 1
		// refers to.
		lua_.PushBoolean(ret_);
		
		return 1;
	}
}
