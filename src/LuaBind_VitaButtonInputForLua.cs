/*
 * Exposes VitaButtonInputForLua to Lua as the library VitaButtonInput, together with a ButtonFlag
 * table of integer button codes that scripts pass to the button queries. Instance returns a
 * wrapper around VitaButtonInputForLua.Instance(), or nil. IsButton, IsButtonDown, IsButtonUp and
 * IsButtonRepeat are then called on that wrapper with a colon and an integer flag. LeftStick and
 * RightStick are bound straight to VitaButtonInputForLua methods and handle the Lua stack
 * themselves.
 */
using System;
using UnityEngine;
using Haunted;
using UniLua;
using TaldaDor.MkGo.Lua;

public class LuaBind_VitaButtonInputForLua : MkLuaLibInterface
{
    public LuaBind_VitaButtonInputForLua ()
    {
    }

    public string LibName {
		get { return "VitaButtonInput"; }
	}
	
	public Type BaseType {
		get { return typeof(VitaButtonInputForLua); }
	}
	
	public int OpenLib(ILuaState lua)
	{
		lua.SetTop(0);
		NameFuncPair[] funcs = new NameFuncPair[] 
		{
			new NameFuncPair("LeftStick", VitaButtonInputForLua.LeftStick),
			new NameFuncPair("RightStick", VitaButtonInputForLua.RightStick),
			new NameFuncPair("Instance", Instance_Glue),
            new NameFuncPair("IsButton", IsButton_Glue),
            new NameFuncPair("IsButtonDown", IsButtonDown_Glue),
            new NameFuncPair("IsButtonUp", IsButtonUp_Glue),
            new NameFuncPair("IsButtonRepeat", IsButtonRepeat_Glue)
		};
		
		lua.L_NewLib (funcs);
		
		// With the library as its own __index, wrappers also see ButtonFlag, so
		// input.ButtonFlag.kCross resolves just like VitaButtonInput.ButtonFlag.kCross.
		lua.PushValue (1);
		lua.SetField (1, "__index");
		
		// Builds ButtonFlag at index 2. Each PushInteger puts a value at -1 with the table at -2,
		// and SetField(-2, ...) pops the value into the table. The integers are the enum's own
		// values cast to int, so the Lua codes follow any change to the enum.
		lua.NewTable ();
		lua.PushInteger ((int)VitaButtonInputForLua.ButtonFlag.kLeftShoulder);
		lua.SetField (-2, "kLeftShoulder");

		lua.PushInteger ((int)VitaButtonInputForLua.ButtonFlag.kRightShoulder);
		lua.SetField (-2, "kRightShoulder");

		lua.PushInteger ((int)VitaButtonInputForLua.ButtonFlag.kLeft);
		lua.SetField (-2, "kLeft");

		lua.PushInteger ((int)VitaButtonInputForLua.ButtonFlag.kUp);
		lua.SetField (-2, "kUp");

		lua.PushInteger ((int)VitaButtonInputForLua.ButtonFlag.kRight);
		lua.SetField (-2, "kRight");

		lua.PushInteger ((int)VitaButtonInputForLua.ButtonFlag.kDown);
		lua.SetField (-2, "kDown");

		lua.PushInteger ((int)VitaButtonInputForLua.ButtonFlag.kSquare);
		lua.SetField (-2, "kSquare");

		lua.PushInteger ((int)VitaButtonInputForLua.ButtonFlag.kTriangle);
		lua.SetField (-2, "kTriangle");

		lua.PushInteger ((int)VitaButtonInputForLua.ButtonFlag.kCircle);
		lua.SetField (-2, "kCircle");

		lua.PushInteger ((int)VitaButtonInputForLua.ButtonFlag.kCross);
		lua.SetField (-2, "kCross");

		lua.PushInteger ((int)VitaButtonInputForLua.ButtonFlag.kSelect);
		lua.SetField (-2, "kSelect");

		lua.PushInteger ((int)VitaButtonInputForLua.ButtonFlag.kStart);
		lua.SetField (-2, "kStart");

		lua.PushInteger ((int)VitaButtonInputForLua.ButtonFlag.kLSLeft);
		lua.SetField (-2, "kLSLeft");

		lua.PushInteger ((int)VitaButtonInputForLua.ButtonFlag.kLSUp);
		lua.SetField (-2, "kLSUp");

		lua.PushInteger ((int)VitaButtonInputForLua.ButtonFlag.kLSRight);
		lua.SetField (-2, "kLSRight");

		lua.PushInteger ((int)VitaButtonInputForLua.ButtonFlag.kLSDown);
		lua.SetField (-2, "kLSDown");

		lua.PushInteger ((int)VitaButtonInputForLua.ButtonFlag.kRSLeft);
		lua.SetField (-2, "kRSLeft");

		lua.PushInteger ((int)VitaButtonInputForLua.ButtonFlag.kRSUp);
		lua.SetField (-2, "kRSUp");

		lua.PushInteger ((int)VitaButtonInputForLua.ButtonFlag.kRSRight);
		lua.SetField (-2, "kRSRight");

		lua.PushInteger ((int)VitaButtonInputForLua.ButtonFlag.kRSDown);
		lua.SetField (-2, "kRSDown");

		// Pops the finished ButtonFlag table into the library at index 1, leaving the library on
		// top as the single return value.
		lua.SetField (1, "ButtonFlag");

		return 1;
	}
    
    public static void PushInstance (ILuaState lua, VitaButtonInputForLua instance)
    {
        lua.NewTable ();
		lua.PushLightUserData (instance);
		lua.SetField (-2, "this");
		
		// The metatable comes from the global named like LibName, so methods resolve only while
		// that global holds the table OpenLib built.
		lua.GetGlobal ("VitaButtonInput");
		lua.SetMetaTable (-2);
    }
	
	public void PushInstance(ILuaState lua, object instance)
	{
		PushInstance (lua, (VitaButtonInputForLua)instance);
	}
	
	public static int Instance_Glue (ILuaState lua)
    {
        // Each call wraps the current Instance() result in a new table, so two calls give distinct
        // tables that both point at the same object whenever Instance() returns the same one.
        VitaButtonInputForLua ret = VitaButtonInputForLua.Instance();

        lua.SetTop (0);

        if (ret == null) {
			lua.PushNil ();
        } else {
			PushInstance (lua, ret);
        }

        return 1;
    }

    // IsButton
    public static int IsButton_Glue (ILuaState lua)
    {
	    // The colon form input:IsButton(flag) is required; VitaButtonInput.IsButton(flag) raises
	    // an error because argument 1 is then not a table.
	    if (!lua.IsTable (1)) {
			return lua.L_Error ("IsButton is function not static.");
		}
    	
		lua.GetField (1, "this");
		VitaButtonInputForLua instance = lua.ToObject (-1) as VitaButtonInputForLua;
        lua.Pop (1);
		
        // The flag comes from argument 2 as an integer, normally one of the ButtonFlag values
        // published by OpenLib.
        System.Int32 flag = lua.ToInteger(2);
        System.Boolean ret = instance.IsButton(flag);

        lua.SetTop (0);
		lua.PushBoolean (ret);

        return 1;
    }

    // IsButtonDown
    public static int IsButtonDown_Glue (ILuaState lua)
    {
	    if (!lua.IsTable (1)) {
			return lua.L_Error ("IsButtonDown is function not static.");
		}
    	
		lua.GetField (1, "this");
		VitaButtonInputForLua instance = lua.ToObject (-1) as VitaButtonInputForLua;
        lua.Pop (1);
		
        System.Int32 flag = lua.ToInteger(2);
        System.Boolean ret = instance.IsButtonDown(flag);

        lua.SetTop (0);
		lua.PushBoolean (ret);

        return 1;
    }

    // IsButtonUp
    public static int IsButtonUp_Glue (ILuaState lua)
    {
	    if (!lua.IsTable (1)) {
			return lua.L_Error ("IsButtonUp is function not static.");
		}
    	
		lua.GetField (1, "this");
		VitaButtonInputForLua instance = lua.ToObject (-1) as VitaButtonInputForLua;
        lua.Pop (1);
		
        System.Int32 flag = lua.ToInteger(2);
        System.Boolean ret = instance.IsButtonUp(flag);

        lua.SetTop (0);
		lua.PushBoolean (ret);

        return 1;
    }

    // IsButtonRepeat
    public static int IsButtonRepeat_Glue (ILuaState lua)
    {
	    if (!lua.IsTable (1)) {
			return lua.L_Error ("IsButtonRepeat is function not static.");
		}
    	
		lua.GetField (1, "this");
		VitaButtonInputForLua instance = lua.ToObject (-1) as VitaButtonInputForLua;
        lua.Pop (1);
		
        System.Int32 flag = lua.ToInteger(2);
        // The four button queries differ only in which VitaButtonInputForLua method they call;
        // each clears the stack and pushes one boolean.
        System.Boolean ret = instance.IsButtonRepeat(flag);

        lua.SetTop (0);
		lua.PushBoolean (ret);

        return 1;
    }


}
