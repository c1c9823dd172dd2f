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
		
		lua.PushValue (1);
		lua.SetField (1, "__index");
		
		lua.NewTable ();
		lua.PushInteger (1);
		lua.SetField (-2, "kLeftShoulder");

		lua.PushInteger (2);
		lua.SetField (-2, "kRightShoulder");

		lua.PushInteger (4);
		lua.SetField (-2, "kLeft");

		lua.PushInteger (8);
		lua.SetField (-2, "kUp");

		lua.PushInteger (16);
		lua.SetField (-2, "kRight");

		lua.PushInteger (32);
		lua.SetField (-2, "kDown");

		lua.PushInteger (64);
		lua.SetField (-2, "kSquare");

		lua.PushInteger (128);
		lua.SetField (-2, "kTriangle");

		lua.PushInteger (256);
		lua.SetField (-2, "kCircle");

		lua.PushInteger (512);
		lua.SetField (-2, "kCross");

		lua.PushInteger (1024);
		lua.SetField (-2, "kSelect");

		lua.PushInteger (2048);
		lua.SetField (-2, "kStart");

		lua.PushInteger (4096);
		lua.SetField (-2, "kLSLeft");

		lua.PushInteger (8192);
		lua.SetField (-2, "kLSUp");

		lua.PushInteger (16384);
		lua.SetField (-2, "kLSRight");

		lua.PushInteger (32768);
		lua.SetField (-2, "kLSDown");

		lua.PushInteger (65536);
		lua.SetField (-2, "kRSLeft");

		lua.PushInteger (131072);
		lua.SetField (-2, "kRSUp");

		lua.PushInteger (262144);
		lua.SetField (-2, "kRSRight");

		lua.PushInteger (524288);
		lua.SetField (-2, "kRSDown");

		lua.SetField (1, "ButtonFlag");

		return 1;
	}
    
    public static void PushInstance (ILuaState lua, VitaButtonInputForLua instance)
    {
        lua.NewTable ();
		lua.PushLightUserData (instance);
		lua.SetField (-2, "this");
		
		lua.GetGlobal ("VitaButtonInput");
		lua.SetMetaTable (-2);
    }
	
	public void PushInstance(ILuaState lua, object instance)
	{
		PushInstance (lua, (VitaButtonInputForLua)instance);
	}
	
	public static int Instance_Glue (ILuaState lua)
    {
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
	    if (!lua.IsTable (1)) {
			return lua.L_Error ("IsButton is function not static.");
		}
    	
		lua.GetField (1, "this");
		VitaButtonInputForLua instance = lua.ToObject (-1) as VitaButtonInputForLua;
        lua.Pop (1);
		
        System.Int32 flag = (System.Int32)lua.ToInteger(2);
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
		
        System.Int32 flag = (System.Int32)lua.ToInteger(2);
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
		
        System.Int32 flag = (System.Int32)lua.ToInteger(2);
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
		
        System.Int32 flag = (System.Int32)lua.ToInteger(2);
        System.Boolean ret = instance.IsButtonRepeat(flag);

        lua.SetTop (0);
		lua.PushBoolean (ret);

        return 1;
    }


}
