/*
 * Exposes Adventure.BustUpObject to UniLua scripts as a library table named AdventureBustUpObject.
 * OpenLib builds that table and makes it its own __index, so it also serves as the metatable of
 * every wrapper. PushInstance wraps a C# object in a fresh Lua table whose "this" field holds the
 * object as light userdata. Create and Bind return such wrappers. Every other glue function
 * expects a wrapper as its first argument: it unwraps "this", forwards the remaining stack slots
 * to the matching C# method, and clears the stack before pushing any result. Methods resolve on a
 * wrapper only once the library table is stored as a global under LibName.
 */
using UniLua;

public class LuaBind_AdventureBustUpObject : TaldaDor.MkGo.Lua.MkLuaLibInterface {

	public LuaBind_AdventureBustUpObject() {}


	/// <summary>
	/// Name under which scripts reach the library. PushInstance looks up a global by this same
	/// string, so the two must stay equal.
	/// </summary>
	public string LibName {
		get {
			return "AdventureBustUpObject";
		}
	}

	/// <summary>
	/// The C# type this binding wraps. The object overload of PushInstance casts to it.
	/// </summary>
	public System.Type BaseType {
		get {
			return typeof( Adventure.BustUpObject );
		}
	}

	/// <summary>
	/// Leaves one value, the library table, on the stack and reports 1 result. Trace: SetTop(0)
	/// clears leftovers, L_NewLib puts the table at index 1, PushValue copies it to index 2, and
	/// SetField pops that copy into table.__index. A wrapper using this table as its metatable then
	/// finds e.g. SetFace through __index.
	/// </summary>
	public int OpenLib( ILuaState lua ) {
		lua.SetTop( 0 );

		// GetColor and SetColor are BustUpObject members registered with no glue, so they must
		// have the Lua function signature and read their own arguments from the stack. The other
		// entries go through the _Glue methods below.
		var funcs = new NameFuncPair[] {
			new NameFuncPair( "GetColor", Adventure.BustUpObject.GetColor ),
			new NameFuncPair( "SetColor", Adventure.BustUpObject.SetColor ),
			new NameFuncPair( "Create", Create_Glue ),
			new NameFuncPair( "Bind", Bind_Glue ),
			new NameFuncPair( "Load", Load_Glue ),
			new NameFuncPair( "Unload", Unload_Glue ),
			new NameFuncPair( "GetBodyIndex", GetBodyIndex_Glue ),
			new NameFuncPair( "SetBodyBase", SetBodyBase_Glue ),
			new NameFuncPair( "SetFace", SetFace_Glue ),
			new NameFuncPair( "SetAcce", SetAcce_Glue ),
			new NameFuncPair( "GetVisible", GetVisible_Glue ),
			new NameFuncPair( "SetVisible", SetVisible_Glue ),
			new NameFuncPair( "Destroy", Destroy_Glue ),
		};
		lua.L_NewLib( funcs );
		lua.PushValue( 1 );						//local metatable = LuaBind_AdventureBustUpObject
		lua.SetField( 1, "__index" );			//AdventureBustUpObject __index = metatable

		return 1;
	}

	/// <summary>
	/// Pushes one new wrapper table (net stack +1): {this = light userdata of instance}, with the
	/// global AdventureBustUpObject as its metatable. Each call makes a new table, so pushing the
	/// same object twice gives two distinct tables sharing one "this".
	/// </summary>
	public static void PushInstance( ILuaState lua, Adventure.BustUpObject instance ) {
		lua.NewTable();							//local instance = {} 実体を作成
		lua.PushLightUserData( instance );		//LightUserData = instance
		lua.SetField( -2, "this" );				//instance["this"] = LightUserData
		lua.GetGlobal( "AdventureBustUpObject" );//local metatable = LuaBind_AdventureBustUpObject
		lua.SetMetaTable( -2 );					//setmetatable( instance, metatable )
	}

	/// <summary>
	/// Non-static form for callers that reach the binding through the interface. The cast throws
	/// InvalidCastException for any object that is not a BustUpObject.
	/// </summary>
	public void PushInstance( ILuaState lua, object instance ) {
		PushInstance( lua, (Adventure.BustUpObject)instance );
	}


	/// <summary>
	/// Create runs before SetTop(0), so any script arguments are ignored and then dropped. A null
	/// result reaches Lua as nil, anything else as a new wrapper.
	/// </summary>
	public static int Create_Glue( ILuaState lua ) {
		var		returnValue = Adventure.BustUpObject.Create(  );

		lua.SetTop( 0 );
		
		if( returnValue == null ) {
			lua.PushNil();
		} else {
			PushInstance( lua, returnValue );
		}

		return 1;
	}

	public static int Bind_Glue( ILuaState lua ) {
				UnityEngine.GameObject		gameObject;
		// Accepts either a table carrying a GameObject in "this" or a raw GameObject at index 1.
		// In both branches a value of another type makes the cast throw.
		if( lua.IsTable(1) ) {
			lua.GetField( 1, "this" );			//LightUserData
							gameObject = (UnityEngine.GameObject)lua.ToObject( -1 );
			lua.Pop( 1 );						//pop LightUserData
		} else {
							gameObject = (UnityEngine.GameObject)lua.ToObject( 1 );
		}


		var		returnValue = Adventure.BustUpObject.Bind( gameObject );

		lua.SetTop( 0 );
		
		if( returnValue == null ) {
			lua.PushNil();
		} else {
			PushInstance( lua, returnValue );
		}

		return 1;
	}

	public static int Load_Glue( ILuaState lua ) {
		// Instance calls must use colon syntax, e.g. obj:Load(path), so that the wrapper sits at
		// index 1. A dot call puts the string first and raises this Lua error instead.
		if( lua.IsTable(1) == false ) {
			return lua.L_Error( "Load is function not static." );
		}
		lua.GetField( 1, "this" );				//LightUserData
		// If "this" holds anything other than a BustUpObject, the as-cast yields null and the
		// method call below throws NullReferenceException.
		var		thisClass = lua.ToObject(-1) as Adventure.BustUpObject;
		lua.Pop( 1 );							//pop LightUserData

		// Script arguments start at index 2 because index 1 is the wrapper.
		var		path			= lua.ToString( 2 );

		thisClass.Load( path );

		lua.SetTop( 0 );
		
		return 0;
	}

	public static int Unload_Glue( ILuaState lua ) {
		if( lua.IsTable(1) == false ) {
			return lua.L_Error( "Unload is function not static." );
		}
		lua.GetField( 1, "this" );				//LightUserData
		var		thisClass = lua.ToObject(-1) as Adventure.BustUpObject;
		lua.Pop( 1 );							//pop LightUserData


		thisClass.Unload(  );

		lua.SetTop( 0 );
		
		return 0;
	}

	public static int GetBodyIndex_Glue( ILuaState lua ) {
		if( lua.IsTable(1) == false ) {
			return lua.L_Error( "GetBodyIndex is function not static." );
		}
		lua.GetField( 1, "this" );				//LightUserData
		var		thisClass = lua.ToObject(-1) as Adventure.BustUpObject;
		lua.Pop( 1 );							//pop LightUserData

		var		id			= lua.ToString( 2 );

		var		returnValue			= thisClass.GetBodyIndex( id );

		lua.SetTop( 0 );
		// The stack was just emptied, so the C# int is the single value returned to Lua.
		lua.PushInteger( returnValue );
		return 1;
	}

	public static int SetBodyBase_Glue( ILuaState lua ) {
		if( lua.IsTable(1) == false ) {
			return lua.L_Error( "SetBodyBase is function not static." );
		}
		lua.GetField( 1, "this" );				//LightUserData
		var		thisClass = lua.ToObject(-1) as Adventure.BustUpObject;
		lua.Pop( 1 );							//pop LightUserData

		var		id			= lua.ToString( 2 );
		var		face		= lua.ToString( 3 );


		thisClass.SetBodyBase( id, face );

		lua.SetTop( 0 );
		
		return 0;
	}

	public static int SetFace_Glue( ILuaState lua ) {
		if( lua.IsTable(1) == false ) {
			return lua.L_Error( "SetFace is function not static." );
		}
		lua.GetField( 1, "this" );				//LightUserData
		var		thisClass = lua.ToObject(-1) as Adventure.BustUpObject;
		lua.Pop( 1 );							//pop LightUserData

		var		face			= lua.ToString( 2 );


		thisClass.SetFace( face );

		lua.SetTop( 0 );
		
		return 0;
	}

	public static int SetAcce_Glue( ILuaState lua ) {
		if( lua.IsTable(1) == false ) {
			return lua.L_Error( "SetAcce is function not static." );
		}
		lua.GetField( 1, "this" );				//LightUserData
		var		thisClass = lua.ToObject(-1) as Adventure.BustUpObject;
		lua.Pop( 1 );							//pop LightUserData

		// Lua truthiness applies: only nil and false read as false, so a missing argument passes
		// false.
		var		active			= lua.ToBoolean( 2 );


		thisClass.SetAcce( active );

		lua.SetTop( 0 );
		
		return 0;
	}

	public static int GetVisible_Glue( ILuaState lua ) {
		if( lua.IsTable(1) == false ) {
			return lua.L_Error( "GetVisible is function not static." );
		}
		lua.GetField( 1, "this" );				//LightUserData
		var		thisClass = lua.ToObject(-1) as Adventure.BustUpObject;
		lua.Pop( 1 );							//pop LightUserData


		var		returnValue			= thisClass.GetVisible(  );

		lua.SetTop( 0 );
		// Returned to Lua as a boolean, the only value left on the stack.
		lua.PushBoolean( returnValue );
		return 1;
	}

	public static int SetVisible_Glue( ILuaState lua ) {
		if( lua.IsTable(1) == false ) {
			return lua.L_Error( "SetVisible is function not static." );
		}
		lua.GetField( 1, "this" );				//LightUserData
		var		thisClass = lua.ToObject(-1) as Adventure.BustUpObject;
		lua.Pop( 1 );							//pop LightUserData

		var		visible			= lua.ToBoolean( 2 );

		thisClass.SetVisible( visible );

		lua.SetTop( 0 );
		
		return 0;
	}

	public static int Destroy_Glue( ILuaState lua ) {
		if( lua.IsTable(1) == false ) {
			return lua.L_Error( "Destroy is function not static." );
		}
		lua.GetField( 1, "this" );				//LightUserData
		var		thisClass = lua.ToObject(-1) as Adventure.BustUpObject;
		lua.Pop( 1 );							//pop LightUserData


		thisClass.Destroy(  );

		lua.SetTop( 0 );
		
		return 0;
	}

}
