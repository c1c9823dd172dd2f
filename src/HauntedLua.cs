/*
 * Owns the single Lua state that the game's scripts run in. Instance creates it on first use.
 * Initialize registers the C# bindings, adds a Screen table, replaces debug.traceback and adds a
 * global where. It then runs Lua/Root.lua and finally prepares the ForUniLua table helpers. The
 * bindings come first so that Root.lua can use them.
 */
using System.Collections.Generic;
using UnityEngine;
using TaldaDor.MkGo.Lua;
using UniLua;

using Adventure;

public class HauntedLua{
	private HauntedLua(){}

	public MkLua lua{get{return lua_;}}

	#region	初期化

	#region	シングルトン
	public static HauntedLua Instance()
	{
		if( instance_ == null)
		{
			instance_ = new HauntedLua();
			instance_.Initialize();
		}
		return instance_;
	}
	private static HauntedLua instance_ = null;
	#endregion

	private void Initialize()
	{
		if( initialized_) return;
		initialized_ = true;

		lua_ = MkLua.Create();

		// GameObject.
		{
			lua_.Require<LuaBind_MkLuaGameObject>();
		}
		
		// System.
		{
			lua_.Require<LuaBind_SystemForLua>();
			lua_.Require<LuaBind_VitaButtonInputForLua>();
			lua_.Require<LuaBind_MkLuaInput>();
			lua_.Require<LuaBind_AudioSystemForLua>();
			lua_.Require<LuaBind_AudioSourceForLua>();
			lua_.Require<LuaBind_SystemData>();
			lua_.Require<LuaBind_GameData>();
			lua_.Require<LuaBind_Flags>();
		}
		
		// Character.
		{
			lua_.Require<LuaBind_Character>();
		}
		
		// UnityEngine.
		{
			lua_.Require<LuaBind_QuaternionForLua>();
		}

		// Screen.
		{
			ILuaState lua = lua_.LuaState;

			lua.NewTable();
			// width and height are functions, so Lua reads them as Screen.width() and
			// Screen.height().
			lua.PushCSharpFunction( ScreenWidth);  lua.SetField( -2, "width");
			lua.PushCSharpFunction( ScreenHeight); lua.SetField( -2, "height");
			lua.SetGlobal( "Screen");
		}

		// デバッグ機能.
		{
			ILuaState lua = lua_.LuaState;
			lua.GetGlobal( "debug");
			lua.PushCSharpFunction( LuaTraceback); lua.SetField( -2, "traceback");
			lua.Pop( 1);
			
			lua.PushCSharpFunction( LuaWhere);  lua.SetGlobal( "where");
		}

		// DoFile.
		bool success = lua_.DoFile( "Lua/Root.lua");
		// A failing Root.lua is only logged; initialization goes on and the table helpers are
		// still set up.
		if( ! success)
		{
			Debug.Log( "Lua.DoFile() error:" + lua_.LastErrorText);
		}

		// Initializing the library for Lua in C#.
		ForUniLua.Table.InitializeLuaState( lua_.LuaState);
	}

	public ForUniLua.Table GetTable( string path)
	{
		return ForUniLua.Table.GetTableFromGlobal( lua_.LuaState, path);
	}

	// 横幅.
	private static int ScreenWidth( ILuaState lua)
	{
		lua.SetTop( 0);
		lua.PushInteger( Screen.width);
		return 1;
	}
	
	// 高さ.
	private static int ScreenHeight( ILuaState lua)
	{
		lua.SetTop( 0);
		lua.PushInteger( Screen.height);
		return 1;
	}
	
	// debug.traceback
	private static int LuaTraceback( ILuaState lua)
	{
		ILuaState subLua = lua;
		string msg = string.Empty;
		int level = 1;
		
		// Takes the debug.traceback form ([thread,] [message [, level]]). A thread as first
		// argument is traced instead of the caller and is removed, so message and level move to 1
		// and 2; level defaults to 0 for a thread and 1 otherwise. Example: traceback("boom", 2)
		// gives message "boom" at level 2.
		if( lua.Type( 1) == LuaType.LUA_TTHREAD)
		{
			subLua = lua.ToThread( 1);
			lua.Remove( 1);
			level = 0;
		}

		if( lua.GetTop() >= 1)
		{
			msg = lua.ToString( 1);

			if( lua.GetTop() >= 2)
			{
				level = lua.ToInteger( 2);
			}
		}
		
		lua.SetTop(0);
		
		lua.L_Traceback( subLua, msg, level);
		return 1;
	}
	
	// where
	private static int LuaWhere( ILuaState lua)
	{
		int level = 1;
		if( lua.GetTop() >= 1)
		{
			level = lua.ToInteger( 1);
		}
		lua.SetTop( 0);
		// L_Where pushes the location string for the given level, and the default 1 refers to the
		// function that called where.
		lua.L_Where( level);
		return 1;
	}
	#endregion

	private bool initialized_;
	private MkLua lua_;
}
