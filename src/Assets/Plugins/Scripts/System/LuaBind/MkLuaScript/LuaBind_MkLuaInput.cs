/*
 * Exposes input queries to UniLua scripts as the Input library, using the same wrapper-table and
 * self-indexed metatable pattern as the GameObject binding. Each query glue function reads its
 * argument from stack index 1, calls the matching MkLuaInput static, clears the stack and returns
 * one boolean or number, so scripts call them with dot syntax such as Input.GetKey(name).
 */
using System;
using UniLua;
using TaldaDor.MkGo.Lua;

public class LuaBind_MkLuaInput : MkLuaLibInterface
{
    public LuaBind_MkLuaInput(){}

    public string LibName
    {
        get{ return "Input"; }
    }

    public System.Type BaseType
    {
        get { return typeof(MkLuaInput); }
    }

    public int OpenLib(ILuaState lua)
    {
        // Clearing first keeps the table from L_NewLib at index 1 for the __index assignment
        // below; unlike the GameObject library, no constant table is added.
        lua.SetTop(0);
        NameFuncPair[] reg = new NameFuncPair[]{
            new NameFuncPair("GetButton", GetButton_Glue),
            new NameFuncPair("GetButtonDown", GetButtonDown_Glue),
            new NameFuncPair("GetButtonUp", GetButtonUp_Glue),
            new NameFuncPair("GetKey", GetKey_Glue),
            new NameFuncPair("GetKeyDown", GetKeyDown_Glue),
            new NameFuncPair("GetKeyUp", GetKeyUp_Glue),
            new NameFuncPair("GetMouseButton", GetMouseButton_Glue),
            new NameFuncPair("GetMouseButtonDown", GetMouseButtonDown_Glue),
            new NameFuncPair("GetMouseButtonUp", GetMouseButtonUp_Glue),
            new NameFuncPair("GetAxis", GetAxis_Glue),
            new NameFuncPair("GetMousePosition", MkLuaInput.GetMousePosition),
            new NameFuncPair("New", __New_Glue),
        };

        lua.L_NewLib(reg);
        lua.PushValue(1);
        lua.SetField(1, "__index");

        return 1;
    }

    /// <summary>
    /// Wraps an instance as {this = instance} with the global Input as its metatable; none of the
    /// glue functions in this class read "this".
    /// </summary>
    public static void PushInstance(ILuaState lua, MkLuaInput instance)
    {
        lua.NewTable();

        lua.PushLightUserData(instance);
        lua.SetField(-2, "this");

        lua.GetGlobal("Input");
        lua.SetMetaTable(-2);
    }

    public void PushInstance(ILuaState lua, object instance)
    {
        PushInstance(lua, (MkLuaInput)instance);
    }

    /// <summary>
    /// Takes no arguments and builds a fresh MkLuaInput on each call.
    /// </summary>
    public static int __New_Glue(ILuaState lua)
    {
        
        lua.SetTop(0);

        lua.NewTable();

        lua.PushLightUserData(new MkLuaInput());
        lua.SetField(1, "this");

        lua.GetGlobal("Input");
        lua.SetMetaTable(1);

        return 1;
    }

    public static int GetButton_Glue(ILuaState lua)
    {      
        // Argument 1 must be the name; a colon call on an instance would put the wrapper table at
        // index 1 instead.
        string name = lua.ToString(1);
        bool temp_res = MkLuaInput.GetButton(name);
        lua.SetTop(0);
        lua.PushBoolean(temp_res);
        return 1;
    }

    public static int GetButtonDown_Glue(ILuaState lua)
    {      
        string name = lua.ToString(1);
        bool temp_res = MkLuaInput.GetButtonDown(name);
        lua.SetTop(0);
        lua.PushBoolean(temp_res);
        return 1;
    }

    public static int GetButtonUp_Glue(ILuaState lua)
    {      
        string name = lua.ToString(1);
        bool temp_res = MkLuaInput.GetButtonUp(name);
        lua.SetTop(0);
        lua.PushBoolean(temp_res);
        return 1;
    }

    public static int GetKey_Glue(ILuaState lua)
    {      
        string name = lua.ToString(1);
        bool temp_res = MkLuaInput.GetKey(name);
        lua.SetTop(0);
        lua.PushBoolean(temp_res);
        return 1;
    }

    public static int GetKeyDown_Glue(ILuaState lua)
    {      
        string name = lua.ToString(1);
        bool temp_res = MkLuaInput.GetKeyDown(name);
        lua.SetTop(0);
        lua.PushBoolean(temp_res);
        return 1;
    }

    public static int GetKeyUp_Glue(ILuaState lua)
    {      
        string name = lua.ToString(1);
        bool temp_res = MkLuaInput.GetKeyUp(name);
        lua.SetTop(0);
        lua.PushBoolean(temp_res);
        return 1;
    }

    public static int GetMouseButton_Glue(ILuaState lua)
    {      
        // The mouse button is identified by an integer index rather than a name.
        int button = lua.ToInteger(1);
        bool temp_res = MkLuaInput.GetMouseButton(button);
        lua.SetTop(0);
        lua.PushBoolean(temp_res);
        return 1;
    }

    public static int GetMouseButtonDown_Glue(ILuaState lua)
    {      
        int button = lua.ToInteger(1);
        bool temp_res = MkLuaInput.GetMouseButtonDown(button);
        lua.SetTop(0);
        lua.PushBoolean(temp_res);
        return 1;
    }

    public static int GetMouseButtonUp_Glue(ILuaState lua)
    {      
        int button = lua.ToInteger(1);
        bool temp_res = MkLuaInput.GetMouseButtonUp(button);
        lua.SetTop(0);
        lua.PushBoolean(temp_res);
        return 1;
    }

    public static int GetAxis_Glue(ILuaState lua)
    {      
        string name= lua.ToString(1);
        float temp_res= MkLuaInput.GetAxis(name);
        lua.SetTop(0);
        // The float axis value is widened to a Lua number.
        lua.PushNumber(temp_res);
        return 1;
    }

}
