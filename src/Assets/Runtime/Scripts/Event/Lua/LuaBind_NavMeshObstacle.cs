/*
 * Exposes Adventure.NavMeshObstacle to Lua. Two static entry points, GetComponent and
 * AddComponent, take a GameObject and return a wrapped obstacle, and instance getters and setters
 * cover enabled state, height and radius. Wrappers are tables holding the obstacle under "this",
 * with the library fetched by the global name NavMeshObstacle as their metatable. A script
 * therefore gets an instance from one of the static calls and then uses colon syntax on it.
 */
using TaldaDor.MkGo.Lua;
using System;
using UnityEngine;
using UniLua;

public class LuaBind_NavMeshObstacle : MkLuaLibInterface
{
    public LuaBind_NavMeshObstacle()
    {
    }

    public string LibName
    {
        get { return "NavMeshObstacle"; }
    }

    public Type BaseType
    {
        get { return typeof(Adventure.NavMeshObstacle); }
    }

    public int OpenLib(ILuaState lua)
    {
        // Clearing first keeps the library table at index 1 for the __index setup below.
        lua.SetTop(0);

        var reg = new NameFuncPair[] {
  new NameFuncPair("GetComponent", GetComponent_Glue),
  new NameFuncPair("AddComponent", AddComponent_Glue),
  new NameFuncPair("SetEnabled", SetEnabled_Glue),
  new NameFuncPair("GetHeight", GetHeight_Glue),
  new NameFuncPair("SetHeight", SetHeight_Glue),
  new NameFuncPair("GetRadius", GetRadius_Glue),
  new NameFuncPair("SetRadius", SetRadius_Glue),
 };

        lua.L_NewLib(reg);

        // Making the table its own __index lets instance wrappers find the methods; SetField pops
        // the copy.
        lua.PushValue(1);
        lua.SetField(1, "__index");

        return 1;
    }

    public static void PushInstance(ILuaState lua, Adventure.NavMeshObstacle instance)
    {
        lua.NewTable();
        lua.PushLightUserData(instance);
        lua.SetField(-2, "this");
        // Depends on OpenLib's table being stored as the global NavMeshObstacle.
        lua.GetGlobal("NavMeshObstacle");
        lua.SetMetaTable(-2);
    }

    public void PushInstance(ILuaState lua, object instance)
    {
        PushInstance(lua, (Adventure.NavMeshObstacle)instance);
    }

    #region glue
    static public int GetComponent_Glue(ILuaState lua)
    {
        UnityEngine.GameObject arg0 = null;
        // Argument 1 may be a wrapper table, whose "this" is read and popped, or a raw GameObject.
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


        Adventure.NavMeshObstacle ret = Adventure.NavMeshObstacle.GetComponent(arg0);
        lua.SetTop(0);

        // A null result is returned as nil, so scripts can check whether the object has an
        // obstacle.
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

    static public int AddComponent_Glue(ILuaState lua)
    {
        UnityEngine.GameObject arg0 = null;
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


        // Whatever AddComponent returns is wrapped the same way as GetComponent's result, or
        // returned as nil if null.
        Adventure.NavMeshObstacle ret = Adventure.NavMeshObstacle.AddComponent(arg0);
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

    static public int SetEnabled_Glue(ILuaState lua)
    {
        // Instance methods need the wrapper table in argument 1, which colon syntax supplies; a
        // dot call without it raises a Lua error.
        if (!lua.IsTable(1))
        {
            return lua.L_Error("SetEnabled is function not static.");
        }
        lua.GetField(1, "this");
        Adventure.NavMeshObstacle self = lua.ToObject(-1) as Adventure.NavMeshObstacle;
        lua.Pop(1);

        // Standard Lua turns nil or a missing argument into false, so obs:SetEnabled() passes
        // false.
        bool arg0 = lua.ToBoolean(2);

        self.SetEnabled(arg0);
        lua.SetTop(0);

        return 0;
    }

    static public int GetHeight_Glue(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("GetHeight is function not static.");
        }
        lua.GetField(1, "this");
        Adventure.NavMeshObstacle self = lua.ToObject(-1) as Adventure.NavMeshObstacle;
        lua.Pop(1);


        float ret = self.GetHeight();
        lua.SetTop(0);
        // The float is widened to a Lua number; SetTop(0) beforehand makes it the single result.
        lua.PushNumber(ret);
        return 1;
    }

    static public int SetHeight_Glue(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("SetHeight is function not static.");
        }
        lua.GetField(1, "this");
        Adventure.NavMeshObstacle self = lua.ToObject(-1) as Adventure.NavMeshObstacle;
        lua.Pop(1);

        // The Lua double is narrowed to float before being passed on.
        float arg0 = (float)lua.ToNumber(2);

        self.SetHeight(arg0);
        lua.SetTop(0);

        return 0;
    }

    static public int GetRadius_Glue(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("GetRadius is function not static.");
        }
        lua.GetField(1, "this");
        Adventure.NavMeshObstacle self = lua.ToObject(-1) as Adventure.NavMeshObstacle;
        lua.Pop(1);


        float ret = self.GetRadius();
        lua.SetTop(0);
        lua.PushNumber(ret);
        return 1;
    }

    static public int SetRadius_Glue(ILuaState lua)
    {
        if (!lua.IsTable(1))
        {
            return lua.L_Error("SetRadius is function not static.");
        }
        lua.GetField(1, "this");
        Adventure.NavMeshObstacle self = lua.ToObject(-1) as Adventure.NavMeshObstacle;
        lua.Pop(1);

        float arg0 = (float)lua.ToNumber(2);

        self.SetRadius(arg0);
        lua.SetTop(0);

        return 0;
    }
    #endregion
}
