/*
 * Exposes Adventure.MirrorReflection to Lua. AddLayer and RemoveLayer are registered directly, and
 * GetComponent is wrapped so its result comes back as an instance table whose metatable is the
 * library found by the global name MirrorReflection.
 */
using TaldaDor.MkGo.Lua;
using System;
using UnityEngine;
using UniLua;

public class LuaBind_MirrorReflection : MkLuaLibInterface
{
    public LuaBind_MirrorReflection()
    {
    }

    public string LibName
    {
        get { return "MirrorReflection"; }
    }

    public Type BaseType
    {
        get { return typeof(Adventure.MirrorReflection); }
    }

    public int OpenLib(ILuaState lua)
    {
        lua.SetTop(0);

        var reg = new NameFuncPair[] {
  new NameFuncPair("AddLayer", Adventure.MirrorReflection.AddLayer),
  new NameFuncPair("RemoveLayer", Adventure.MirrorReflection.RemoveLayer),
  new NameFuncPair("GetComponent", GetComponent_Glue),
 };

        lua.L_NewLib(reg);

        lua.PushValue(1);
        lua.SetField(1, "__index");

        return 1;
    }

    public static void PushInstance(ILuaState lua, Adventure.MirrorReflection instance)
    {
        lua.NewTable();
        lua.PushLightUserData(instance);
        lua.SetField(-2, "this");
        lua.GetGlobal("MirrorReflection");
        lua.SetMetaTable(-2);
    }

    public void PushInstance(ILuaState lua, object instance)
    {
        PushInstance(lua, (Adventure.MirrorReflection)instance);
    }

    #region glue
    static public int GetComponent_Glue(ILuaState lua)
    {
        UnityEngine.GameObject arg0 = null;
        // Takes either a wrapper table, unwrapping its "this", or a raw GameObject.
        if(lua.IsTable(1))
        {
            lua.GetField(1, "this");
            arg0 = (UnityEngine.GameObject)lua.ToObject(-1);
            lua.Pop(1);
        }
        else
        {
            arg0 = (UnityEngine.GameObject)lua.ToObject(1);
        }


        Adventure.MirrorReflection ret = Adventure.MirrorReflection.GetComponent(arg0);
        lua.SetTop(0);

        // A null component becomes nil so scripts can test for absence; either way exactly one
        // value is returned.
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
    #endregion
}
