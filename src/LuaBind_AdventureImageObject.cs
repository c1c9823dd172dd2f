/*
 * Exposes Adventure.ImageObject to UniLua scripts as a library table named AdventureImageObject.
 * The table is set as its own __index so that it can act as the metatable of wrapper tables.
 * Create and Bind return a new wrapper, or nil when the C# call gives null. The other glue
 * functions take the wrapper at index 1, unwrap its "this" field and pass the next stack slots on
 * as strings or booleans. The stack is cleared afterwards. Wrappers only find their methods while
 * the library table is the global named by LibName.
 */
using UniLua;

public class LuaBind_AdventureImageObject : TaldaDor.MkGo.Lua.MkLuaLibInterface {

	public LuaBind_AdventureImageObject() {}


	public string LibName {
		get {
			return "AdventureImageObject";
		}
	}

	public System.Type BaseType {
		get {
			return typeof( Adventure.ImageObject );
		}
	}

	/// <summary>
	/// GetColor, SetColor and GetBounds are ImageObject members registered directly as Lua
	/// functions and read the stack themselves. The remaining names map to the glue methods below.
	/// The library table is returned as the only result.
	/// </summary>
	public int OpenLib( ILuaState lua ) {
		lua.SetTop( 0 );

		var funcs = new NameFuncPair[] {
			new NameFuncPair( "GetColor", Adventure.ImageObject.GetColor ),
			new NameFuncPair( "SetColor", Adventure.ImageObject.SetColor ),
			new NameFuncPair( "GetBounds", Adventure.ImageObject.GetBounds ),
			new NameFuncPair( "Create", Create_Glue ),
			new NameFuncPair( "Bind", Bind_Glue ),
			new NameFuncPair( "Load", Load_Glue ),
			new NameFuncPair( "LoadTexture", LoadTexture_Glue ),
			new NameFuncPair( "Unload", Unload_Glue ),
			new NameFuncPair( "ChangeSprite", ChangeSprite_Glue ),
			new NameFuncPair( "SetVisible", SetVisible_Glue ),
			new NameFuncPair( "Destroy", Destroy_Glue ),
		};
		lua.L_NewLib( funcs );
		lua.PushValue( 1 );						//local metatable = LuaBind_AdventureImageObject
		lua.SetField( 1, "__index" );			//AdventureImageObject __index = metatable

		return 1;
	}

	/// <summary>
	/// Net effect: one new table {this = instance}, with the AdventureImageObject global as its
	/// metatable, on top of the stack.
	/// </summary>
	public static void PushInstance( ILuaState lua, Adventure.ImageObject instance ) {
		lua.NewTable();							//local instance = {} 実体を作成
		lua.PushLightUserData( instance );		//LightUserData = instance
		lua.SetField( -2, "this" );				//instance["this"] = LightUserData
		lua.GetGlobal( "AdventureImageObject" );//local metatable = LuaBind_AdventureImageObject
		lua.SetMetaTable( -2 );					//setmetatable( instance, metatable )
	}

	/// <summary>
	/// Lets interface callers push an untyped object. The cast throws for anything that is not an
	/// ImageObject.
	/// </summary>
	public void PushInstance( ILuaState lua, object instance ) {
		PushInstance( lua, (Adventure.ImageObject)instance );
	}


	/// <summary>
	/// Any arguments are dropped by SetTop(0) after Create runs; a null result is returned as nil.
	/// </summary>
	public static int Create_Glue( ILuaState lua ) {
		var		returnValue = Adventure.ImageObject.Create(  );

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
		// The GameObject may come wrapped in a table's "this" field or raw at index 1. A value of
		// another type throws at the cast.
		if( lua.IsTable(1) ) {
			lua.GetField( 1, "this" );			//LightUserData
							gameObject = (UnityEngine.GameObject)lua.ToObject( -1 );
			lua.Pop( 1 );						//pop LightUserData
		} else {
							gameObject = (UnityEngine.GameObject)lua.ToObject( 1 );
		}


		var		returnValue = Adventure.ImageObject.Bind( gameObject );

		lua.SetTop( 0 );
		
		if( returnValue == null ) {
			lua.PushNil();
		} else {
			PushInstance( lua, returnValue );
		}

		return 1;
	}

	public static int Load_Glue( ILuaState lua ) {
		// Requires colon syntax: obj:Load(path) puts the wrapper at index 1 and the path at index
		// 2.
		if( lua.IsTable(1) == false ) {
			return lua.L_Error( "Load is function not static." );
		}
		lua.GetField( 1, "this" );				//LightUserData
		// The as-cast gives null if "this" is not an ImageObject, and the call below would then
		// throw.
		var		thisClass = lua.ToObject(-1) as Adventure.ImageObject;
		lua.Pop( 1 );							//pop LightUserData

		var		path			= lua.ToString( 2 );

		thisClass.Load( path );

		lua.SetTop( 0 );
		
		return 0;
	}

	public static int LoadTexture_Glue( ILuaState lua ) {
		if( lua.IsTable(1) == false ) {
			return lua.L_Error( "LoadTexture is function not static." );
		}
		lua.GetField( 1, "this" );				//LightUserData
		var		thisClass = lua.ToObject(-1) as Adventure.ImageObject;
		lua.Pop( 1 );							//pop LightUserData

		// Same unwrap-and-forward pattern as Load; the string at index 2 is handed to LoadTexture
		// unchanged.
		var		path			= lua.ToString( 2 );

		thisClass.LoadTexture( path );

		lua.SetTop( 0 );
		
		return 0;
	}

	public static int Unload_Glue( ILuaState lua ) {
		if( lua.IsTable(1) == false ) {
			return lua.L_Error( "Unload is function not static." );
		}
		lua.GetField( 1, "this" );				//LightUserData
		var		thisClass = lua.ToObject(-1) as Adventure.ImageObject;
		lua.Pop( 1 );							//pop LightUserData


		thisClass.Unload(  );

		lua.SetTop( 0 );
		
		return 0;
	}

	public static int ChangeSprite_Glue( ILuaState lua ) {
		if( lua.IsTable(1) == false ) {
			return lua.L_Error( "ChangeSprite is function not static." );
		}
		lua.GetField( 1, "this" );				//LightUserData
		var		thisClass = lua.ToObject(-1) as Adventure.ImageObject;
		lua.Pop( 1 );							//pop LightUserData

		// The path at index 2 goes straight to ChangeSprite, with no check in the glue.
		var		path			= lua.ToString( 2 );

		thisClass.ChangeSprite( path );

		lua.SetTop( 0 );
		
		return 0;
	}

	public static int SetVisible_Glue( ILuaState lua ) {
		if( lua.IsTable(1) == false ) {
			return lua.L_Error( "SetVisible is function not static." );
		}
		lua.GetField( 1, "this" );				//LightUserData
		var		thisClass = lua.ToObject(-1) as Adventure.ImageObject;
		lua.Pop( 1 );							//pop LightUserData

		// Only nil and false give false, so calling with no argument hides the image.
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
		var		thisClass = lua.ToObject(-1) as Adventure.ImageObject;
		lua.Pop( 1 );							//pop LightUserData


		// Only the C# object is destroyed here. The wrapper table is left as it is, and the stack
		// is cleared with no result.
		thisClass.Destroy(  );

		lua.SetTop( 0 );
		
		return 0;
	}

}
