/*
 * Exposes TwirlEffectFilter to Lua with a static enabler, a constructor, a component lookup and
 * instance calls to start, end and query the twirl. Results are wrapped as tables holding the
 * filter under "this", with the library fetched by the global name TwirlEffectFilter as their
 * metatable. A script therefore obtains a filter first and then uses colon syntax on it.
 */
using TaldaDor.MkGo.Lua;
using System;
using UnityEngine;
using UniLua;

public class LuaBind_TwirlEffectFilter : MkLuaLibInterface
{
    public LuaBind_TwirlEffectFilter()
    {
    }

    public string LibName
    {
        get { return "TwirlEffectFilter"; }
    }

    public Type BaseType
    {
        get { return typeof(TwirlEffectFilter); }
    }

    public int OpenLib(ILuaState lua)
    {
        // Clearing puts the new library at index 1 for the absolute indices below.
        lua.SetTop(0);

        var reg = new NameFuncPair[] {
  new NameFuncPair("EnabledTwirlEffect", EnabledTwirlEffect_Glue),
  new NameFuncPair("StartTwirl", StartTwirl_Glue),
  new NameFuncPair("EndTwirl", EndTwirl_Glue),
  new NameFuncPair("IsTwirl", IsTwirl_Glue),
  new NameFuncPair("New", __New_Glue),
  new NameFuncPair("GetComponent", __GetComponent_Glue),
 };

        lua.L_NewLib(reg);

        // Making the library its own __index lets wrappers find these functions; SetField pops the
        // copy.
        lua.PushValue(1);
        lua.SetField(1, "__index");

        return 1;
    }

    public static void PushInstance(ILuaState lua, TwirlEffectFilter instance)
    {
        lua.NewTable();
        lua.PushLightUserData(instance);
        lua.SetField(-2, "this");
        // Requires OpenLib's result to be stored in this global before wrapping.
        lua.GetGlobal("TwirlEffectFilter");
        lua.SetMetaTable(-2);
    }

    public void PushInstance(ILuaState lua, object instance)
    {
        PushInstance(lua, (TwirlEffectFilter)instance);
    }

    #region glue
    static public int __GetComponent_Glue(ILuaState lua)
    {
        // Only a raw GameObject is accepted here; a wrapper table is not unwrapped.
        UnityEngine.GameObject arg0 = (UnityEngine.GameObject)lua.ToObject(1);
        lua.SetTop(0);

        TwirlEffectFilter ret = arg0.GetComponent<TwirlEffectFilter>();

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
        // Every call creates a new GameObject named TwirlEffectFilter carrying a fresh component;
        // any arguments are discarded.
        lua.PushLightUserData(new UnityEngine.GameObject("TwirlEffectFilter").AddComponent<TwirlEffectFilter>());
        lua.SetField(1, "this");
        lua.GetGlobal("TwirlEffectFilter");
        lua.SetMetaTable(1);

        return 1;
    }
    static public int EnabledTwirlEffect_Glue(ILuaState lua)
    {
        TwirlEffectFilter ret = TwirlEffectFilter.EnabledTwirlEffect();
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

    static public int StartTwirl_Glue(ILuaState lua)
    {
        // A dot call without a table in argument 1 raises a Lua error instead of calling an
        // instance method.
        if (!lua.IsTable(1))
        {
            return lua.L_Error("StartTwirl is function not static.");
        }
        lua.GetField(1, "this");
        TwirlEffectFilter self = lua.ToObject(-1) as TwirlEffectFilter;
        lua.Pop(1);

        // The two floats start at index 2, after the self table: fx:StartTwirl(a, b) calls
        // StartTwirl(a, b).
        float arg0 = (float)lua.ToNumber(2);
        float arg1 = (float)lua.ToNumber(3);

        self.StartTwirl(arg0, arg1);
        lua.SetTop(0);

        return 0;
    }

    static public int EndTwirl_Glue(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("EndTwirl is function not static.");
        }
        lua.GetField(1, "this");
        TwirlEffectFilter self = lua.ToObject(-1) as TwirlEffectFilter;
        lua.Pop(1);

        // A single float at index 2 is passed; any extra arguments are ignored.
        float arg0 = (float)lua.ToNumber(2);

        self.EndTwirl(arg0);
        lua.SetTop(0);

        return 0;
    }

    static public int IsTwirl_Glue(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("IsTwirl is function not static.");
        }
        lua.GetField(1, "this");
        TwirlEffectFilter self = lua.ToObject(-1) as TwirlEffectFilter;
        lua.Pop(1);


        bool ret = self.IsTwirl();
        lua.SetTop(0);
        lua.PushBoolean(ret);
        return 1;
    }
    #endregion
}
