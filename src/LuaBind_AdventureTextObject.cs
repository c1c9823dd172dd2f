using System;
using UniLua;
using TaldaDor.MkGo.Lua;

public class LuaBind_AdventureTextObject: MkLuaLibInterface
{
	public LuaBind_AdventureTextObject(){
	}
	
	public string LibName 
	{
		get{
			return "AdventureTextObject";
		}
	}
	
	public Type BaseType
	{
		get{
			return typeof(Adventure.TextObject);
		}
	}
	
	public int OpenLib(UniLua.ILuaState lua_)
	{
		lua_.SetTop(0);
		NameFuncPair[] define_funcs_ = 
		{
			new NameFuncPair("GetColor", Adventure.TextObject.GetColor),
			new NameFuncPair("SetColor", Adventure.TextObject.SetColor),
			new NameFuncPair("GetText", GetText_Glue),
			new NameFuncPair("SetText", SetText_Glue),
			new NameFuncPair("SetVisible", SetVisible_Glue),
			new NameFuncPair("Destroy", Destroy_Glue),
			new NameFuncPair("Craete", Craete_Glue),
			new NameFuncPair("Bind", Bind_Glue),
		};
		lua_.L_NewLib(define_funcs_);
		// The library table is its own __index, so instance tables created by PushInstance resolve
		// methods through it.
		lua_.PushValue(1);
		lua_.SetField(1, "__index");
		return 1;
	}
	
	public static void PushInstance(UniLua.ILuaState lua_, Adventure.TextObject instance_)
	{
		lua_.NewTable();
		lua_.PushLightUserData(instance_);
		lua_.SetField(-2, "this");
		// Requires the library to be registered under the global AdventureTextObject first.
		lua_.GetGlobal("AdventureTextObject");
		lua_.SetMetaTable(-2);
	}
	
	public void PushInstance(UniLua.ILuaState lua, object instance)
	{
		PushInstance(lua, (Adventure.TextObject)instance);
	}
	
	public static int GetText_Glue(UniLua.ILuaState lua_)
	{
		if(!lua_.IsTable(1))
		{
			return lua_.L_Error("GetText is function not static.");
		}
		
		//1st: self, 2nd: arguments
		
		lua_.GetField(1, "this");
		Adventure.TextObject nativeInst = lua_.ToObject(-1) as Adventure.TextObject;
		lua_.Pop(1);
		
		// The result is taken before SetTop clears the stack and is the only value pushed.
		string ret_ = nativeInst.GetText();
		
		lua_.SetTop(0);
		
		lua_.PushString(ret_);
		
		return 1;
	}
	
	public static int SetText_Glue(UniLua.ILuaState lua_)
	{
		if(!lua_.IsTable(1))
		{
			return lua_.L_Error("SetText is function not static.");
		}
		
		//1st: self, 2nd: arguments
		
		lua_.GetField(1, "this");
		Adventure.TextObject nativeInst = lua_.ToObject(-1) as Adventure.TextObject;
		lua_.Pop(1);
		
		// Here 1 is the 1st argument, 2 is the 2nd argument, ect..
		string arg0 = lua_.ToString(2);
		nativeInst.SetText(  arg0  );
		
		lua_.SetTop(0);
		
		return 0;
	}
	
	public static int SetVisible_Glue(UniLua.ILuaState lua_)
	{
		if(!lua_.IsTable(1))
		{
			return lua_.L_Error("SetVisible is function not static.");
		}
		
		//1st: self, 2nd: arguments
		
		lua_.GetField(1, "this");
		Adventure.TextObject nativeInst = lua_.ToObject(-1) as Adventure.TextObject;
		lua_.Pop(1);
		
		// Here 1 is the 1st argument, 2 is the 2nd argument, ect..
		bool arg0 = lua_.ToBoolean(2);
		nativeInst.SetVisible(  arg0  );
		
		lua_.SetTop(0);
		
		return 0;
	}
	
	public static int Destroy_Glue(UniLua.ILuaState lua_)
	{
		if(!lua_.IsTable(1))
		{
			return lua_.L_Error("Destroy is function not static.");
		}
		
		//1st: self, 2nd: arguments
		
		lua_.GetField(1, "this");
		Adventure.TextObject nativeInst = lua_.ToObject(-1) as Adventure.TextObject;
		lua_.Pop(1);
		
		nativeInst.Destroy();
		
		lua_.SetTop(0);
		
		return 0;
	}
	
	public static int Craete_Glue(UniLua.ILuaState lua_)
	{
		// Lua must call this by the exact registered spelling Craete.
		Adventure.TextObject ret_ = Adventure.TextObject.Craete(); 
		
		lua_.SetTop(0);
		
		// A null result reaches Lua as nil, not as a wrapper.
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
		// Accepts a wrapper table holding "this" or a raw GameObject; other values make the cast
		// throw.
		if( lua_.IsTable(1) ){
			lua_.GetField(1, "this");
			arg0 = (UnityEngine.GameObject)lua_.ToObject(-1);
			lua_.Pop(1);
		}else{
			arg0 = (UnityEngine.GameObject)lua_.ToObject(1);
		}
		
		Adventure.TextObject ret_ = Adventure.TextObject.Bind(  arg0  ); 
		
		lua_.SetTop(0);
		
		if(ret_ == null){
			lua_.PushNil();
		}else{
			PushInstance(lua_, ret_);
		}
		
		return 1;
	}
}
