using System;
using UniLua;
using TaldaDor.MkGo.Lua;

public class LuaBind_AdventureTransformObject: MkLuaLibInterface
{
	public LuaBind_AdventureTransformObject(){
	}
	
	public string LibName 
	{
		get{
			return "AdventureTransformObject";
		}
	}
	
	public Type BaseType
	{
		get{
			return typeof(Adventure.TransformObject);
		}
	}
	
	public int OpenLib(UniLua.ILuaState lua_)
	{
		lua_.SetTop(0);
		// The entries taken straight from TransformObject handle the Lua stack themselves.
		NameFuncPair[] define_funcs_ = 
		{
			new NameFuncPair("GetLuaGameObject", Adventure.TransformObject.GetLuaGameObject),
			new NameFuncPair("GetPosition", Adventure.TransformObject.GetPosition),
			new NameFuncPair("SetPosition", Adventure.TransformObject.SetPosition),
			new NameFuncPair("GetLocalPosition", Adventure.TransformObject.GetLocalPosition),
			new NameFuncPair("SetLocalPosition", Adventure.TransformObject.SetLocalPosition),
			new NameFuncPair("GetRotation", Adventure.TransformObject.GetRotation),
			new NameFuncPair("SetRotation", Adventure.TransformObject.SetRotation),
			new NameFuncPair("GetRotationQuaternion", Adventure.TransformObject.GetRotationQuaternion),
			new NameFuncPair("SetRotationQuaternion", Adventure.TransformObject.SetRotationQuaternion),
			new NameFuncPair("Rotate_Lua", Adventure.TransformObject.Rotate_Lua),
			new NameFuncPair("GetGameObject", GetGameObject_Glue),
			new NameFuncPair("SetParent", SetParent_Glue),
			new NameFuncPair("SetLayer", SetLayer_Glue),
		};
		lua_.L_NewLib(define_funcs_);
		// The library table is its own __index, so instance methods resolve through the metatable.
		lua_.PushValue(1);
		lua_.SetField(1, "__index");
		return 1;
	}
	
	public static void PushInstance(UniLua.ILuaState lua_, Adventure.TransformObject instance_)
	{
		lua_.NewTable();
		lua_.PushLightUserData(instance_);
		lua_.SetField(-2, "this");
		// Requires the global AdventureTransformObject to be registered first.
		lua_.GetGlobal("AdventureTransformObject");
		lua_.SetMetaTable(-2);
	}
	
	public void PushInstance(UniLua.ILuaState lua, object instance)
	{
		PushInstance(lua, (Adventure.TransformObject)instance);
	}
	
	public static int GetGameObject_Glue(UniLua.ILuaState lua_)
	{
		if(!lua_.IsTable(1))
		{
			return lua_.L_Error("GetGameObject is function not static.");
		}
		
		//1st: self, 2nd: arguments
		
		lua_.GetField(1, "this");
		Adventure.TransformObject nativeInst = lua_.ToObject(-1) as Adventure.TransformObject;
		lua_.Pop(1);
		
		UnityEngine.GameObject ret_ = nativeInst.GetGameObject();
		
		lua_.SetTop(0);
		
		if(ret_ == null){
			lua_.PushNil();
		}else{
			// The GameObject is pushed as bare light userdata, not a wrapper table; SetParent
			// accepts that form.
			lua_.PushLightUserData(ret_);
		}
		
		return 1;
	}
	
	public static int SetParent_Glue(UniLua.ILuaState lua_)
	{
		if(!lua_.IsTable(1))
		{
			return lua_.L_Error("SetParent is function not static.");
		}
		
		//1st: self, 2nd: arguments
		
		lua_.GetField(1, "this");
		Adventure.TransformObject nativeInst = lua_.ToObject(-1) as Adventure.TransformObject;
		lua_.Pop(1);
		
		UnityEngine.GameObject arg0 = null;
		// The parent may be a wrapper table with "this" or a raw GameObject.
		if( lua_.IsTable(2) ){
			lua_.GetField(2, "this");
			arg0 = (UnityEngine.GameObject)lua_.ToObject(-1);
			lua_.Pop(1);
		}else{
			arg0 = (UnityEngine.GameObject)lua_.ToObject(2);
		}
		
		nativeInst.SetParent(  arg0  );
		
		lua_.SetTop(0);
		
		return 0;
	}
	
	public static int SetLayer_Glue(UniLua.ILuaState lua_)
	{
		if(!lua_.IsTable(1))
		{
			return lua_.L_Error("SetLayer is function not static.");
		}
		
		//1st: self, 2nd: arguments
		
		lua_.GetField(1, "this");
		Adventure.TransformObject nativeInst = lua_.ToObject(-1) as Adventure.TransformObject;
		lua_.Pop(1);
		
		// Here 1 is the 1st argument, 2 is the 2nd argument, ect..
		string arg0 = lua_.ToString(2);
		nativeInst.SetLayer(  arg0  );
		
		lua_.SetTop(0);
		
		return 0;
	}
}
