/*
 * Exposes MoveCamera to Lua as a library with one static factory, a constructor, a component
 * lookup and instance methods forwarded one to one to MoveCamera. Instance methods expect
 * colon-call syntax: argument 1 is a wrapper table whose "this" field holds the MoveCamera, and
 * the remaining arguments are converted to floats or GameObjects before the call. MoveCamera
 * results are wrapped by PushInstance. The wrapper's metatable is the library table, fetched by
 * the global name MoveCamera, so it resolves these same functions.
 */
using TaldaDor.MkGo.Lua;
using System;
using UnityEngine;
using UniLua;

public class LuaBind_MoveCamera : MkLuaLibInterface
{
    public LuaBind_MoveCamera()
    {
    }

    public string LibName
    {
        get { return "MoveCamera"; }
    }

    public Type BaseType
    {
        get { return typeof(MoveCamera); }
    }

    public int OpenLib(ILuaState lua)
    {
        // Clearing first leaves the new library table at index 1 for the absolute indices below.
        lua.SetTop(0);

        var reg = new NameFuncPair[] {
  new NameFuncPair("EnabledMoveCamera", EnabledMoveCamera_Glue),
  new NameFuncPair("Disabled", Disabled_Glue),
  new NameFuncPair("EnabledFollow", EnabledFollow_Glue),
  new NameFuncPair("DisabledFollow", DisabledFollow_Glue),
  new NameFuncPair("Shake", Shake_Glue),
  new NameFuncPair("GoToTargetPositon", GoToTargetPositon_Glue),
  new NameFuncPair("GoToTargetRotation", GoToTargetRotation_Glue),
  new NameFuncPair("GoToZoom", GoToZoom_Glue),
  new NameFuncPair("GoBackToOriginalPositon", GoBackToOriginalPositon_Glue),
  new NameFuncPair("GoBackToOriginalRotation", GoBackToOriginalRotation_Glue),
  new NameFuncPair("GoBackToZoom", GoBackToZoom_Glue),
  new NameFuncPair("SetFollowTarget", SetFollowTarget_Glue),
  new NameFuncPair("ResetFollowTarget", ResetFollowTarget_Glue),
  new NameFuncPair("IsMoving", IsMoving_Glue),
  new NameFuncPair("New", __New_Glue),
  new NameFuncPair("GetComponent", __GetComponent_Glue),
 };

        lua.L_NewLib(reg);

        // The library serves as its own __index, so instance tables with it as metatable look up
        // these functions; SetField pops the copy, leaving one return value.
        lua.PushValue(1);
        lua.SetField(1, "__index");

        return 1;
    }

    public static void PushInstance(ILuaState lua, MoveCamera instance)
    {
        lua.NewTable();
        lua.PushLightUserData(instance);
        lua.SetField(-2, "this");
        // Requires OpenLib's table to be stored in the global MoveCamera before any instance is
        // pushed.
        lua.GetGlobal("MoveCamera");
        lua.SetMetaTable(-2);
    }

    public void PushInstance(ILuaState lua, object instance)
    {
        // Any object that is not a MoveCamera makes the cast throw InvalidCastException.
        PushInstance(lua, (MoveCamera)instance);
    }

    #region glue
    static public int __GetComponent_Glue(ILuaState lua)
    {
        // Unlike the other glue functions, argument 1 is read only as a raw GameObject; a wrapper
        // table is not unwrapped.
        UnityEngine.GameObject arg0 = (UnityEngine.GameObject)lua.ToObject(1);
        lua.SetTop(0);

        MoveCamera ret = arg0.GetComponent<MoveCamera>();

        // A missing component is returned as nil rather than as an empty wrapper.
        if (ret == null)
        {
            lua.PushNil();
        }
        else
        {
            PushInstance(lua, ret);
        }
        return 1;
    }
    static public int __New_Glue(ILuaState lua)
    {
        // Any arguments, including the library table passed by a colon call, are discarded; the
        // new wrapper is built at index 1 the same way PushInstance builds it.
        lua.SetTop(0);
        lua.NewTable();
        lua.PushLightUserData(new MoveCamera());
        lua.SetField(1, "this");
        lua.GetGlobal("MoveCamera");
        lua.SetMetaTable(1);

        return 1;
    }
    static public int EnabledMoveCamera_Glue(ILuaState lua)
    {
        // Takes no arguments; the static result, if not null, is wrapped so scripts can call
        // instance methods on it.
        MoveCamera ret = MoveCamera.EnabledMoveCamera();
        lua.SetTop(0);

        if (ret == null)
        {
            lua.PushNil();
        }
        else
        {
            PushInstance(lua, ret);
        }
        return 1;
    }

    static public int Disabled_Glue(ILuaState lua)
    {
        // Rejects dot calls with no table in argument 1; a colon call on an instance passes the
        // wrapper table there.
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Disabled is function not static.");
        }
        lua.GetField(1, "this");
        // The "as" cast yields null when "this" holds no MoveCamera, so the table must come from
        // PushInstance or New.
        MoveCamera self = lua.ToObject(-1) as MoveCamera;
        lua.Pop(1);


        self.Disabled();
        // Clearing the stack and returning 0 gives the script no results.
        lua.SetTop(0);

        return 0;
    }

    static public int EnabledFollow_Glue(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("EnabledFollow is function not static.");
        }
        lua.GetField(1, "this");
        MoveCamera self = lua.ToObject(-1) as MoveCamera;
        lua.Pop(1);


        self.EnabledFollow();
        lua.SetTop(0);

        return 0;
    }

    static public int DisabledFollow_Glue(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("DisabledFollow is function not static.");
        }
        lua.GetField(1, "this");
        MoveCamera self = lua.ToObject(-1) as MoveCamera;
        lua.Pop(1);


        self.DisabledFollow();
        lua.SetTop(0);

        return 0;
    }

    static public int Shake_Glue(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("Shake is function not static.");
        }
        lua.GetField(1, "this");
        MoveCamera self = lua.ToObject(-1) as MoveCamera;
        lua.Pop(1);

        // ToNumber returns a double, narrowed to float; arguments follow the self table, so they
        // start at index 2.
        float arg0 = (float)lua.ToNumber(2);
        float arg1 = (float)lua.ToNumber(3);

        self.Shake(arg0, arg1);
        lua.SetTop(0);

        return 0;
    }

    static public int GoToTargetPositon_Glue(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("GoToTargetPositon is function not static.");
        }
        lua.GetField(1, "this");
        MoveCamera self = lua.ToObject(-1) as MoveCamera;
        lua.Pop(1);

        // The target GameObject at index 2 may be a wrapper table or a raw object; the pop
        // restores the stack before the numbers at 3 and 4 are read.
        UnityEngine.GameObject arg0 = null;
        if(lua.IsTable(2))
        {
            lua.GetField(2, "this");
            arg0 = (UnityEngine.GameObject)lua.ToObject(-1);
            lua.Pop(1);
        }
        else
        {
            arg0 = (UnityEngine.GameObject)lua.ToObject(2);
        }

        float arg1 = (float)lua.ToNumber(3);
        float arg2 = (float)lua.ToNumber(4);

        // Example: cam:GoToTargetPositon(target, 2, 0.5) arrives as table, target, 2, 0.5 at
        // indices 1 to 4 and calls GoToTargetPositon(target, 2f, 0.5f).
        self.GoToTargetPositon(arg0, arg1, arg2);
        lua.SetTop(0);

        return 0;
    }

    static public int GoToTargetRotation_Glue(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("GoToTargetRotation is function not static.");
        }
        lua.GetField(1, "this");
        MoveCamera self = lua.ToObject(-1) as MoveCamera;
        lua.Pop(1);

        UnityEngine.GameObject arg0 = null;
        if(lua.IsTable(2))
        {
            lua.GetField(2, "this");
            arg0 = (UnityEngine.GameObject)lua.ToObject(-1);
            lua.Pop(1);
        }
        else
        {
            arg0 = (UnityEngine.GameObject)lua.ToObject(2);
        }

        float arg1 = (float)lua.ToNumber(3);

        self.GoToTargetRotation(arg0, arg1);
        lua.SetTop(0);

        return 0;
    }

    static public int GoToZoom_Glue(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("GoToZoom is function not static.");
        }
        lua.GetField(1, "this");
        MoveCamera self = lua.ToObject(-1) as MoveCamera;
        lua.Pop(1);

        // Both floats are passed in order, so obj:GoToZoom(a, b) calls GoToZoom(a, b).
        float arg0 = (float)lua.ToNumber(2);
        float arg1 = (float)lua.ToNumber(3);

        self.GoToZoom(arg0, arg1);
        lua.SetTop(0);

        return 0;
    }

    static public int GoBackToOriginalPositon_Glue(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("GoBackToOriginalPositon is function not static.");
        }
        lua.GetField(1, "this");
        MoveCamera self = lua.ToObject(-1) as MoveCamera;
        lua.Pop(1);

        // One float at index 2 is the only argument; further arguments are ignored.
        float arg0 = (float)lua.ToNumber(2);

        self.GoBackToOriginalPositon(arg0);
        lua.SetTop(0);

        return 0;
    }

    static public int GoBackToOriginalRotation_Glue(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("GoBackToOriginalRotation is function not static.");
        }
        lua.GetField(1, "this");
        MoveCamera self = lua.ToObject(-1) as MoveCamera;
        lua.Pop(1);

        float arg0 = (float)lua.ToNumber(2);

        self.GoBackToOriginalRotation(arg0);
        lua.SetTop(0);

        return 0;
    }

    static public int GoBackToZoom_Glue(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("GoBackToZoom is function not static.");
        }
        lua.GetField(1, "this");
        MoveCamera self = lua.ToObject(-1) as MoveCamera;
        lua.Pop(1);

        float arg0 = (float)lua.ToNumber(2);

        self.GoBackToZoom(arg0);
        lua.SetTop(0);

        return 0;
    }

    static public int SetFollowTarget_Glue(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("SetFollowTarget is function not static.");
        }
        lua.GetField(1, "this");
        MoveCamera self = lua.ToObject(-1) as MoveCamera;
        lua.Pop(1);

        // As with the other GameObject arguments, a wrapper table's "this" or a raw object is
        // accepted.
        UnityEngine.GameObject arg0 = null;
        if(lua.IsTable(2))
        {
            lua.GetField(2, "this");
            arg0 = (UnityEngine.GameObject)lua.ToObject(-1);
            lua.Pop(1);
        }
        else
        {
            arg0 = (UnityEngine.GameObject)lua.ToObject(2);
        }


        self.SetFollowTarget(arg0);
        lua.SetTop(0);

        return 0;
    }

    static public int ResetFollowTarget_Glue(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("ResetFollowTarget is function not static.");
        }
        lua.GetField(1, "this");
        MoveCamera self = lua.ToObject(-1) as MoveCamera;
        lua.Pop(1);


        self.ResetFollowTarget();
        lua.SetTop(0);

        return 0;
    }

    static public int IsMoving_Glue(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("IsMoving is function not static.");
        }
        lua.GetField(1, "this");
        MoveCamera self = lua.ToObject(-1) as MoveCamera;
        lua.Pop(1);


        // The result is pushed after clearing, so exactly one boolean is returned.
        bool ret = self.IsMoving();
        lua.SetTop(0);
        lua.PushBoolean(ret);
        return 1;
    }
    #endregion
}
