/*
 * Exposes Haunted.CharacterForLua to UniLua as the Character library. OpenLib builds a table of
 * glue functions that is its own __index. Instance tables made by New or PushInstance hold the
 * wrapped object under "this" and use the global Character as their metatable, so method calls
 * resolve through it. Every glue method except New expects the instance table as argument 1, which
 * Lua supplies with colon syntax. Each one reads further arguments from index 2, clears the stack
 * and pushes at most one result.
 */
using UniLua;
using UnityEngine;
using TaldaDor.MkGo.Lua;
using System;

public class LuaBind_Character : MkLuaLibInterface
{
    public string LibName
    {
        get { return "Character"; }
    }

    public Type BaseType {
        get { return typeof(Haunted.CharacterForLua); } 
    }

    /// <summary>
    /// Clearing the stack first makes L_NewLib leave the library table at index 1, which the next
    /// two calls address directly. Returning 1 hands that table back as the single result.
    /// </summary>
    public int OpenLib(ILuaState lua)
    {
        lua.SetTop(0);
        NameFuncPair[] members = new NameFuncPair[] 
        {
            new NameFuncPair("GetID", GetID_Glue),
        	new NameFuncPair("GetName", GetName_Glue),
            new NameFuncPair("GetModelName", GetModelName_Glue),
        	new NameFuncPair("SetModelName", SetModelName_Glue),
            new NameFuncPair("GetHp", GetHp_Glue),
        	new NameFuncPair("SetHp", SetHp_Glue),
            new NameFuncPair("AddHp", AddHp_Glue),
        	new NameFuncPair("GetMaxHp", GetMaxHp_Glue),
            new NameFuncPair("GetBlack", GetBlack_Glue),
        	new NameFuncPair("SetBlack", SetBlack_Glue),
            new NameFuncPair("AddBlack", AddBlack_Glue),
        	new NameFuncPair("GetMaxBlack", GetMaxBlack_Glue),
            new NameFuncPair("IsDeadHp", IsDeadHp_Glue),
        	new NameFuncPair("IsDeadBlack", IsDeadBlack_Glue),
        new NameFuncPair("New", __New_Glue)
        };

        lua.L_NewLib(members);
        lua.PushValue(1);  // push metatable
        lua.SetField(1, "__index");  // metatable.__index = metatable
        return 1;
    }

    /// <summary>
    /// Leaves the new instance table on top of the stack. The global Character must already hold
    /// the table from OpenLib, because that metatable is what gives the instance its methods.
    /// </summary>
    public static void PushInstance(ILuaState lua, Haunted.CharacterForLua instance)
    {
        lua.NewTable();
        lua.PushLightUserData(instance);
        lua.SetField(-2, "this");
        lua.GetGlobal("Character");
        lua.SetMetaTable(-2);
    }

    /// <summary>
    /// Untyped form of the method above; the cast throws if instance is not a CharacterForLua.
    /// </summary>
    public void PushInstance(ILuaState lua, object instance)
    {
        LuaBind_Character.PushInstance(lua, (Haunted.CharacterForLua)instance);
    }

    /// <summary>
    /// Called with dot syntax as Character.New(character). Argument 1 must be a Haunted.Character,
    /// which is wrapped in a new CharacterForLua. The stack is cleared before the result is built,
    /// so the new table sits at index 1.
    /// </summary>
    public static int __New_Glue(ILuaState lua)
    {
        var arg0 = (Haunted.Character)lua.ToObject(1);
        lua.SetTop(0);

        lua.NewTable();
        lua.PushLightUserData(new Haunted.CharacterForLua(arg0));
        lua.SetField(1, "this");
        lua.GetGlobal("Character");
        lua.SetMetaTable(1);

        return 1;
    }

    /// <summary>
    /// Template for every glue method below. It rejects a call without a table at index 1, such as
    /// Character.GetID() instead of c:GetID(). It then fetches "this", pops it to restore the
    /// stack, calls the wrapped method, clears the stack and pushes the return value.
    /// </summary>
    public static int GetID_Glue(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("GetID is function not static.");
        lua.GetField(1, "this");
        // as yields null when "this" is missing or holds another type.
        var pthis = lua.ToObject(-1) as Haunted.CharacterForLua;
        lua.Pop(1);
        var ret = pthis.GetID();
        lua.SetTop(0);  // clear the stack, ensure
        lua.PushString(ret);
        return 1;
    }

    public static int GetName_Glue(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("GetName is function not static.");
        lua.GetField(1, "this");
        var pthis = lua.ToObject(-1) as Haunted.CharacterForLua;
        lua.Pop(1);
        var ret = pthis.GetName();
        lua.SetTop(0);  // clear the stack, ensure
        lua.PushString(ret);
        return 1;
    }

    public static int GetModelName_Glue(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("GetModelName is function not static.");
        lua.GetField(1, "this");
        var pthis = lua.ToObject(-1) as Haunted.CharacterForLua;
        lua.Pop(1);
        var ret = pthis.GetModelName();
        lua.SetTop(0);  // clear the stack, ensure
        lua.PushString(ret);
        return 1;
    }

    /// <summary>
    /// Setter form: for c:SetModelName("x") the stack is [c, "x"], so the value is read from index
    /// 2 and nothing is returned to Lua.
    /// </summary>
    public static int SetModelName_Glue(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("SetModelName is function not static.");
        lua.GetField(1, "this");
        var pthis = lua.ToObject(-1) as Haunted.CharacterForLua;
        lua.Pop(1);

        var arg0 = lua.ToString(2);

        pthis.SetModelName(arg0);
        lua.SetTop(0);  // clear the stack, ensure
        return 0;
    }

    public static int GetHp_Glue(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("GetHp is function not static.");
        lua.GetField(1, "this");
        var pthis = lua.ToObject(-1) as Haunted.CharacterForLua;
        lua.Pop(1);
        var ret = pthis.GetHp();
        lua.SetTop(0);  // clear the stack, ensure
        lua.PushInteger(ret);
        return 1;
    }

    public static int SetHp_Glue(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("SetHp is function not static.");
        lua.GetField(1, "this");
        var pthis = lua.ToObject(-1) as Haunted.CharacterForLua;
        lua.Pop(1);

        // For c:SetHp(10) the stack is [c, 10], and ToInteger reads the 10.
        var arg0 = lua.ToInteger(2);

        pthis.SetHp(arg0);
        lua.SetTop(0);  // clear the stack, ensure
        return 0;
    }

    public static int AddHp_Glue(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("AddHp is function not static.");
        lua.GetField(1, "this");
        var pthis = lua.ToObject(-1) as Haunted.CharacterForLua;
        lua.Pop(1);

        var arg0 = lua.ToInteger(2);

        // The amount is forwarded unchanged; any limit against GetMaxHp is left to
        // CharacterForLua.
        pthis.AddHp(arg0);
        lua.SetTop(0);  // clear the stack, ensure
        return 0;
    }

    public static int GetMaxHp_Glue(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("GetMaxHp is function not static.");
        lua.GetField(1, "this");
        var pthis = lua.ToObject(-1) as Haunted.CharacterForLua;
        lua.Pop(1);
        var ret = pthis.GetMaxHp();
        lua.SetTop(0);  // clear the stack, ensure
        lua.PushInteger(ret);
        return 1;
    }

    public static int GetBlack_Glue(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("GetBlack is function not static.");
        lua.GetField(1, "this");
        var pthis = lua.ToObject(-1) as Haunted.CharacterForLua;
        lua.Pop(1);
        var ret = pthis.GetBlack();
        lua.SetTop(0);  // clear the stack, ensure
        lua.PushInteger(ret);
        return 1;
    }

    public static int SetBlack_Glue(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("SetBlack is function not static.");
        lua.GetField(1, "this");
        var pthis = lua.ToObject(-1) as Haunted.CharacterForLua;
        lua.Pop(1);

        // Same stack layout as SetHp: the value for the second gauge is at index 2.
        var arg0 = lua.ToInteger(2);

        pthis.SetBlack(arg0);
        lua.SetTop(0);  // clear the stack, ensure
        return 0;
    }

    public static int AddBlack_Glue(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("AddBlack is function not static.");
        lua.GetField(1, "this");
        var pthis = lua.ToObject(-1) as Haunted.CharacterForLua;
        lua.Pop(1);

        var arg0 = lua.ToInteger(2);

        // The amount is forwarded unchanged, as in AddHp.
        pthis.AddBlack(arg0);
        lua.SetTop(0);  // clear the stack, ensure
        return 0;
    }

    public static int GetMaxBlack_Glue(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("GetMaxBlack is function not static.");
        lua.GetField(1, "this");
        var pthis = lua.ToObject(-1) as Haunted.CharacterForLua;
        lua.Pop(1);
        var ret = pthis.GetMaxBlack();
        lua.SetTop(0);  // clear the stack, ensure
        lua.PushInteger(ret);
        return 1;
    }

    public static int IsDeadHp_Glue(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("IsDeadHp is function not static.");
        lua.GetField(1, "this");
        var pthis = lua.ToObject(-1) as Haunted.CharacterForLua;
        lua.Pop(1);
        var ret = pthis.IsDeadHp();
        lua.SetTop(0);  // clear the stack, ensure
        // Pushed as a Lua boolean, so a script can test it directly in an if.
        lua.PushBoolean(ret);
        return 1;
    }

    public static int IsDeadBlack_Glue(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error("IsDeadBlack is function not static.");
        lua.GetField(1, "this");
        var pthis = lua.ToObject(-1) as Haunted.CharacterForLua;
        lua.Pop(1);
        var ret = pthis.IsDeadBlack();
        lua.SetTop(0);  // clear the stack, ensure
        // Same check as IsDeadHp, for the second gauge.
        lua.PushBoolean(ret);
        return 1;
    }
}
