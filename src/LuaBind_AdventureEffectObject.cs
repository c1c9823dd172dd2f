/*
 * Exposes Adventure.EffectObject to UniLua scripts as a library table named AdventureEffectObject.
 * OpenLib makes that table its own __index, so wrapper tables that use it as their metatable find
 * every registered function. Create and Bind return wrappers built by PushInstance: a new table
 * whose "this" field holds the C# object as light userdata. Every other glue function needs such a
 * wrapper at index 1, called with colon syntax. Each one casts "this" back, converts the remaining
 * Lua arguments to C# values and calls the method of the same name. The stack is cleared before
 * returning, and only Create and Bind push a result.
 */
using UniLua;

public class LuaBind_AdventureEffectObject : TaldaDor.MkGo.Lua.MkLuaLibInterface {

	public LuaBind_AdventureEffectObject() {}


	/// <summary>
	/// Must match the global name that PushInstance reads; otherwise new wrappers get no working
	/// metatable.
	/// </summary>
	public string LibName {
		get {
			return "AdventureEffectObject";
		}
	}

	public System.Type BaseType {
		get {
			return typeof( Adventure.EffectObject );
		}
	}

	/// <summary>
	/// Leaves only the library table on the stack. PushValue and SetField store the table into its
	/// own __index field, and the single result returned is that table.
	/// </summary>
	public int OpenLib( ILuaState lua ) {
		lua.SetTop( 0 );

		var funcs = new NameFuncPair[] {
			new NameFuncPair( "Create", Create_Glue ),
			new NameFuncPair( "Bind", Bind_Glue ),
			new NameFuncPair( "Load", Load_Glue ),
			new NameFuncPair( "Unload", Unload_Glue ),
			new NameFuncPair( "SetParent", SetParent_Glue ),
			new NameFuncPair( "SetOffset", SetOffset_Glue ),
			new NameFuncPair( "SetEnabledParentRotate", SetEnabledParentRotate_Glue ),
			new NameFuncPair( "SetBillBoard", SetBillBoard_Glue ),
			new NameFuncPair( "Play", Play_Glue ),
			new NameFuncPair( "Pause", Pause_Glue ),
			new NameFuncPair( "Stop", Stop_Glue ),
			new NameFuncPair( "SetVisible", SetVisible_Glue ),
			new NameFuncPair( "Destroy", Destroy_Glue ),
		};
		lua.L_NewLib( funcs );
		lua.PushValue( 1 );						//local metatable = LuaBind_AdventureEffectObject
		lua.SetField( 1, "__index" );			//AdventureEffectObject __index = metatable

		return 1;
	}

	/// <summary>
	/// Builds {this = instance} and attaches the AdventureEffectObject global as its metatable. The
	/// net stack change is one value.
	/// </summary>
	public static void PushInstance( ILuaState lua, Adventure.EffectObject instance ) {
		lua.NewTable();							//local instance = {} 実体を作成
		lua.PushLightUserData( instance );		//LightUserData = instance
		lua.SetField( -2, "this" );				//instance["this"] = LightUserData
		lua.GetGlobal( "AdventureEffectObject" );//local metatable = LuaBind_AdventureEffectObject
		lua.SetMetaTable( -2 );					//setmetatable( instance, metatable )
	}

	/// <summary>
	/// Interface entry point; a non-EffectObject argument makes the cast throw
	/// InvalidCastException.
	/// </summary>
	public void PushInstance( ILuaState lua, object instance ) {
		PushInstance( lua, (Adventure.EffectObject)instance );
	}


	/// <summary>
	/// Arguments are ignored and cleared; a null from Create becomes nil in Lua.
	/// </summary>
	public static int Create_Glue( ILuaState lua ) {
		var		returnValue = Adventure.EffectObject.Create(  );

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
		// Slot 1 may be a wrapper table holding a GameObject in "this" or the raw GameObject
		// itself; any other type makes the cast throw.
		if( lua.IsTable(1) ) {
			lua.GetField( 1, "this" );			//LightUserData
							gameObject = (UnityEngine.GameObject)lua.ToObject( -1 );
			lua.Pop( 1 );						//pop LightUserData
		} else {
							gameObject = (UnityEngine.GameObject)lua.ToObject( 1 );
		}


		var		returnValue = Adventure.EffectObject.Bind( gameObject );

		lua.SetTop( 0 );
		
		if( returnValue == null ) {
			lua.PushNil();
		} else {
			PushInstance( lua, returnValue );
		}

		return 1;
	}

	public static int Load_Glue( ILuaState lua ) {
		// A dot call such as obj.Load(path) leaves the path at index 1 instead of a table and ends
		// up here, raising a Lua error.
		if( lua.IsTable(1) == false ) {
			return lua.L_Error( "Load is function not static." );
		}
		lua.GetField( 1, "this" );				//LightUserData
		// A "this" of the wrong type becomes null through the as-cast, and the call below then
		// throws NullReferenceException.
		var		thisClass = lua.ToObject(-1) as Adventure.EffectObject;
		lua.Pop( 1 );							//pop LightUserData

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
		var		thisClass = lua.ToObject(-1) as Adventure.EffectObject;
		lua.Pop( 1 );							//pop LightUserData


		thisClass.Unload(  );

		lua.SetTop( 0 );
		
		return 0;
	}

	public static int SetParent_Glue( ILuaState lua ) {
		if( lua.IsTable(1) == false ) {
			return lua.L_Error( "SetParent is function not static." );
		}
		lua.GetField( 1, "this" );				//LightUserData
		var		thisClass = lua.ToObject(-1) as Adventure.EffectObject;
		lua.Pop( 1 );							//pop LightUserData

				UnityEngine.GameObject		parent;
		// The parent may be a table with a GameObject in "this" or a raw GameObject at index 2. A
		// wrapper from PushInstance holds an EffectObject, not a GameObject, so passing one here
		// makes the cast throw.
		if( lua.IsTable(2) ) {
			lua.GetField( 2, "this" );			//LightUserData
							parent = (UnityEngine.GameObject)lua.ToObject( -1 );
			lua.Pop( 1 );						//pop LightUserData
		} else {
							parent = (UnityEngine.GameObject)lua.ToObject( 2 );
		}


		thisClass.SetParent( parent );

		lua.SetTop( 0 );
		
		return 0;
	}

	public static int SetOffset_Glue( ILuaState lua ) {
		if( lua.IsTable(1) == false ) {
			return lua.L_Error( "SetOffset is function not static." );
		}
		lua.GetField( 1, "this" );				//LightUserData
		var		thisClass = lua.ToObject(-1) as Adventure.EffectObject;
		lua.Pop( 1 );							//pop LightUserData

		// Each number is read as a double and narrowed to float. A missing or non-numeric argument
		// reads as 0, so obj:SetOffset(1.5, 2) calls SetOffset(1.5f, 2f, 0f).
		var		x			= (float)lua.ToNumber( 2 );
		var		y			= (float)lua.ToNumber( 3 );
		var		z			= (float)lua.ToNumber( 4 );

		thisClass.SetOffset( x, y, z );

		lua.SetTop( 0 );
		
		return 0;
	}

	public static int SetEnabledParentRotate_Glue( ILuaState lua ) {
		if( lua.IsTable(1) == false ) {
			return lua.L_Error( "SetEnabledParentRotate is function not static." );
		}
		lua.GetField( 1, "this" );				//LightUserData
		var		thisClass = lua.ToObject(-1) as Adventure.EffectObject;
		lua.Pop( 1 );							//pop LightUserData

		// Only nil and false count as false, so obj:SetEnabledParentRotate() disables it.
		var		isEnabled			= lua.ToBoolean( 2 );

		thisClass.SetEnabledParentRotate( isEnabled );

		lua.SetTop( 0 );
		
		return 0;
	}

	public static int SetBillBoard_Glue( ILuaState lua ) {
		if( lua.IsTable(1) == false ) {
			return lua.L_Error( "SetBillBoard is function not static." );
		}
		lua.GetField( 1, "this" );				//LightUserData
		var		thisClass = lua.ToObject(-1) as Adventure.EffectObject;
		lua.Pop( 1 );							//pop LightUserData

		var		isEnabled			= lua.ToBoolean( 2 );

		thisClass.SetBillBoard( isEnabled );

		lua.SetTop( 0 );
		
		return 0;
	}

	public static int Play_Glue( ILuaState lua ) {
		if( lua.IsTable(1) == false ) {
			return lua.L_Error( "Play is function not static." );
		}
		lua.GetField( 1, "this" );				//LightUserData
		var		thisClass = lua.ToObject(-1) as Adventure.EffectObject;
		lua.Pop( 1 );							//pop LightUserData


		// Takes nothing beyond the wrapper; any extra script arguments are left unread and then
		// cleared by SetTop(0).
		thisClass.Play(  );

		lua.SetTop( 0 );
		
		return 0;
	}

	public static int Pause_Glue( ILuaState lua ) {
		if( lua.IsTable(1) == false ) {
			return lua.L_Error( "Pause is function not static." );
		}
		lua.GetField( 1, "this" );				//LightUserData
		var		thisClass = lua.ToObject(-1) as Adventure.EffectObject;
		lua.Pop( 1 );							//pop LightUserData


		thisClass.Pause(  );

		lua.SetTop( 0 );
		
		return 0;
	}

	public static int Stop_Glue( ILuaState lua ) {
		if( lua.IsTable(1) == false ) {
			return lua.L_Error( "Stop is function not static." );
		}
		lua.GetField( 1, "this" );				//LightUserData
		var		thisClass = lua.ToObject(-1) as Adventure.EffectObject;
		lua.Pop( 1 );							//pop LightUserData


		thisClass.Stop(  );

		lua.SetTop( 0 );
		
		return 0;
	}

	public static int SetVisible_Glue( ILuaState lua ) {
		if( lua.IsTable(1) == false ) {
			return lua.L_Error( "SetVisible is function not static." );
		}
		lua.GetField( 1, "this" );				//LightUserData
		var		thisClass = lua.ToObject(-1) as Adventure.EffectObject;
		lua.Pop( 1 );							//pop LightUserData

		// Lua truthiness: 0 and the empty string both count as true; only nil and false hide.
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
		var		thisClass = lua.ToObject(-1) as Adventure.EffectObject;
		lua.Pop( 1 );							//pop LightUserData


		thisClass.Destroy(  );

		lua.SetTop( 0 );
		
		return 0;
	}

}
