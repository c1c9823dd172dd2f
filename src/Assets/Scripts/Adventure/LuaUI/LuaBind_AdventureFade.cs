/*
 * Exposes Adventure.Fade to Lua as the library AdventureFade. Native instances reach scripts as
 * tables that keep the object under "this" and take the library table as metatable, which is also
 * its own __index, so scripts write fade:FadeOut(). Bind is the only glue function called without
 * self. SetFadeTime, the plain, slide and shutter fades, and IsFading each check that self is a
 * table, read the native Fade from "this", call the matching method and clear the stack. GetColor
 * and SetColor are Fade's own static Lua functions, registered as they are. Only SetFadeTime takes
 * an argument, and IsFading is the only self method that returns a value.
 */
using System;
using UniLua;
using TaldaDor.MkGo.Lua;

public class LuaBind_AdventureFade: MkLuaLibInterface
{
	public LuaBind_AdventureFade(){
	}
	
	public string LibName 
	{
		get{
			return "AdventureFade";
		}
	}
	
	public Type BaseType
	{
		get{
			return typeof(Adventure.Fade);
		}
	}
	
	public int OpenLib(UniLua.ILuaState lua_)
	{
		// Emptying the stack first makes the table from L_NewLib land at index 1, the absolute
		// index used by the next two calls.
		lua_.SetTop(0);
		NameFuncPair[] define_funcs_ = 
		{
			new NameFuncPair("GetColor", Adventure.Fade.GetColor),
			new NameFuncPair("SetColor", Adventure.Fade.SetColor),
			new NameFuncPair("Bind", Bind_Glue),
			new NameFuncPair("SetFadeTime", SetFadeTime_Glue),
			new NameFuncPair("FadeOut", FadeOut_Glue),
			new NameFuncPair("FadeIn", FadeIn_Glue),
			new NameFuncPair("FadeOutSlideL", FadeOutSlideL_Glue),
			new NameFuncPair("FadeOutSlideR", FadeOutSlideR_Glue),
			new NameFuncPair("FadeInSlideL", FadeInSlideL_Glue),
			new NameFuncPair("FadeInSlideR", FadeInSlideR_Glue),
			new NameFuncPair("FadeOutShutterT", FadeOutShutterT_Glue),
			new NameFuncPair("FadeOutShutterB", FadeOutShutterB_Glue),
			new NameFuncPair("FadeInShutterT", FadeInShutterT_Glue),
			new NameFuncPair("FadeInShutterB", FadeInShutterB_Glue),
			new NameFuncPair("IsFading", IsFading_Glue),
		};
		lua_.L_NewLib(define_funcs_);
		lua_.PushValue(1);
		lua_.SetField(1, "__index");
		return 1;
	}
	
	public static void PushInstance(UniLua.ILuaState lua_, Adventure.Fade instance_)
	{
		// A fresh table is made on each push, so two wrappers of the same Fade are distinct,
		// unequal Lua tables even though their "this" refers to one object.
		lua_.NewTable();
		lua_.PushLightUserData(instance_);
		lua_.SetField(-2, "this");
		// Looked up by global name, so the wrapper only gets its methods if the library table has
		// been stored as the global "AdventureFade".
		lua_.GetGlobal("AdventureFade");
		lua_.SetMetaTable(-2);
	}
	
	public void PushInstance(UniLua.ILuaState lua, object instance)
	{
		PushInstance(lua, (Adventure.Fade)instance);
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
		
		// Bind's result is taken before the stack is cleared. A null result is pushed as nil, so
		// scripts receive nil rather than a wrapper.
		Adventure.Fade ret_ = Adventure.Fade.Bind(  arg0  ); 
		
		lua_.SetTop(0);
		
		if(ret_ == null){
			lua_.PushNil();
		}else{
			PushInstance(lua_, ret_);
		}
		
		return 1;
	}
	
	public static int SetFadeTime_Glue(UniLua.ILuaState lua_)
	{
		if(!lua_.IsTable(1))
		{
			// Reached for calls such as AdventureFade.SetFadeTime(1) made without self; L_Error
			// raises the message as a Lua error.
			return lua_.L_Error("SetFadeTime is function not static.");
		}
		
		//1st: self, 2nd: arguments
		
		lua_.GetField(1, "this");
		Adventure.Fade nativeInst = lua_.ToObject(-1) as Adventure.Fade;
		// Removing the "this" value restores the stack to self plus arguments before the arguments
		// are read.
		lua_.Pop(1);
		
		// Here 1 is the 1st argument, 2 is the 2nd argument, ect..
		float arg0 = (float)lua_.ToNumber(2);
		// fade:SetFadeTime(1.5) leaves self at index 1 and 1.5 at index 2, which has just been
		// narrowed to float.
		nativeInst.SetFadeTime(  arg0  );
		
		lua_.SetTop(0);
		
		return 0;
	}
	
	public static int FadeOut_Glue(UniLua.ILuaState lua_)
	{
		if(!lua_.IsTable(1))
		{
			return lua_.L_Error("FadeOut is function not static.");
		}
		
		//1st: self, 2nd: arguments
		
		lua_.GetField(1, "this");
		Adventure.Fade nativeInst = lua_.ToObject(-1) as Adventure.Fade;
		lua_.Pop(1);
		
		nativeInst.FadeOut();
		
		lua_.SetTop(0);
		
		return 0;
	}
	
	public static int FadeIn_Glue(UniLua.ILuaState lua_)
	{
		if(!lua_.IsTable(1))
		{
			return lua_.L_Error("FadeIn is function not static.");
		}
		
		//1st: self, 2nd: arguments
		
		lua_.GetField(1, "this");
		Adventure.Fade nativeInst = lua_.ToObject(-1) as Adventure.Fade;
		lua_.Pop(1);
		
		nativeInst.FadeIn();
		
		lua_.SetTop(0);
		
		return 0;
	}
	
	/// <summary>
	/// This and the slide and shutter variants below share one shape and differ only in which Fade
	/// method they call.
	/// </summary>
	public static int FadeOutSlideL_Glue(UniLua.ILuaState lua_)
	{
		if(!lua_.IsTable(1))
		{
			return lua_.L_Error("FadeOutSlideL is function not static.");
		}
		
		//1st: self, 2nd: arguments
		
		lua_.GetField(1, "this");
		Adventure.Fade nativeInst = lua_.ToObject(-1) as Adventure.Fade;
		lua_.Pop(1);
		
		nativeInst.FadeOutSlideL();
		
		lua_.SetTop(0);
		
		return 0;
	}
	
	public static int FadeOutSlideR_Glue(UniLua.ILuaState lua_)
	{
		if(!lua_.IsTable(1))
		{
			return lua_.L_Error("FadeOutSlideR is function not static.");
		}
		
		//1st: self, 2nd: arguments
		
		lua_.GetField(1, "this");
		Adventure.Fade nativeInst = lua_.ToObject(-1) as Adventure.Fade;
		lua_.Pop(1);
		
		nativeInst.FadeOutSlideR();
		
		lua_.SetTop(0);
		
		return 0;
	}
	
	public static int FadeInSlideL_Glue(UniLua.ILuaState lua_)
	{
		if(!lua_.IsTable(1))
		{
			return lua_.L_Error("FadeInSlideL is function not static.");
		}
		
		//1st: self, 2nd: arguments
		
		lua_.GetField(1, "this");
		Adventure.Fade nativeInst = lua_.ToObject(-1) as Adventure.Fade;
		lua_.Pop(1);
		
		nativeInst.FadeInSlideL();
		
		lua_.SetTop(0);
		
		return 0;
	}
	
	public static int FadeInSlideR_Glue(UniLua.ILuaState lua_)
	{
		if(!lua_.IsTable(1))
		{
			return lua_.L_Error("FadeInSlideR is function not static.");
		}
		
		//1st: self, 2nd: arguments
		
		lua_.GetField(1, "this");
		Adventure.Fade nativeInst = lua_.ToObject(-1) as Adventure.Fade;
		lua_.Pop(1);
		
		nativeInst.FadeInSlideR();
		
		lua_.SetTop(0);
		
		return 0;
	}
	
	public static int FadeOutShutterT_Glue(UniLua.ILuaState lua_)
	{
		if(!lua_.IsTable(1))
		{
			return lua_.L_Error("FadeOutShutterT is function not static.");
		}
		
		//1st: self, 2nd: arguments
		
		lua_.GetField(1, "this");
		Adventure.Fade nativeInst = lua_.ToObject(-1) as Adventure.Fade;
		lua_.Pop(1);
		
		nativeInst.FadeOutShutterT();
		
		lua_.SetTop(0);
		
		return 0;
	}
	
	public static int FadeOutShutterB_Glue(UniLua.ILuaState lua_)
	{
		if(!lua_.IsTable(1))
		{
			return lua_.L_Error("FadeOutShutterB is function not static.");
		}
		
		//1st: self, 2nd: arguments
		
		lua_.GetField(1, "this");
		Adventure.Fade nativeInst = lua_.ToObject(-1) as Adventure.Fade;
		lua_.Pop(1);
		
		nativeInst.FadeOutShutterB();
		
		lua_.SetTop(0);
		
		return 0;
	}
	
	public static int FadeInShutterT_Glue(UniLua.ILuaState lua_)
	{
		if(!lua_.IsTable(1))
		{
			return lua_.L_Error("FadeInShutterT is function not static.");
		}
		
		//1st: self, 2nd: arguments
		
		lua_.GetField(1, "this");
		Adventure.Fade nativeInst = lua_.ToObject(-1) as Adventure.Fade;
		lua_.Pop(1);
		
		nativeInst.FadeInShutterT();
		
		lua_.SetTop(0);
		
		return 0;
	}
	
	public static int FadeInShutterB_Glue(UniLua.ILuaState lua_)
	{
		if(!lua_.IsTable(1))
		{
			return lua_.L_Error("FadeInShutterB is function not static.");
		}
		
		//1st: self, 2nd: arguments
		
		lua_.GetField(1, "this");
		Adventure.Fade nativeInst = lua_.ToObject(-1) as Adventure.Fade;
		lua_.Pop(1);
		
		nativeInst.FadeInShutterB();
		
		lua_.SetTop(0);
		
		return 0;
	}
	
	public static int IsFading_Glue(UniLua.ILuaState lua_)
	{
		if(!lua_.IsTable(1))
		{
			return lua_.L_Error("IsFading is function not static.");
		}
		
		//1st: self, 2nd: arguments
		
		lua_.GetField(1, "this");
		Adventure.Fade nativeInst = lua_.ToObject(-1) as Adventure.Fade;
		lua_.Pop(1);
		
		bool ret_ = nativeInst.IsFading();
		
		lua_.SetTop(0);
		
		// Pushed after clearing, the Lua boolean is the only value on the stack, matching the
		// returned 1.
		lua_.PushBoolean(ret_);
		
		return 1;
	}
}
