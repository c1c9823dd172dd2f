/*
 * Exposes RadialBlurFilter to Lua under the library name RadialBlurFilter, with a static enabler,
 * a constructor, a component lookup and instance calls to start, end and query the blur. Instance
 * wrappers hold the filter under "this" and use the library table, fetched by that global name, as
 * their metatable. The name in LibName, PushInstance and New must therefore stay the same.
 */
using TaldaDor.MkGo.Lua;
using System;
using UnityEngine;
using UniLua;

public class LuaBind_RadialBlur : MkLuaLibInterface
{
    public LuaBind_RadialBlur()
    {
    }

    public string LibName
    {
        get { return "RadialBlurFilter"; }
    }

    public Type BaseType
    {
        get { return typeof(RadialBlurFilter); }
    }

    public int OpenLib(ILuaState lua)
    {
        lua.SetTop(0);

        var reg = new NameFuncPair[] {
  new NameFuncPair("EnabledRadialBlur", EnabledRadialBlur_Glue),
  new NameFuncPair("StartRadialBlur", StartRadialBlur_Glue),
  new NameFuncPair("EndRadialBlur", EndRadialBlur_Glue),
  new NameFuncPair("IsBlur", IsBlur_Glue),
  new NameFuncPair("New", __New_Glue),
  new NameFuncPair("GetComponent", __GetComponent_Glue),
 };

        lua.L_NewLib(reg);

        // The library is its own __index so wrappers resolve these functions; SetField pops the
        // copy.
        lua.PushValue(1);
        lua.SetField(1, "__index");

        return 1;
    }

    public static void PushInstance(ILuaState lua, RadialBlurFilter instance)
    {
        lua.NewTable();
        lua.PushLightUserData(instance);
        lua.SetField(-2, "this");
        lua.GetGlobal("RadialBlurFilter");
        lua.SetMetaTable(-2);
    }

    public void PushInstance(ILuaState lua, object instance)
    {
        PushInstance(lua, (RadialBlurFilter)instance);
    }

    #region glue
    static public int __GetComponent_Glue(ILuaState lua)
    {
        // Argument 1 is taken only as a raw GameObject; unlike the other glue here, a wrapper
        // table is not unwrapped.
        UnityEngine.GameObject arg0 = (UnityEngine.GameObject)lua.ToObject(1);
        lua.SetTop(0);

        RadialBlurFilter ret = arg0.GetComponent<RadialBlurFilter>();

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
        lua.SetTop(0);
        lua.NewTable();
        // Each call adds a new GameObject named RadialBlurFilter to the scene and wraps the
        // component added to it; any arguments are discarded.
        lua.PushLightUserData(new UnityEngine.GameObject("RadialBlurFilter").AddComponent<RadialBlurFilter>());
        lua.SetField(1, "this");
        lua.GetGlobal("RadialBlurFilter");
        lua.SetMetaTable(1);

        return 1;
    }
    static public int EnabledRadialBlur_Glue(ILuaState lua)
    {
        // Takes no arguments and wraps the static result, or returns nil when it is null.
        RadialBlurFilter ret = RadialBlurFilter.EnabledRadialBlur();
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

    static public int StartRadialBlur_Glue(ILuaState lua)
    {
        // Colon calls pass the wrapper as argument 1; a dot call without a table raises a Lua
        // error.
        if (!lua.IsTable(1))
        {
            return lua.L_Error("StartRadialBlur is function not static.");
        }
        lua.GetField(1, "this");
        RadialBlurFilter self = lua.ToObject(-1) as RadialBlurFilter;
        lua.Pop(1);

        // The three floats follow the self table: blur:StartRadialBlur(a, b, c) reads a, b and c
        // from indices 2 to 4.
        float arg0 = (float)lua.ToNumber(2);
        float arg1 = (float)lua.ToNumber(3);
        float arg2 = (float)lua.ToNumber(4);

        self.StartRadialBlur(arg0, arg1, arg2);
        lua.SetTop(0);

        return 0;
    }

    static public int EndRadialBlur_Glue(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("EndRadialBlur is function not static.");
        }
        lua.GetField(1, "this");
        RadialBlurFilter self = lua.ToObject(-1) as RadialBlurFilter;
        lua.Pop(1);

        float arg0 = (float)lua.ToNumber(2);

        self.EndRadialBlur(arg0);
        lua.SetTop(0);

        return 0;
    }

    static public int IsBlur_Glue(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("IsBlur is function not static.");
        }
        lua.GetField(1, "this");
        RadialBlurFilter self = lua.ToObject(-1) as RadialBlurFilter;
        lua.Pop(1);


        bool ret = self.IsBlur();
        lua.SetTop(0);
        // Clearing before the push makes the boolean the only result.
        lua.PushBoolean(ret);
        return 1;
    }
    #endregion
}
