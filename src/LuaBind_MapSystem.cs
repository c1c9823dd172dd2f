/// <summary>
/// Exposes map-wide controls to Lua as a library of static functions under the MapSystem global.
/// The glue functions read arguments from index 1, so scripts use dot syntax such as
/// MapSystem.GetNpc("name"); a colon call would put the library table first and shift every
/// argument. Each glue reads its arguments, calls the matching static member, clears the stack and
/// pushes at most one result. NPC, door and switch-animation lookups return nil when nothing is
/// found and otherwise hand the object to that type's own binding, which wraps it with that library
/// as metatable.
/// </summary>
public class LuaBind_MapSystem : TaldaDor.MkGo.Lua.MkLuaLibInterface
{
	public LuaBind_MapSystem() {}
	/// <summary>
	/// Name of the Lua global holding this library; PushInstance looks it up to set the metatable.
	/// </summary>
	public string LibName {
		get {
			return "MapSystem";
		}
	}

	public System.Type BaseType {
		get {
			return typeof( Scene.Map.MapSystemForLua );
		}
	}

	public int OpenLib( UniLua.ILuaState lua )
	{
		// Clearing first leaves the new library table at absolute index 1 for the __index setup.
		lua.SetTop( 0 );

		// Keys are the names scripts must use exactly, including AddEnemyRaderWave.
		// SetPlayerCharacterFirstPosition is a static member taking the Lua state itself; the rest
		// go through the glue below.
		UniLua.NameFuncPair[] array = new UniLua.NameFuncPair[]{
			new UniLua.NameFuncPair( "GetLoadedSceneName", GetLoadedSceneName_Glue ),
			new UniLua.NameFuncPair( "ChangePlayerCharacter", ChangePlayerCharacter_Glue ),
			new UniLua.NameFuncPair( "RefreshPlayerCharacter", RefreshPlayerCharacter_Glue ),
			new UniLua.NameFuncPair( "SetPlayerCharacterFirstPosition", Scene.Map.MapSystemForLua.SetPlayerCharacterFirstPosition ),
			new UniLua.NameFuncPair( "SetPlayerCharacterFlashlightObject", SetPlayerCharacterFlashlightObject_Glue ),
			new UniLua.NameFuncPair( "SetDispBloodActive", SetDispBloodActive_Glue ),
			new UniLua.NameFuncPair( "SetDispNoiseActive", SetDispNoiseActive_Glue ),
			new UniLua.NameFuncPair( "GetNpc", GetNpc_Glue ),
			new UniLua.NameFuncPair( "GetDoor", GetDoor_Glue ),
			new UniLua.NameFuncPair( "GetSwitchAnimation", GetSwitchAnimation_Glue ),
			new UniLua.NameFuncPair( "SealEnemyCharacterAcrossSceneToPlayer", SealEnemyCharacterAcrossSceneToPlayer_Glue ),
			new UniLua.NameFuncPair( "SetLurkingPlayer", SetLurkingPlayer_Glue ),
			new UniLua.NameFuncPair( "IsLurkingPlayer", IsLurkingPlayer_Glue ),
			new UniLua.NameFuncPair( "SetEnemyRadarVisible", SetEnemyRadarVisible_Glue ),
			new UniLua.NameFuncPair( "AddEnemyRaderWave", AddEnemyRaderWave_Glue ),
			new UniLua.NameFuncPair( "SetProhibitChangeCharacter", SetProhibitChangeCharacter_Glue ),
			new UniLua.NameFuncPair( "SetProhibitOpenMenu", SetProhibitOpenMenu_Glue ),
			new UniLua.NameFuncPair( "SetProhibitPlayerUpdate", SetProhibitPlayerUpdate_Glue ),
			new UniLua.NameFuncPair( "SetMapCameraBehaviourEnabled", SetMapCameraBehaviourEnabled_Glue ),
		};

		lua.L_NewLib( array );

		// setup __index
		lua.PushValue( 1 );
		// The library table becomes its own __index, so a table with it as metatable finds these
		// functions.
		lua.SetField( 1, "__index" );

		return 1;
	}

	/// <summary>
	/// Wrapper form shared with the other bindings: a table whose "this" holds the instance as
	/// light userdata, with the MapSystem global as metatable.
	/// </summary>
	public static void PushInstance( UniLua.ILuaState lua, Scene.Map.MapSystemForLua instance )
	{
		lua.NewTable();

		lua.PushLightUserData( instance );
		lua.SetField( -2, "this" );

		lua.GetGlobal( "MapSystem" );
		lua.SetMetaTable( -2 );
	}

	public void PushInstance( UniLua.ILuaState lua, object instance )
	{
		PushInstance( lua, (Scene.Map.MapSystemForLua)instance );
	}

	public static int GetLoadedSceneName_Glue( UniLua.ILuaState lua )
	{
		// static 
		string ret = Scene.Map.MapSystemForLua.GetLoadedSceneName(  );
		// No arguments are read; any passed are discarded here.
		lua.SetTop( 0 );
		lua.PushString( ret );
		return 1;
	}

	public static int ChangePlayerCharacter_Glue( UniLua.ILuaState lua )
	{
		// static 
		int characterID = lua.ToInteger( 1 );
		// The ID came from argument 1 and was read before SetTop clears the stack.
		Scene.Map.MapSystemForLua.ChangePlayerCharacter( characterID );
		lua.SetTop( 0 );
		return 0;
	}

	public static int RefreshPlayerCharacter_Glue( UniLua.ILuaState lua )
	{
		// static 
		Scene.Map.MapSystemForLua.RefreshPlayerCharacter(  );
		lua.SetTop( 0 );
		return 0;
	}

	public static int SetPlayerCharacterFlashlightObject_Glue( UniLua.ILuaState lua )
	{
		// static 
		string name = lua.ToString( 1 );
		Scene.Map.MapSystemForLua.SetPlayerCharacterFlashlightObject( name );
		lua.SetTop( 0 );
		return 0;
	}

	public static int SetDispBloodActive_Glue( UniLua.ILuaState lua )
	{
		// static 
		bool a_flag = lua.ToBoolean( 1 );
		// Only nil, an omitted argument or false give false; 0 and empty strings give true.
		Scene.Map.MapSystemForLua.SetDispBloodActive( a_flag );
		lua.SetTop( 0 );
		return 0;
	}

	public static int SetDispNoiseActive_Glue( UniLua.ILuaState lua )
	{
		// static 
		bool a_flag = lua.ToBoolean( 1 );
		Scene.Map.MapSystemForLua.SetDispNoiseActive( a_flag );
		lua.SetTop( 0 );
		return 0;
	}

	public static int GetNpc_Glue( UniLua.ILuaState lua )
	{
		// static 
		string a_name = lua.ToString( 1 );
		// A null result, e.g. no NPC with that name, becomes nil so scripts can test with if npc
		// then.
		Scene.Map.MapNpcForLua ret = Scene.Map.MapSystemForLua.GetNpc( a_name );
		lua.SetTop( 0 );
		if ( ret == null ) 
		{
			lua.PushNil();
		}
		else 
		{
			// Wrapping is delegated to the NPC binding, so the result carries that library's
			// methods, not MapSystem's.
			LuaBind_MapNpc.PushInstance( lua, ret );
		}
		return 1;
	}

	public static int GetDoor_Glue( UniLua.ILuaState lua )
	{
		// static 
		string a_name = lua.ToString( 1 );
		Scene.Map.MapDoor ret = Scene.Map.MapSystemForLua.GetDoor( a_name );
		lua.SetTop( 0 );
		if ( ret == null ) 
		{
			lua.PushNil();
		}
		else 
		{
			// Doors likewise get their own binding's wrapper and metatable.
			LuaBind_MapDoor.PushInstance( lua, ret );
		}
		return 1;
	}

	public static int GetSwitchAnimation_Glue( UniLua.ILuaState lua )
	{
		// static 
		string a_name = lua.ToString( 1 );
		Scene.Map.MapSwitchAnimation ret = Scene.Map.MapSystemForLua.GetSwitchAnimation( a_name );
		lua.SetTop( 0 );
		if ( ret == null ) 
		{
			lua.PushNil();
		}
		else 
		{
			// Same nil-or-wrapper rule as the NPC and door lookups above.
			LuaBind_MapSwitchAnimation.PushInstance( lua, ret );
		}
		return 1;
	}

	public static int SealEnemyCharacterAcrossSceneToPlayer_Glue( UniLua.ILuaState lua )
	{
		// static 
		bool enable = lua.ToBoolean( 1 );
		Scene.Map.MapSystemForLua.SealEnemyCharacterAcrossSceneToPlayer( enable );
		lua.SetTop( 0 );
		return 0;
	}

	public static int SetLurkingPlayer_Glue( UniLua.ILuaState lua )
	{
		// static 
		bool enable = lua.ToBoolean( 1 );
		Scene.Map.MapSystemForLua.SetLurkingPlayer( enable );
		lua.SetTop( 0 );
		return 0;
	}

	public static int IsLurkingPlayer_Glue( UniLua.ILuaState lua )
	{
		// static 
		bool ret = Scene.Map.MapSystemForLua.IsLurkingPlayer(  );
		lua.SetTop( 0 );
		lua.PushBoolean( ret );
		// One boolean result; the stack holds nothing else.
		return 1;
	}

	public static int SetEnemyRadarVisible_Glue( UniLua.ILuaState lua )
	{
		// static 
		bool enable = lua.ToBoolean( 1 );
		Scene.Map.MapSystemForLua.SetEnemyRadarVisible( enable );
		lua.SetTop( 0 );
		return 0;
	}

	public static int AddEnemyRaderWave_Glue( UniLua.ILuaState lua )
	{
		// static 
		float power = (float)lua.ToNumber( 1 );
		// Power is narrowed from Lua's double to float before the call.
		Scene.Map.MapSystemForLua.AddEnemyRaderWave( power );
		lua.SetTop( 0 );
		return 0;
	}

	public static int SetProhibitChangeCharacter_Glue( UniLua.ILuaState lua )
	{
		// static 
		bool prohibit = lua.ToBoolean( 1 );
		Scene.Map.MapSystemForLua.SetProhibitChangeCharacter( prohibit );
		lua.SetTop( 0 );
		return 0;
	}

	public static int SetProhibitOpenMenu_Glue( UniLua.ILuaState lua )
	{
		// static 
		bool a_prohibit = lua.ToBoolean( 1 );
		Scene.Map.MapSystemForLua.SetProhibitOpenMenu( a_prohibit );
		lua.SetTop( 0 );
		return 0;
	}

	public static int SetProhibitPlayerUpdate_Glue( UniLua.ILuaState lua )
	{
		// static 
		bool a_prohibit = lua.ToBoolean( 1 );
		Scene.Map.MapSystemForLua.SetProhibitPlayerUpdate( a_prohibit );
		lua.SetTop( 0 );
		return 0;
	}

	public static int SetMapCameraBehaviourEnabled_Glue( UniLua.ILuaState lua )
	{
		// static 
		bool a_enable = lua.ToBoolean( 1 );
		// MapSystem.SetMapCameraBehaviourEnabled() with no argument passes false, since nil
		// converts to false.
		Scene.Map.MapSystemForLua.SetMapCameraBehaviourEnabled( a_enable );
		lua.SetTop( 0 );
		return 0;
	}
}
