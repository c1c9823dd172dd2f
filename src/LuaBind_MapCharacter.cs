/// <summary>
/// Exposes a map character component to Lua as a library table of functions that also serves as the
/// metatable of per-object wrapper tables. OpenLib builds the table and makes it its own __index,
/// so a wrapper from PushInstance or New, which holds the component in its "this" field as light
/// userdata, finds every method through the metatable. Instance glue functions expect the wrapper
/// as argument 1 (colon syntax), take the component out of "this", read further arguments from
/// index 2, call the component, then clear the stack before pushing at most one result. Entries
/// that name static members of the component type take the Lua state directly, while New and
/// GetComponent produce wrappers without needing one.
/// </summary>
public class LuaBind_MapCharacter : TaldaDor.MkGo.Lua.MkLuaLibInterface
{
	public LuaBind_MapCharacter() {}
	/// <summary>
	/// Lua-side name of the library; PushInstance and New look up a global with exactly this name
	/// to find the metatable, so the strings must stay in step.
	/// </summary>
	public string LibName {
		get {
			return "MapCharacterObject";
		}
	}

	/// <summary>
	/// Component type wrapped by this binding; the untyped PushInstance casts to it.
	/// </summary>
	public System.Type BaseType {
		get {
			return typeof( Scene.Map.MapCharacterForLua );
		}
	}

	public int OpenLib( UniLua.ILuaState lua )
	{
		// Discards any arguments so that L_NewLib leaves the new table at absolute index 1, which
		// the __index setup below addresses directly.
		lua.SetTop( 0 );

		// Keys are the names scripts call, and several differ from the C# member they reach, e.g.
		// SetModelChildObject reaches SetModelChildObject_Lua_Glue and NavMeshSamplePosition
		// reaches NavMeshSanplePosition_Lua.
		UniLua.NameFuncPair[] array = new UniLua.NameFuncPair[]{
			new UniLua.NameFuncPair( "GetLuaGameObject", Scene.Map.MapCharacterForLua.GetLuaGameObject ),
			new UniLua.NameFuncPair( "GetPosition", Scene.Map.MapCharacterForLua.GetPosition ),
			new UniLua.NameFuncPair( "SetPosition", Scene.Map.MapCharacterForLua.SetPosition ),
			new UniLua.NameFuncPair( "MoveAgent", Scene.Map.MapCharacterForLua.MoveAgent_Lua ),
			new UniLua.NameFuncPair( "MoveFrontAgent", Scene.Map.MapCharacterForLua.MoveFrontAgent_Lua ),
			new UniLua.NameFuncPair( "MoveToAgent", Scene.Map.MapCharacterForLua.MoveToAgent_Lua ),
			new UniLua.NameFuncPair( "SetForceMove", Scene.Map.MapCharacterForLua.SetForceMove_Lua ),
			new UniLua.NameFuncPair( "SetForceMoveTo", Scene.Map.MapCharacterForLua.SetForceMoveTo_Lua ),
			new UniLua.NameFuncPair( "NavMeshSamplePosition", Scene.Map.MapCharacterForLua.NavMeshSanplePosition_Lua ),
			new UniLua.NameFuncPair( "GetRotation", Scene.Map.MapCharacterForLua.GetRotation ),
			new UniLua.NameFuncPair( "Rotate_Lua", Scene.Map.MapCharacterForLua.Rotate_Lua ),
			new UniLua.NameFuncPair( "Warp", Scene.Map.MapCharacterForLua.Warp ),
			new UniLua.NameFuncPair( "GetModelColor", Scene.Map.MapCharacterForLua.GetModelColor_Lua ),
			new UniLua.NameFuncPair( "SetModelColor", Scene.Map.MapCharacterForLua.SetModelColor_Lua ),
			new UniLua.NameFuncPair( "GetGameObject", GetGameObject_Glue ),
			new UniLua.NameFuncPair( "ResetAgentPath", ResetAgentPath_Glue ),
			new UniLua.NameFuncPair( "SetAgentSpeed", SetAgentSpeed_Glue ),
			new UniLua.NameFuncPair( "SetAgentStoppingDistance", SetAgentStoppingDistance_Glue ),
			new UniLua.NameFuncPair( "GetAgentRadius", GetAgentRadius_Glue ),
			new UniLua.NameFuncPair( "SetAgentRadius", SetAgentRadius_Glue ),
			new UniLua.NameFuncPair( "GetNavMeshAgentEnabled", GetNavMeshAgentEnabled_Glue ),
			new UniLua.NameFuncPair( "SetNavMeshAgentEnabled", SetNavMeshAgentEnabled_Glue ),
			new UniLua.NameFuncPair( "SetVisible", SetVisible_Glue ),
			new UniLua.NameFuncPair( "SetAura", SetAura_Glue ),
			new UniLua.NameFuncPair( "SetAnimatorEnable", SetAnimatorEnable_Glue ),
			new UniLua.NameFuncPair( "SetMotion", SetMotion_Glue ),
			new UniLua.NameFuncPair( "GetMotionParam", GetMotionParam_Glue ),
			new UniLua.NameFuncPair( "SetMotionParam", SetMotionParam_Glue ),
			new UniLua.NameFuncPair( "AnimatorIsInTransition", AnimatorIsInTransition_Glue ),
			new UniLua.NameFuncPair( "AnimatorCurrentNormalizedTime", AnimatorCurrentNormalizedTime_Glue ),
			new UniLua.NameFuncPair( "SetBindingMove", SetBindingMove_Glue ),
			new UniLua.NameFuncPair( "GetBindingMove", GetBindingMove_Glue ),
			new UniLua.NameFuncPair( "SetFace_Lua", SetFace_Lua_Glue ),
			new UniLua.NameFuncPair( "SetModelChildObject", SetModelChildObject_Lua_Glue ),
			new UniLua.NameFuncPair( "GetName", GetName_Glue ),
			new UniLua.NameFuncPair( "SetName", SetName_Glue ),
			new UniLua.NameFuncPair( "SetLayer", SetLayer_Glue ),
			new UniLua.NameFuncPair( "New", __New_Glue ),
			new UniLua.NameFuncPair( "GetComponent", __GetComponent_Glue ),
		};

		lua.L_NewLib( array );

		// setup __index
		lua.PushValue( 1 );
		// Stores the pushed copy of the library table as its own __index and pops it; as a
		// metatable, a key missing on a wrapper, e.g. ch:SetVisible, then resolves to the function
		// here.
		lua.SetField( 1, "__index" );

		// One result: the library table left at index 1.
		return 1;
	}

	/// <summary>
	/// Builds a fresh wrapper on each call, so two pushes of one component give two distinct
	/// tables; with no __eq entry in the library, == on them compares tables, not components.
	/// </summary>
	public static void PushInstance( UniLua.ILuaState lua, Scene.Map.MapCharacterForLua instance )
	{
		lua.NewTable();

		lua.PushLightUserData( instance );
		// Index -2 is the new table under the pushed userdata; SetField pops the value and leaves
		// the table on top.
		lua.SetField( -2, "this" );

		// The library table must already be in this global, or the wrapper cannot reach any method
		// through its metatable.
		lua.GetGlobal( "MapCharacterObject" );
		// Pops the metatable, so the method leaves exactly one net value, the wrapper, for its
		// caller to return.
		lua.SetMetaTable( -2 );
	}

	/// <summary>
	/// Untyped entry point; any object that is not this component type makes the explicit cast
	/// throw InvalidCastException.
	/// </summary>
	public void PushInstance( UniLua.ILuaState lua, object instance )
	{
		PushInstance( lua, (Scene.Map.MapCharacterForLua)instance );
	}

	/// <summary>
	/// Called with dot syntax, e.g. MapCharacterObject.GetComponent(go), where go is a raw object
	/// such as GetGameObject returns; a value of another type fails the GameObject cast.
	/// </summary>
	public static int __GetComponent_Glue( UniLua.ILuaState lua )
	{
		// static 
		UnityEngine.GameObject src = (UnityEngine.GameObject)lua.ToObject( 1 ); 
		// The argument is read before this line because clearing the stack discards it.
		lua.SetTop( 0 );
		Scene.Map.MapCharacterForLua ret = src.GetComponent<Scene.Map.MapCharacterForLua>();
		// A GameObject lacking the component yields nil rather than an empty wrapper.
		if ( ret == null )
		{
			lua.PushNil();
		}
		else
		{
			PushInstance( lua, ret );
		}
		return 1;
	}

	/// <summary>
	/// Takes no arguments; anything passed is dropped by SetTop. Each call creates a new GameObject
	/// named "MapCharacterForLua" in the active scene and adds the component.
	/// </summary>
	public static int __New_Glue( UniLua.ILuaState lua )
	{
		lua.SetTop( 0 );
		
		lua.NewTable();

		lua.PushLightUserData( new UnityEngine.GameObject( "MapCharacterForLua" ).AddComponent<Scene.Map.MapCharacterForLua>() );
		// With the stack cleared, the new table sits at absolute index 1, so index 1 here and in
		// SetMetaTable plays the role -2 plays in PushInstance.
		lua.SetField( 1, "this" );
		
		lua.GetGlobal( "MapCharacterObject" );
		lua.SetMetaTable( 1 );

		return 1;
	}

	/// <summary>
	/// Pattern shared by every instance glue below: argument 1 must be the wrapper, so scripts
	/// write ch:GetGameObject(); a dot call without a table raises a Lua error before the component
	/// is touched.
	/// </summary>
	public static int GetGameObject_Glue( UniLua.ILuaState lua )
	{
		// instance
		if ( !lua.IsTable( 1 ) ) 
		{
			return lua.L_Error( "GetGameObject is function not static." );
		}

		// Pushes the wrapper's "this"; the 'as' cast gives null for anything but this component
		// type, and Pop(1) restores the stack so arguments keep indices 2 and up.
		lua.GetField( 1, "this" );

		Scene.Map.MapCharacterForLua instance = lua.ToObject( -1 ) as Scene.Map.MapCharacterForLua;
		lua.Pop( 1 );

		object ret = instance.GetGameObject(  );
		lua.SetTop( 0 );
		if ( ret == null ) 
		{
			lua.PushNil();
		}
		else 
		{
			// Returned as raw light userdata, not a wrapper table: the form GetComponent and
			// SetModelChildObject read with ToObject.
			lua.PushLightUserData( ret );
		}
		return 1;
	}

	public static int ResetAgentPath_Glue( UniLua.ILuaState lua )
	{
		// instance
		if ( !lua.IsTable( 1 ) ) 
		{
			return lua.L_Error( "ResetAgentPath is function not static." );
		}

		lua.GetField( 1, "this" );

		Scene.Map.MapCharacterForLua instance = lua.ToObject( -1 ) as Scene.Map.MapCharacterForLua;
		lua.Pop( 1 );

		instance.ResetAgentPath(  );
		lua.SetTop( 0 );
		return 0;
	}

	public static int SetAgentSpeed_Glue( UniLua.ILuaState lua )
	{
		// instance
		if ( !lua.IsTable( 1 ) ) 
		{
			return lua.L_Error( "SetAgentSpeed is function not static." );
		}

		lua.GetField( 1, "this" );

		Scene.Map.MapCharacterForLua instance = lua.ToObject( -1 ) as Scene.Map.MapCharacterForLua;
		lua.Pop( 1 );

		// Lua numbers are doubles; narrowing to float keeps 3.5 exact but rounds 0.1 to the
		// nearest float.
		float speed = (float)lua.ToNumber( 2 );
		instance.SetAgentSpeed( speed );
		lua.SetTop( 0 );
		return 0;
	}

	public static int SetAgentStoppingDistance_Glue( UniLua.ILuaState lua )
	{
		// instance
		if ( !lua.IsTable( 1 ) ) 
		{
			return lua.L_Error( "SetAgentStoppingDistance is function not static." );
		}

		lua.GetField( 1, "this" );

		Scene.Map.MapCharacterForLua instance = lua.ToObject( -1 ) as Scene.Map.MapCharacterForLua;
		lua.Pop( 1 );

		float distance = (float)lua.ToNumber( 2 );
		instance.SetAgentStoppingDistance( distance );
		lua.SetTop( 0 );
		return 0;
	}

	public static int GetAgentRadius_Glue( UniLua.ILuaState lua )
	{
		// instance
		if ( !lua.IsTable( 1 ) ) 
		{
			return lua.L_Error( "GetAgentRadius is function not static." );
		}

		lua.GetField( 1, "this" );

		Scene.Map.MapCharacterForLua instance = lua.ToObject( -1 ) as Scene.Map.MapCharacterForLua;
		lua.Pop( 1 );

		float ret = instance.GetAgentRadius(  );
		// Stack is cleared before the push so the radius is the only value returned.
		lua.SetTop( 0 );
		lua.PushNumber( ret );
		return 1;
	}

	public static int SetAgentRadius_Glue( UniLua.ILuaState lua )
	{
		// instance
		if ( !lua.IsTable( 1 ) ) 
		{
			return lua.L_Error( "SetAgentRadius is function not static." );
		}

		lua.GetField( 1, "this" );

		Scene.Map.MapCharacterForLua instance = lua.ToObject( -1 ) as Scene.Map.MapCharacterForLua;
		lua.Pop( 1 );

		float r = (float)lua.ToNumber( 2 );
		instance.SetAgentRadius( r );
		lua.SetTop( 0 );
		return 0;
	}

	public static int GetNavMeshAgentEnabled_Glue( UniLua.ILuaState lua )
	{
		// instance
		if ( !lua.IsTable( 1 ) ) 
		{
			return lua.L_Error( "GetNavMeshAgentEnabled is function not static." );
		}

		lua.GetField( 1, "this" );

		Scene.Map.MapCharacterForLua instance = lua.ToObject( -1 ) as Scene.Map.MapCharacterForLua;
		lua.Pop( 1 );

		bool ret = instance.GetNavMeshAgentEnabled(  );
		lua.SetTop( 0 );
		lua.PushBoolean( ret );
		return 1;
	}

	public static int SetNavMeshAgentEnabled_Glue( UniLua.ILuaState lua )
	{
		// instance
		if ( !lua.IsTable( 1 ) ) 
		{
			return lua.L_Error( "SetNavMeshAgentEnabled is function not static." );
		}

		lua.GetField( 1, "this" );

		Scene.Map.MapCharacterForLua instance = lua.ToObject( -1 ) as Scene.Map.MapCharacterForLua;
		lua.Pop( 1 );

		// Lua truthiness applies: nil, an omitted argument and false give false, and any other
		// value, including 0, gives true.
		bool enable = lua.ToBoolean( 2 );
		instance.SetNavMeshAgentEnabled( enable );
		lua.SetTop( 0 );
		return 0;
	}

	public static int SetVisible_Glue( UniLua.ILuaState lua )
	{
		// instance
		if ( !lua.IsTable( 1 ) ) 
		{
			return lua.L_Error( "SetVisible is function not static." );
		}

		lua.GetField( 1, "this" );

		Scene.Map.MapCharacterForLua instance = lua.ToObject( -1 ) as Scene.Map.MapCharacterForLua;
		lua.Pop( 1 );

		bool f = lua.ToBoolean( 2 );
		instance.SetVisible( f );
		lua.SetTop( 0 );
		return 0;
	}

	public static int SetAura_Glue( UniLua.ILuaState lua )
	{
		// instance
		if ( !lua.IsTable( 1 ) ) 
		{
			return lua.L_Error( "SetAura is function not static." );
		}

		lua.GetField( 1, "this" );

		Scene.Map.MapCharacterForLua instance = lua.ToObject( -1 ) as Scene.Map.MapCharacterForLua;
		lua.Pop( 1 );

		bool f = lua.ToBoolean( 2 );
		instance.SetAura( f );
		lua.SetTop( 0 );
		return 0;
	}

	public static int SetAnimatorEnable_Glue( UniLua.ILuaState lua )
	{
		// instance
		if ( !lua.IsTable( 1 ) ) 
		{
			return lua.L_Error( "SetAnimatorEnable is function not static." );
		}

		lua.GetField( 1, "this" );

		Scene.Map.MapCharacterForLua instance = lua.ToObject( -1 ) as Scene.Map.MapCharacterForLua;
		lua.Pop( 1 );

		bool flag = lua.ToBoolean( 2 );
		instance.SetAnimatorEnable( flag );
		lua.SetTop( 0 );
		return 0;
	}

	public static int SetMotion_Glue( UniLua.ILuaState lua )
	{
		// instance
		if ( !lua.IsTable( 1 ) ) 
		{
			return lua.L_Error( "SetMotion is function not static." );
		}

		lua.GetField( 1, "this" );

		Scene.Map.MapCharacterForLua instance = lua.ToObject( -1 ) as Scene.Map.MapCharacterForLua;
		lua.Pop( 1 );

		// For ch:SetMotion("Walk", 0.25) the stack is [wrapper, "Walk", 0.25], so the name is read
		// from 2 and the blend time from 3.
		string name = lua.ToString( 2 );
		float blend_sec = (float)lua.ToNumber( 3 );
		instance.SetMotion( name, blend_sec );
		lua.SetTop( 0 );
		return 0;
	}

	public static int GetMotionParam_Glue( UniLua.ILuaState lua )
	{
		// instance
		if ( !lua.IsTable( 1 ) ) 
		{
			return lua.L_Error( "GetMotionParam is function not static." );
		}

		lua.GetField( 1, "this" );

		Scene.Map.MapCharacterForLua instance = lua.ToObject( -1 ) as Scene.Map.MapCharacterForLua;
		lua.Pop( 1 );

		string name = lua.ToString( 2 );
		bool ret = instance.GetMotionParam( name );
		lua.SetTop( 0 );
		lua.PushBoolean( ret );
		return 1;
	}

	public static int SetMotionParam_Glue( UniLua.ILuaState lua )
	{
		// instance
		if ( !lua.IsTable( 1 ) ) 
		{
			return lua.L_Error( "SetMotionParam is function not static." );
		}

		lua.GetField( 1, "this" );

		Scene.Map.MapCharacterForLua instance = lua.ToObject( -1 ) as Scene.Map.MapCharacterForLua;
		lua.Pop( 1 );

		string name = lua.ToString( 2 );
		bool f = lua.ToBoolean( 3 );
		instance.SetMotionParam( name, f );
		lua.SetTop( 0 );
		return 0;
	}

	public static int AnimatorIsInTransition_Glue( UniLua.ILuaState lua )
	{
		// instance
		if ( !lua.IsTable( 1 ) ) 
		{
			return lua.L_Error( "AnimatorIsInTransition is function not static." );
		}

		lua.GetField( 1, "this" );

		Scene.Map.MapCharacterForLua instance = lua.ToObject( -1 ) as Scene.Map.MapCharacterForLua;
		lua.Pop( 1 );

		int layer = lua.ToInteger( 2 );
		// The integer from argument 2 is passed through unchanged; both animator queries return a
		// single value, a boolean here and a number in the normalized-time query.
		bool ret = instance.AnimatorIsInTransition( layer );
		lua.SetTop( 0 );
		lua.PushBoolean( ret );
		return 1;
	}

	public static int AnimatorCurrentNormalizedTime_Glue( UniLua.ILuaState lua )
	{
		// instance
		if ( !lua.IsTable( 1 ) ) 
		{
			return lua.L_Error( "AnimatorCurrentNormalizedTime is function not static." );
		}

		lua.GetField( 1, "this" );

		Scene.Map.MapCharacterForLua instance = lua.ToObject( -1 ) as Scene.Map.MapCharacterForLua;
		lua.Pop( 1 );

		int layer = lua.ToInteger( 2 );
		float ret = instance.AnimatorCurrentNormalizedTime( layer );
		lua.SetTop( 0 );
		lua.PushNumber( ret );
		return 1;
	}

	public static int SetBindingMove_Glue( UniLua.ILuaState lua )
	{
		// instance
		if ( !lua.IsTable( 1 ) ) 
		{
			return lua.L_Error( "SetBindingMove is function not static." );
		}

		lua.GetField( 1, "this" );

		Scene.Map.MapCharacterForLua instance = lua.ToObject( -1 ) as Scene.Map.MapCharacterForLua;
		lua.Pop( 1 );

		bool flag = lua.ToBoolean( 2 );
		instance.SetBindingMove( flag );
		lua.SetTop( 0 );
		return 0;
	}

	public static int GetBindingMove_Glue( UniLua.ILuaState lua )
	{
		// instance
		if ( !lua.IsTable( 1 ) ) 
		{
			return lua.L_Error( "GetBindingMove is function not static." );
		}

		lua.GetField( 1, "this" );

		Scene.Map.MapCharacterForLua instance = lua.ToObject( -1 ) as Scene.Map.MapCharacterForLua;
		lua.Pop( 1 );

		bool ret = instance.GetBindingMove(  );
		lua.SetTop( 0 );
		lua.PushBoolean( ret );
		return 1;
	}

	public static int SetFace_Lua_Glue( UniLua.ILuaState lua )
	{
		// instance
		if ( !lua.IsTable( 1 ) ) 
		{
			return lua.L_Error( "SetFace_Lua is function not static." );
		}

		lua.GetField( 1, "this" );

		Scene.Map.MapCharacterForLua instance = lua.ToObject( -1 ) as Scene.Map.MapCharacterForLua;
		lua.Pop( 1 );

		// The face type is handed on as given; no range check happens in the binding.
		int face_type = lua.ToInteger( 2 );
		instance.SetFace_Lua( face_type );
		lua.SetTop( 0 );
		return 0;
	}

	public static int SetModelChildObject_Lua_Glue( UniLua.ILuaState lua )
	{
		// instance
		if ( !lua.IsTable( 1 ) ) 
		{
			return lua.L_Error( "SetModelChildObject_Lua is function not static." );
		}

		lua.GetField( 1, "this" );

		Scene.Map.MapCharacterForLua instance = lua.ToObject( -1 ) as Scene.Map.MapCharacterForLua;
		lua.Pop( 1 );

		string keyName = lua.ToString( 2 );
		UnityEngine.GameObject obj = null;
		// Argument 3 may be a wrapper table, whose "this" is unwrapped, or a raw object such as
		// GetGameObject returns; either way it must be a GameObject, so a MapCharacterObject
		// wrapper, whose "this" is the component, fails the cast.
		if ( lua.IsTable( 3 ) ) 
		{
			lua.GetField( 3, "this" );
			obj = (UnityEngine.GameObject)lua.ToObject( -1 );
			lua.Pop( 1 );
		}
		else 
		{
			obj = (UnityEngine.GameObject)lua.ToObject( 3 );
		} 
		instance.SetModelChildObject_Lua( keyName, obj );
		lua.SetTop( 0 );
		return 0;
	}


	public static int GetName_Glue( UniLua.ILuaState lua )
	{
		// instance
		if ( !lua.IsTable( 1 ) ) 
		{
			return lua.L_Error( "GetName is function not static." );
		}

		lua.GetField( 1, "this" );

		Scene.Map.MapCharacterForLua instance = lua.ToObject( -1 ) as Scene.Map.MapCharacterForLua;
		lua.Pop( 1 );

		string ret = instance.GetName(  );
		lua.SetTop( 0 );
		// The name comes back to Lua as a string value.
		lua.PushString( ret );
		return 1;
	}

	public static int SetName_Glue( UniLua.ILuaState lua )
	{
		// instance
		if ( !lua.IsTable( 1 ) ) 
		{
			return lua.L_Error( "SetName is function not static." );
		}

		lua.GetField( 1, "this" );

		Scene.Map.MapCharacterForLua instance = lua.ToObject( -1 ) as Scene.Map.MapCharacterForLua;
		lua.Pop( 1 );

		string new_name = lua.ToString( 2 );
		instance.SetName( new_name );
		lua.SetTop( 0 );
		return 0;
	}

	public static int SetLayer_Glue( UniLua.ILuaState lua )
	{
		// instance
		if ( !lua.IsTable( 1 ) ) 
		{
			return lua.L_Error( "SetLayer is function not static." );
		}

		lua.GetField( 1, "this" );

		Scene.Map.MapCharacterForLua instance = lua.ToObject( -1 ) as Scene.Map.MapCharacterForLua;
		lua.Pop( 1 );

		// The layer is chosen by its name string; resolving that name is left to SetLayer.
		string layerName = lua.ToString( 2 );
		instance.SetLayer( layerName );
		lua.SetTop( 0 );
		return 0;
	}
}
