/*
 * Exposes Haunted.FlagsForLua to UniLua as the Flags library. It follows the same pattern as the
 * other bindings: a self-indexed table of methods serves as the metatable for instance tables,
 * which hold the wrapped object under "this". Get and Reset read an integer argument from index 2.
 */
using UniLua;
using TaldaDor.MkGo.Lua;
using System;

public class LuaBind_Flags : MkLuaLibInterface
{
    public string LibName
    {
        get { return "Flags"; }
    }

    public Type BaseType { 
        get { return typeof(Haunted.FlagsForLua); } 
    }

    public int OpenLib(ILuaState lua)
    {
        lua.SetTop(0);
        NameFuncPair[] members = new NameFuncPair[] 
        {
            new NameFuncPair("Set", Haunted.FlagsForLua.Set),
        new NameFuncPair("Get", Get_Glue),
        new NameFuncPair("Reset", Reset_Glue),
        new NameFuncPair("New", __New_Glue)
        };

        lua.L_NewLib(members);
        lua.PushValue(1);  // push metatable
        lua.SetField(1, "__index");  // metatable.__index = metatable
        return 1;
    }

    public static void PushInstance(ILuaState lua, Haunted.FlagsForLua instance)
    {
        lua.NewTable();
        lua.PushLightUserData(instance);
        lua.SetField(-2, "this");
        lua.GetGlobal("Flags");
        lua.SetMetaTable(-2);
    }

    public void PushInstance(ILuaState lua, object instance)
    {
        LuaBind_Flags.PushInstance(lua, (Haunted.FlagsForLua)instance);
    }

    /// <summary>
    /// Flags.New(flags) is called with dot syntax and wraps argument 1, which must be a
    /// Haunted.Flags, in a new FlagsForLua.
    /// </summary>
    public static int __New_Glue(ILuaState lua)
    {
        var arg0 = (Haunted.Flags)lua.ToObject(1);
        lua.SetTop(0);

        lua.NewTable();
        lua.PushLightUserData(new Haunted.FlagsForLua(arg0));
        lua.SetField(1, "this");
        lua.GetGlobal("Flags");
        lua.SetMetaTable(1);

        return 1;
    }

    /// <summary>
    /// For f:Get(3) the stack is [f, 3], and the result comes back as a Lua boolean.
    /// </summary>
    public static int Get_Glue(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Get is function not static.");
        lua.GetField(1, "this");
        var pthis = lua.ToObject(-1) as Haunted.FlagsForLua;
        lua.Pop(1);

        var arg0 = lua.ToInteger(2);

        var ret = pthis.Get(arg0);
        lua.SetTop(0);  // clear the stack, ensure
        lua.PushBoolean(ret);
        return 1;
    }

    /// <summary>
    /// Reads its integer the same way as Get but returns nothing to Lua.
    /// </summary>
    public static int Reset_Glue(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("Reset is function not static.");
        lua.GetField(1, "this");
        var pthis = lua.ToObject(-1) as Haunted.FlagsForLua;
        lua.Pop(1);

        var arg0 = lua.ToInteger(2);

        pthis.Reset(arg0);
        lua.SetTop(0);  // clear the stack, ensure
        return 0;
    }
}
