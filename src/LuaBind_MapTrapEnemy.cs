/*
 * Gives Lua scripts access to MapTrapEnemyCharacterForLua objects through wrapper tables that hold
 * the object under "this" and use the library table, which is its own __index, as metatable.
 * Objects come from __New_Glue, which builds one from a MapTrapEnemyCharacter passed in, or from
 * GetEnemy, which looks one up by string key and yields nil when there is no match. Every other
 * glue unwraps argument 1 and forwards to the object. Five are queries returning integers, a
 * string or a boolean, and Destroy returns nothing.
 */
using System;
using Scene.Map;
using UnityEngine;
using Haunted;
using UniLua;
using TaldaDor.MkGo.Lua;

public class LuaBind_MapTrapEnemy : MkLuaLibInterface
{
    public LuaBind_MapTrapEnemy ()
    {
    }

    public string LibName {
		get { return "MapTrapEnemyObject"; }
	}
	
	public Type BaseType {
		get { return typeof(Scene.Map.MapTrapEnemyCharacterForLua); }
	}
	
	public int OpenLib(ILuaState lua)
	{
		lua.SetTop(0);
		NameFuncPair[] funcs = new NameFuncPair[] 
		{
			new NameFuncPair("GetEnemy", GetEnemy_Glue),
            new NameFuncPair("atk_hp", atk_hp_Glue),
            new NameFuncPair("atk_black", atk_black_Glue),
            new NameFuncPair("character_index", character_index_Glue),
            new NameFuncPair("unique_id", unique_id_Glue),
            new NameFuncPair("IsDead", IsDead_Glue),
            new NameFuncPair("Destroy", Destroy_Glue),
			new NameFuncPair ("New", __New_Glue)
		};
		
		lua.L_NewLib (funcs);
		
		// The library as its own __index is what lets enemy:IsDead() and the other methods resolve
		// on wrappers.
		lua.PushValue (1);
		lua.SetField (1, "__index");
		
		return 1;
	}
    
    public static void PushInstance (ILuaState lua, Scene.Map.MapTrapEnemyCharacterForLua instance)
    {
        lua.NewTable ();
		lua.PushLightUserData (instance);
		lua.SetField (-2, "this");
		
		lua.GetGlobal ("MapTrapEnemyObject");
		lua.SetMetaTable (-2);
    }
	
	public void PushInstance(ILuaState lua, object instance)
	{
		PushInstance (lua, (Scene.Map.MapTrapEnemyCharacterForLua)instance);
	}
	
	public static int __New_Glue (ILuaState lua)
    {
        // Argument 1 is read before SetTop(0) discards it. The cast expects the raw
        // MapTrapEnemyCharacter object rather than a wrapper table.
        Scene.Map.MapTrapEnemyCharacter p_mtec = (Scene.Map.MapTrapEnemyCharacter)lua.ToObject(1);
        lua.SetTop (0);
		
		// Prepare Self Table
		lua.NewTable ();
		// Each call constructs a fresh MapTrapEnemyCharacterForLua, so two New calls on the same
		// character give two distinct objects and wrappers.
		lua.PushLightUserData(new Scene.Map.MapTrapEnemyCharacterForLua (p_mtec));
		lua.SetField (1, "this");

		// Associate Metatable
		lua.GetGlobal ("MapTrapEnemyObject");
		lua.SetMetaTable (1);

		return 1;  
    }
    
    // GetEnemy
    public static int GetEnemy_Glue (ILuaState lua)
    {
	    // This is a static lookup with argument 1 as the key, so it is called as
	    // MapTrapEnemyObject.GetEnemy(key), not with a colon.
	    String key = lua.ToString(1);
        Scene.Map.MapTrapEnemyCharacterForLua ret = Scene.Map.MapTrapEnemyCharacterForLua.GetEnemy(key);

        lua.SetTop (0);

        // A null lookup result becomes nil, so scripts must check for nil before calling methods
        // on the result.
        if (ret == null) {
			lua.PushNil ();
        } else {
			PushInstance (lua, ret);
        }

        return 1;
    }

    // atk_hp
    public static int atk_hp_Glue (ILuaState lua)
    {
	    // Each instance method below needs the colon form enemy:atk_hp(). A dot call without the
	    // wrapper raises a Lua error naming the method.
	    if (!lua.IsTable (1)) {
			return lua.L_Error ("atk_hp is function not static.");
		}
    	
		lua.GetField (1, "this");
		Scene.Map.MapTrapEnemyCharacterForLua instance = lua.ToObject (-1) as Scene.Map.MapTrapEnemyCharacterForLua;
        lua.Pop (1);
		
        System.Int32 ret = instance.atk_hp();

        lua.SetTop (0);
		lua.PushInteger (ret);

        return 1;
    }

    // atk_black
    public static int atk_black_Glue (ILuaState lua)
    {
	    if (!lua.IsTable (1)) {
			return lua.L_Error ("atk_black is function not static.");
		}
    	
		lua.GetField (1, "this");
		Scene.Map.MapTrapEnemyCharacterForLua instance = lua.ToObject (-1) as Scene.Map.MapTrapEnemyCharacterForLua;
        lua.Pop (1);
		
        System.Int32 ret = instance.atk_black();

        lua.SetTop (0);
		lua.PushInteger (ret);

        return 1;
    }

    // character_index
    public static int character_index_Glue (ILuaState lua)
    {
	    if (!lua.IsTable (1)) {
			return lua.L_Error ("character_index is function not static.");
		}
    	
		lua.GetField (1, "this");
		Scene.Map.MapTrapEnemyCharacterForLua instance = lua.ToObject (-1) as Scene.Map.MapTrapEnemyCharacterForLua;
        lua.Pop (1);
		
        System.Int32 ret = instance.character_index();

        lua.SetTop (0);
		lua.PushInteger (ret);

        return 1;
    }

    // unique_id
    public static int unique_id_Glue (ILuaState lua)
    {
	    if (!lua.IsTable (1)) {
			return lua.L_Error ("unique_id is function not static.");
		}
    	
		lua.GetField (1, "this");
		Scene.Map.MapTrapEnemyCharacterForLua instance = lua.ToObject (-1) as Scene.Map.MapTrapEnemyCharacterForLua;
        lua.Pop (1);
		
        System.String ret = instance.unique_id();

        lua.SetTop (0);
		// The string from unique_id is pushed as the single result, matching GetEnemy's key type
		// of string.
		lua.PushString (ret);

        return 1;
    }

    // IsDead
    public static int IsDead_Glue (ILuaState lua)
    {
	    if (!lua.IsTable (1)) {
			return lua.L_Error ("IsDead is function not static.");
		}
    	
		lua.GetField (1, "this");
		Scene.Map.MapTrapEnemyCharacterForLua instance = lua.ToObject (-1) as Scene.Map.MapTrapEnemyCharacterForLua;
        lua.Pop (1);
		
        System.Boolean ret = instance.IsDead();

        lua.SetTop (0);
		lua.PushBoolean (ret);

        return 1;
    }

    // Destroy
    public static int Destroy_Glue (ILuaState lua)
    {
	    if (!lua.IsTable (1)) {
			return lua.L_Error ("Destroy is function not static.");
		}
    	
		lua.GetField (1, "this");
		Scene.Map.MapTrapEnemyCharacterForLua instance = lua.ToObject (-1) as Scene.Map.MapTrapEnemyCharacterForLua;
        lua.Pop (1);
		
        // Destroy only forwards to the object. The wrapper table and its "this" field stay as they
        // are, so later calls through the same wrapper still reach this object.
        instance.Destroy();

        lua.SetTop (0);

        return 0;
    }


}
