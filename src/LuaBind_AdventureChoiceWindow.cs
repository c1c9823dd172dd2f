/*
 * Exposes Adventure.ChoiceWindow to UniLua scripts as a library table named AdventureChoiceWindow.
 * The table serves as its own __index and as the metatable of wrapper tables. A wrapper holds the
 * component as light userdata under "this". New and GetComponent produce wrappers: New builds a
 * fresh GameObject, and GetComponent looks one up on an existing GameObject. The instance glue
 * functions unwrap the wrapper at index 1 and forward the remaining arguments. Wrapper methods
 * resolve only once the library table is a global named by LibName.
 */
using UniLua;

public class LuaBind_AdventureChoiceWindow : TaldaDor.MkGo.Lua.MkLuaLibInterface {

	public LuaBind_AdventureChoiceWindow() {}


	public string LibName {
		get {
			return "AdventureChoiceWindow";
		}
	}

	public System.Type BaseType {
		get {
			return typeof( Adventure.ChoiceWindow );
		}
	}

	/// <summary>
	/// Same layout as the other bindings: the library table sits at index 1, is set as its own
	/// __index, and is returned as the single result. SetChoice_Lua is a ChoiceWindow member
	/// registered directly as a Lua function.
	/// </summary>
	public int OpenLib( ILuaState lua ) {
		lua.SetTop( 0 );

		var funcs = new NameFuncPair[] {
			new NameFuncPair( "SetChoice_Lua", Adventure.ChoiceWindow.SetChoice_Lua ),
			new NameFuncPair( "SetChoice", SetChoice_Glue ),
			new NameFuncPair( "SetActive", SetActive_Glue ),
			new NameFuncPair( "SetAlpha", SetAlpha_Glue ),
			new NameFuncPair( "SetItemAlpha", SetItemAlpha_Glue ),
			new NameFuncPair( "SetItemIconActive", SetItemIconActive_Glue ),
			new NameFuncPair( "New", __New_Glue ),
			new NameFuncPair( "GetComponent", __GetComponent_Glue ),
		};
		lua.L_NewLib( funcs );
		lua.PushValue( 1 );						//local metatable = LuaBind_AdventureChoiceWindow
		lua.SetField( 1, "__index" );			//AdventureChoiceWindow __index = metatable

		return 1;
	}

	/// <summary>
	/// Pushes one new table {this = instance} with the AdventureChoiceWindow global as metatable,
	/// growing the stack by one.
	/// </summary>
	public static void PushInstance( ILuaState lua, Adventure.ChoiceWindow instance ) {
		lua.NewTable();							//local instance = {} 実体を作成
		lua.PushLightUserData( instance );		//LightUserData = instance
		lua.SetField( -2, "this" );				//instance["this"] = LightUserData
		lua.GetGlobal( "AdventureChoiceWindow" );//local metatable = LuaBind_AdventureChoiceWindow
		lua.SetMetaTable( -2 );					//setmetatable( instance, metatable )
	}

	public void PushInstance( ILuaState lua, object instance ) {
		PushInstance( lua, (Adventure.ChoiceWindow)instance );
	}


	/// <summary>
	/// Takes a raw GameObject at index 1, not a wrapper table. Any other value there makes the cast
	/// throw. Returns nil when the object has no ChoiceWindow component.
	/// </summary>
	public static int __GetComponent_Glue( ILuaState lua ) {
				UnityEngine.GameObject		go = (UnityEngine.GameObject)lua.ToObject( 1 );

		lua.SetTop( 0 );

		var		returnValue = go.GetComponent<Adventure.ChoiceWindow>(  );

		if( returnValue == null ) {
			lua.PushNil();
		} else {
			PushInstance( lua, returnValue );
		}

		return 1;
	}

	/// <summary>
	/// Returns a wrapper around a ChoiceWindow added to a new GameObject named "ChoiceWindow". It
	/// repeats PushInstance with absolute index 1 for the table, which is valid only because
	/// SetTop(0) has already emptied the stack. Any call arguments are discarded.
	/// </summary>
	public static int __New_Glue( ILuaState lua ) {
		lua.SetTop( 0 );

		lua.NewTable();						//instance = {}
		lua.PushLightUserData( new UnityEngine.GameObject( "ChoiceWindow" ).AddComponent<Adventure.ChoiceWindow>() );//LightUserData = instance
		lua.SetField( 1, "this" );			//instance["this"] = LightUserData
		lua.GetGlobal( "AdventureChoiceWindow" );//local metatable = AdventureChoiceWindow
		lua.SetMetaTable( 1 );				//setmetatable(instance, metatable)

		return 1;
	}

	public static int SetChoice_Glue( ILuaState lua ) {
		if( lua.IsTable(1) == false ) {
			return lua.L_Error( "SetChoice is function not static." );
		}
		lua.GetField( 1, "this" );				//LightUserData
		var		thisClass = lua.ToObject(-1) as Adventure.ChoiceWindow;
		lua.Pop( 1 );							//pop LightUserData

				object[]		choices;
		// choices may arrive in a table's "this" field or as a raw object at index 2. Either way
		// it must be an object[], or the cast throws.
		if( lua.IsTable(2) ) {
			lua.GetField( 2, "this" );			//LightUserData
							choices = (object[])lua.ToObject( -1 );
			lua.Pop( 1 );						//pop LightUserData
		} else {
							choices = (object[])lua.ToObject( 2 );
		}


		thisClass.SetChoice( choices );

		lua.SetTop( 0 );
		
		return 0;
	}

	public static int SetActive_Glue( ILuaState lua ) {
		if( lua.IsTable(1) == false ) {
			return lua.L_Error( "SetActive is function not static." );
		}
		lua.GetField( 1, "this" );				//LightUserData
		var		thisClass = lua.ToObject(-1) as Adventure.ChoiceWindow;
		lua.Pop( 1 );							//pop LightUserData

		var		active			= lua.ToBoolean( 2 );

		thisClass.SetActive( active );

		lua.SetTop( 0 );
		
		return 0;
	}

	public static int SetAlpha_Glue( ILuaState lua ) {
		if( lua.IsTable(1) == false ) {
			return lua.L_Error( "SetAlpha is function not static." );
		}
		lua.GetField( 1, "this" );				//LightUserData
		var		thisClass = lua.ToObject(-1) as Adventure.ChoiceWindow;
		lua.Pop( 1 );							//pop LightUserData

		// Lua numbers are doubles, so the cast to float drops precision; 0.1, for example, becomes
		// the nearest float.
		var		alpha			= (float)lua.ToNumber( 2 );

		thisClass.SetAlpha( alpha );

		lua.SetTop( 0 );
		
		return 0;
	}

	public static int SetItemAlpha_Glue( ILuaState lua ) {
		if( lua.IsTable(1) == false ) {
			return lua.L_Error( "SetItemAlpha is function not static." );
		}
		lua.GetField( 1, "this" );				//LightUserData
		var		thisClass = lua.ToObject(-1) as Adventure.ChoiceWindow;
		lua.Pop( 1 );							//pop LightUserData

		// The index is passed through unchanged. No range check happens here, so any bounds are
		// enforced by SetItemAlpha.
		var		index			= lua.ToInteger( 2 );
		var		alpha			= (float)lua.ToNumber( 3 );

		thisClass.SetItemAlpha( index, alpha );

		lua.SetTop( 0 );
		
		return 0;
	}

	public static int SetItemIconActive_Glue( ILuaState lua ) {
		if( lua.IsTable(1) == false ) {
			return lua.L_Error( "SetItemIconActive is function not static." );
		}
		lua.GetField( 1, "this" );				//LightUserData
		var		thisClass = lua.ToObject(-1) as Adventure.ChoiceWindow;
		lua.Pop( 1 );							//pop LightUserData

		var		index			= lua.ToInteger( 2 );
		// Only nil and false give false, so omitting the argument passes false.
		var		active			= lua.ToBoolean( 3 );


		thisClass.SetItemIconActive( index, active );

		lua.SetTop( 0 );
		
		return 0;
	}

}
