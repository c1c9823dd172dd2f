/*
 * Exposes MapDoor components to Lua through one library table whose functions also act as methods
 * on wrapper tables. OpenLib builds that table and makes it its own __index. PushInstance and
 * __New_Glue build a wrapper that holds the object under "this" and uses the library as metatable.
 * Each method glue reads "this" back from argument 1, and __GetComponent_Glue wraps the door found
 * on a GameObject, or returns nil.
 */
using System;
using Scene.Map;
using UnityEngine;
using Haunted;
using UniLua;
using TaldaDor.MkGo.Lua;

public class LuaBind_MapDoor : MkLuaLibInterface
{
    public LuaBind_MapDoor ()
    {
    }

    public string LibName {
		get { return "MapDoorObject"; }
	}
	
	public Type BaseType {
		get { return typeof(Scene.Map.MapDoor); }
	}
	
	public int OpenLib(ILuaState lua)
	{
		lua.SetTop(0);
		NameFuncPair[] funcs = new NameFuncPair[] 
		{
			new NameFuncPair("GetOpenFlag", GetOpenFlag_Glue),
            new NameFuncPair("SetOpenState", SetOpenState_Glue),
            new NameFuncPair("SetOpenFlag", SetOpenFlag_Glue),
			new NameFuncPair ("New", __New_Glue),
			new NameFuncPair ("GetComponent", __GetComponent_Glue)
		};
		
		lua.L_NewLib (funcs);
		
		// Storing the library table as its own __index lets any table that has it as metatable
		// find these functions, which is how door:GetOpenFlag() resolves.
		lua.PushValue (1);
		lua.SetField (1, "__index");
		
		return 1;
	}
    
    public static void PushInstance (ILuaState lua, Scene.Map.MapDoor instance)
    {
        lua.NewTable ();
		lua.PushLightUserData (instance);
		lua.SetField (-2, "this");
		
		// The metatable is whatever the global MapDoorObject holds at call time, so methods
		// resolve only while that global is the table OpenLib returned.
		lua.GetGlobal ("MapDoorObject");
		lua.SetMetaTable (-2);
    }
	
	public void PushInstance(ILuaState lua, object instance)
	{
		PushInstance (lua, (Scene.Map.MapDoor)instance);
	}
	
	public static int __GetComponent_Glue (ILuaState lua)
    {
        UnityEngine.GameObject instance = (UnityEngine.GameObject)lua.ToObject (1);
        lua.SetTop(0);

        Scene.Map.MapDoor ret = instance.GetComponent<Scene.Map.MapDoor> ();
        // Unity's overloaded == also treats a destroyed component as null, so scripts get nil for
        // a missing or destroyed door.
        if (ret == null) {
			lua.PushNil ();
        } else {
			PushInstance (lua, ret);
        }

		return 1;
    }

	public static int __New_Glue (ILuaState lua)
    {
        lua.SetTop (0);
		
		// Prepare Self Table
		lua.NewTable ();
		lua.PushLightUserData(new Scene.Map.MapDoor ());
		lua.SetField (1, "this");

		// Associate Metatable
		lua.GetGlobal ("MapDoorObject");
		lua.SetMetaTable (1);

		return 1;  
    }
    
    // GetOpenFlag
    public static int GetOpenFlag_Glue (ILuaState lua)
    {
	    // Requires the colon form door:GetOpenFlag(), which passes the wrapper as argument 1; a
	    // dot call without it raises a Lua error.
	    if (!lua.IsTable (1)) {
			return lua.L_Error ("GetOpenFlag is function not static.");
		}
    	
		lua.GetField (1, "this");
		Scene.Map.MapDoor instance = lua.ToObject (-1) as Scene.Map.MapDoor;
        lua.Pop (1);
		
        System.Boolean ret = instance.GetOpenFlag();

        lua.SetTop (0);
		lua.PushBoolean (ret);

        return 1;
    }

    // SetOpenState
    public static int SetOpenState_Glue (ILuaState lua)
    {
	    if (!lua.IsTable (1)) {
			return lua.L_Error ("SetOpenState is function not static.");
		}
    	
		lua.GetField (1, "this");
		Scene.Map.MapDoor instance = lua.ToObject (-1) as Scene.Map.MapDoor;
        lua.Pop (1);
		
        // ToBoolean follows Lua truthiness: nil and false give false, and any other value,
        // including 0, gives true.
        System.Boolean p_flag = lua.ToBoolean(2);
        instance.SetOpenState(p_flag);

        lua.SetTop (0);

        return 0;
    }

    // SetOpenFlag
    public static int SetOpenFlag_Glue (ILuaState lua)
    {
	    if (!lua.IsTable (1)) {
			return lua.L_Error ("SetOpenFlag is function not static.");
		}
    	
		lua.GetField (1, "this");
		Scene.Map.MapDoor instance = lua.ToObject (-1) as Scene.Map.MapDoor;
        lua.Pop (1);
		
        System.Boolean flag = lua.ToBoolean(2);
        instance.SetOpenFlag(flag);

        lua.SetTop (0);

        return 0;
    }


}
