/*
 * Binds MapSwitchAnimation to Lua with the same wrapper scheme as the other bindings. The library
 * table is its own __index, and wrapper tables hold the object under "this". Glue functions unwrap
 * argument 1, call the component and push at most one result. Two static entry points,
 * GetOrAddComponent and GetComponent, take a GameObject and return a wrapper or nil. The instance
 * calls are forwarded unchanged, so any ordering they need, such as Initialize before other calls,
 * comes from MapSwitchAnimation itself.
 */
using System;
using Scene.Map;
using UnityEngine;
using Haunted;
using UniLua;
using TaldaDor.MkGo.Lua;

public class LuaBind_MapSwitchAnimation : MkLuaLibInterface
{
    public LuaBind_MapSwitchAnimation ()
    {
    }

    public string LibName {
		get { return "MapSwitchAnimationObject"; }
	}
	
	public Type BaseType {
		get { return typeof(Scene.Map.MapSwitchAnimation); }
	}
	
	public int OpenLib(ILuaState lua)
	{
		lua.SetTop(0);
		NameFuncPair[] funcs = new NameFuncPair[] 
		{
			new NameFuncPair("GetOrAddComponent", GetOrAddComponent_Glue),
            new NameFuncPair("Initialize", Initialize_Glue),
            new NameFuncPair("GetSwitchFlag", GetSwitchFlag_Glue),
            new NameFuncPair("SetSwitchState", SetSwitchState_Glue),
            new NameFuncPair("SetSwitchFlag", SetSwitchFlag_Glue),
            new NameFuncPair("CrossFade", CrossFade_Glue),
            new NameFuncPair("GetBool", GetBool_Glue),
            new NameFuncPair("SetBool", SetBool_Glue),
			new NameFuncPair ("New", __New_Glue),
			new NameFuncPair ("GetComponent", __GetComponent_Glue)
		};
		
		lua.L_NewLib (funcs);
		
		// Making the library its own __index lets the wrappers built by PushInstance reach every
		// function listed above through method calls.
		lua.PushValue (1);
		lua.SetField (1, "__index");
		
		return 1;
	}
    
    public static void PushInstance (ILuaState lua, Scene.Map.MapSwitchAnimation instance)
    {
        lua.NewTable ();
		lua.PushLightUserData (instance);
		lua.SetField (-2, "this");
		
		// This global name matches LibName. Wrappers get their methods only while that global
		// holds the table OpenLib built.
		lua.GetGlobal ("MapSwitchAnimationObject");
		lua.SetMetaTable (-2);
    }
	
	public void PushInstance(ILuaState lua, object instance)
	{
		PushInstance (lua, (Scene.Map.MapSwitchAnimation)instance);
	}
	
	public static int __GetComponent_Glue (ILuaState lua)
    {
        UnityEngine.GameObject instance = (UnityEngine.GameObject)lua.ToObject (1);
        lua.SetTop(0);

        Scene.Map.MapSwitchAnimation ret = instance.GetComponent<Scene.Map.MapSwitchAnimation> ();
        if (ret == null) {
			lua.PushNil ();
        } else {
			PushInstance (lua, ret);
        }

		return 1;
    }

	public static int __New_Glue (ILuaState lua)
    {
        // Any arguments are discarded, so the new wrapper lands at index 1 and SetField and
        // SetMetaTable below can address it by absolute index.
        lua.SetTop (0);
		
		// Prepare Self Table
		lua.NewTable ();
		lua.PushLightUserData(new Scene.Map.MapSwitchAnimation ());
		lua.SetField (1, "this");

		// Associate Metatable
		lua.GetGlobal ("MapSwitchAnimationObject");
		lua.SetMetaTable (1);

		return 1;  
    }
    
    // GetOrAddComponent
    public static int GetOrAddComponent_Glue (ILuaState lua)
    {
		UnityEngine.GameObject p_obj = null;

	    // Argument 1 may be either a table whose "this" field holds the GameObject or the
	    // GameObject itself. Both are cast to GameObject before the lookup.
	    if (lua.IsTable (1)) {
			lua.GetField (1, "this");
			p_obj = (UnityEngine.GameObject)lua.ToObject (-1);
			lua.Pop (1);
        } else {
			p_obj = (UnityEngine.GameObject)lua.ToObject (1);
        }
        Scene.Map.MapSwitchAnimation ret = Scene.Map.MapSwitchAnimation.GetOrAddComponent(p_obj);

        // The stack is cleared only after p_obj has been taken from argument 1, so the result is
        // the only value left to return.
        lua.SetTop (0);

        // A null result becomes nil; otherwise the component is wrapped like any other instance.
        if (ret == null) {
			lua.PushNil ();
        } else {
			PushInstance (lua, ret);
        }

        return 1;
    }

    // Initialize
    public static int Initialize_Glue (ILuaState lua)
    {
	    if (!lua.IsTable (1)) {
			return lua.L_Error ("Initialize is function not static.");
		}
    	
		lua.GetField (1, "this");
		Scene.Map.MapSwitchAnimation instance = lua.ToObject (-1) as Scene.Map.MapSwitchAnimation;
        lua.Pop (1);
		
        instance.Initialize();

        lua.SetTop (0);

        return 0;
    }

    // GetSwitchFlag
    public static int GetSwitchFlag_Glue (ILuaState lua)
    {
	    if (!lua.IsTable (1)) {
			return lua.L_Error ("GetSwitchFlag is function not static.");
		}
    	
		lua.GetField (1, "this");
		Scene.Map.MapSwitchAnimation instance = lua.ToObject (-1) as Scene.Map.MapSwitchAnimation;
        lua.Pop (1);
		
        System.Boolean ret = instance.GetSwitchFlag();

        lua.SetTop (0);
		lua.PushBoolean (ret);

        return 1;
    }

    // SetSwitchState
    public static int SetSwitchState_Glue (ILuaState lua)
    {
	    // Each instance method below needs the colon form anim:SetSwitchState(flag). Called
	    // without a table in argument 1, it raises a Lua error naming the method.
	    if (!lua.IsTable (1)) {
			return lua.L_Error ("SetSwitchState is function not static.");
		}
    	
		lua.GetField (1, "this");
		Scene.Map.MapSwitchAnimation instance = lua.ToObject (-1) as Scene.Map.MapSwitchAnimation;
        lua.Pop (1);
		
        // Argument 2 uses Lua truthiness, so anim:SetSwitchState() with no argument passes false.
        System.Boolean flag = lua.ToBoolean(2);
        instance.SetSwitchState(flag);

        lua.SetTop (0);

        return 0;
    }

    // SetSwitchFlag
    public static int SetSwitchFlag_Glue (ILuaState lua)
    {
	    if (!lua.IsTable (1)) {
			return lua.L_Error ("SetSwitchFlag is function not static.");
		}
    	
		lua.GetField (1, "this");
		Scene.Map.MapSwitchAnimation instance = lua.ToObject (-1) as Scene.Map.MapSwitchAnimation;
        lua.Pop (1);
		
        System.Boolean flag = lua.ToBoolean(2);
        instance.SetSwitchFlag(flag);

        lua.SetTop (0);

        return 0;
    }

    // CrossFade
    public static int CrossFade_Glue (ILuaState lua)
    {
	    if (!lua.IsTable (1)) {
			return lua.L_Error ("CrossFade is function not static.");
		}
    	
		lua.GetField (1, "this");
		Scene.Map.MapSwitchAnimation instance = lua.ToObject (-1) as Scene.Map.MapSwitchAnimation;
        lua.Pop (1);
		
        // Argument 2 is the state name and argument 3 the fade time. ToNumber yields a double that
        // is narrowed to float, so 0.25 from Lua arrives as 0.25f.
        System.String animation_name = lua.ToString(2);
        System.Single time = (System.Single)lua.ToNumber(3);
        instance.CrossFade(animation_name, time);

        lua.SetTop (0);

        return 0;
    }

    // GetBool
    public static int GetBool_Glue (ILuaState lua)
    {
	    if (!lua.IsTable (1)) {
			return lua.L_Error ("GetBool is function not static.");
		}
    	
		lua.GetField (1, "this");
		Scene.Map.MapSwitchAnimation instance = lua.ToObject (-1) as Scene.Map.MapSwitchAnimation;
        lua.Pop (1);
		
        // The parameter name comes from argument 2, and its value is returned to Lua as a boolean.
        System.String name = lua.ToString(2);
        System.Boolean ret = instance.GetBool(name);

        lua.SetTop (0);
		lua.PushBoolean (ret);

        return 1;
    }

    // SetBool
    public static int SetBool_Glue (ILuaState lua)
    {
	    if (!lua.IsTable (1)) {
			return lua.L_Error ("SetBool is function not static.");
		}
    	
		lua.GetField (1, "this");
		Scene.Map.MapSwitchAnimation instance = lua.ToObject (-1) as Scene.Map.MapSwitchAnimation;
        lua.Pop (1);
		
        System.String name = lua.ToString(2);
        // Argument 3 uses Lua truthiness, so anim:SetBool("name") with the value left out passes
        // false.
        System.Boolean value_b = lua.ToBoolean(3);
        instance.SetBool(name, value_b);

        lua.SetTop (0);

        return 0;
    }


}
