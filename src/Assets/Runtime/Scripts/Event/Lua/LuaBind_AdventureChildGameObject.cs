/*
 * Exposes Adventure.ChildGameObject to Lua as a library table holding a constructor and a static
 * forwarder for SetChildGameObjectAllActive. Instances are Lua tables that hold the C# object
 * under "this" and use the library table, fetched by its global name, as metatable.
 */
using TaldaDor.MkGo.Lua;
using System;
using UnityEngine;
using UniLua;

public class LuaBind_AdventureChildGameObject : MkLuaLibInterface
{
    public LuaBind_AdventureChildGameObject()
    {
    }

    public string LibName
    {
        get { return "AdventureChildGameObject"; }
    }

    public Type BaseType
    {
        get { return typeof(Adventure.ChildGameObject); }
    }

    public int OpenLib(ILuaState lua)
    {
        lua.SetTop(0);

        var reg = new NameFuncPair[] {
  new NameFuncPair("SetChildGameObjectAllActive", SetChildGameObjectAllActive_Glue),
  new NameFuncPair("New", __New_Glue),
 };

        lua.L_NewLib(reg);

        // Making the table its own __index lets instance tables find these functions; SetField
        // pops the pushed copy.
        lua.PushValue(1);
        lua.SetField(1, "__index");

        return 1;
    }

    public static void PushInstance(ILuaState lua, Adventure.ChildGameObject instance)
    {
        lua.NewTable();
        lua.PushLightUserData(instance);
        lua.SetField(-2, "this");
        // Requires the table from OpenLib to be stored as this global already.
        lua.GetGlobal("AdventureChildGameObject");
        lua.SetMetaTable(-2);
    }

    public void PushInstance(ILuaState lua, object instance)
    {
        PushInstance(lua, (Adventure.ChildGameObject)instance);
    }

    #region glue
    static public int __New_Glue(ILuaState lua)
    {
        lua.SetTop(0);
        lua.NewTable();
        lua.PushLightUserData(new Adventure.ChildGameObject());
        lua.SetField(1, "this");
        lua.GetGlobal("AdventureChildGameObject");
        lua.SetMetaTable(1);

        return 1;
    }

    static public int SetChildGameObjectAllActive_Glue(ILuaState lua)
    {
        UnityEngine.GameObject arg0 = null;
        // Argument 1 may be a wrapper table, whose "this" is unwrapped, or the raw object.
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

        // Standard Lua reads a missing argument 2 as false.
        bool arg1 = lua.ToBoolean(2);

        Adventure.ChildGameObject.SetChildGameObjectAllActive(arg0, arg1);
        lua.SetTop(0);

        return 0;
    }
    #endregion
}
