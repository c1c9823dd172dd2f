/*
 * Exposes a wrapped Unity GameObject type to UniLua scripts as a library table that also serves as
 * the metatable of its instances. OpenLib builds the table of glue functions, makes it its own
 * __index and adds a PrimitiveType constant table. PushInstance and New wrap a MkLuaGameObject as
 * light userdata in a table's "this" field and give that table the library as its metatable.
 * Static glue functions such as Create and Find read their arguments from stack index 1. Instance
 * glue functions expect the wrapper table at index 1 (colon call syntax), unwrap "this", forward
 * the remaining arguments and clear the stack before pushing any result.
 */
using System;
using UniLua;
using TaldaDor.MkGo.Lua;

/// <summary>
/// PushInstance and __New_Glue fetch the metatable by the literal global name "GameObject", which
/// matches LibName; this relies on the library being stored under that global name, so renaming one
/// without the other leaves new wrappers without the library as their metatable.
/// </summary>
public class LuaBind_MkLuaGameObject : MkLuaLibInterface
{
    public LuaBind_MkLuaGameObject(){}

    public string LibName
    {
        get{ return "GameObject"; }
    }

    /// <summary>
    /// The C# type this library wraps; the object overload of PushInstance casts to it.
    /// </summary>
    public System.Type BaseType
    {
        get { return typeof(MkLuaGameObject); }
    }

    public int OpenLib(ILuaState lua)
    {
        // Clearing the stack puts the table created by L_NewLib at index 1, which the PushValue(1)
        // and SetField(1, ...) calls below address by absolute index.
        lua.SetTop(0);
        // Each pair maps a Lua-visible name to a glue function; properties are exposed as explicit
        // get_/set_ calls, e.g. obj:get_Name() rather than obj.Name. The GetPosition-style entries
        // are registered directly from MkLuaGameObject without glue here.
        NameFuncPair[] reg = new NameFuncPair[]{
            new NameFuncPair("Create", Create_Glue),
            new NameFuncPair("CreatePrimitive", CreatePrimitive_Glue),
            new NameFuncPair("LoadFromResources", LoadFromResources_Glue),
            new NameFuncPair("Find", Find_Glue),
            new NameFuncPair("FindWithTag", FindWithTag_Glue),
            new NameFuncPair("GetPosition", MkLuaGameObject.GetPosition),
            new NameFuncPair("GetLocalPosition", MkLuaGameObject.GetLocalPosition),
            new NameFuncPair("GetAngle", MkLuaGameObject.GetAngle),
            new NameFuncPair("GetLocalAngle", MkLuaGameObject.GetLocalAngle),
            new NameFuncPair("GetScale", MkLuaGameObject.GetScale),
            new NameFuncPair("GetLocalScale", MkLuaGameObject.GetLocalScale),
            new NameFuncPair("get_RealGameObject", get_RealGameObject_Glue),
            new NameFuncPair("set_RealGameObject", set_RealGameObject_Glue),
            new NameFuncPair("get_Tag", get_Tag_Glue),
            new NameFuncPair("set_Tag", set_Tag_Glue),
            new NameFuncPair("get_Name", get_Name_Glue),
            new NameFuncPair("set_Name", set_Name_Glue),
            new NameFuncPair("get_Active", get_Active_Glue),
            new NameFuncPair("set_Active", set_Active_Glue),
            new NameFuncPair("Delete", Delete_Glue),
            new NameFuncPair("DeleteImmediate", DeleteImmediate_Glue),
            new NameFuncPair("SendMessage", SendMessage_Glue),
            new NameFuncPair("AddComponent", AddComponent_Glue),
            new NameFuncPair("Move", Move_Glue),
            new NameFuncPair("MoveToTarget", MoveToTarget_Glue),
            new NameFuncPair("SetPosition", SetPosition_Glue),
            new NameFuncPair("Rotation", Rotation_Glue),
            new NameFuncPair("AxisRotation", AxisRotation_Glue),
            new NameFuncPair("SetRotation", SetRotation_Glue),
            new NameFuncPair("SetAxisRotation", SetAxisRotation_Glue),
            new NameFuncPair("SetScale", SetScale_Glue),
            new NameFuncPair("New", __New_Glue),
        };

        lua.L_NewLib(reg);
        // Setting lib.__index = lib lets the library act as the metatable of wrapper tables, so
        // obj:Move(...) falls through to the functions registered above.
        lua.PushValue(1);
        lua.SetField(1, "__index");

        // Builds GameObject.PrimitiveType holding the enum values as integers, so a script writes
        // GameObject.CreatePrimitive("box", GameObject.PrimitiveType.Cube) and
        // CreatePrimitive_Glue casts the integer back.
        lua.NewTable();
        lua.PushInteger((int)MkLuaGameObject.PrimitiveType.Sphere);
        lua.SetField(-2, "Sphere");
        lua.PushInteger((int)MkLuaGameObject.PrimitiveType.Capsule);
        lua.SetField(-2, "Capsule");
        lua.PushInteger((int)MkLuaGameObject.PrimitiveType.Cylinder);
        lua.SetField(-2, "Cylinder");
        lua.PushInteger((int)MkLuaGameObject.PrimitiveType.Cube);
        lua.SetField(-2, "Cube");
        lua.PushInteger((int)MkLuaGameObject.PrimitiveType.Plane);
        lua.SetField(-2, "Plane");
        lua.PushInteger((int)MkLuaGameObject.PrimitiveType.Quad);
        lua.SetField(-2, "Quad");
        // The nested table is at -1 and the library at -2, so this stores it on the library and
        // pops it, leaving the library as the single returned value.
        lua.SetField(-2, "PrimitiveType");

        return 1;
    }

    /// <summary>
    /// Wraps an existing C# instance as a Lua table {this = instance} and leaves it on top of the
    /// stack; the caller must count this push in its own return value.
    /// </summary>
    public static void PushInstance(ILuaState lua, MkLuaGameObject instance)
    {
        lua.NewTable();

        lua.PushLightUserData(instance);
        lua.SetField(-2, "this");

        lua.GetGlobal("GameObject");
        lua.SetMetaTable(-2);
    }

    /// <summary>
    /// Interface overload for callers that only hold an object; the cast throws
    /// InvalidCastException for a non-null instance of another type.
    /// </summary>
    public void PushInstance(ILuaState lua, object instance)
    {
        PushInstance(lua, (MkLuaGameObject)instance);
    }

    /// <summary>
    /// Lua constructor GameObject.New(unityObject): argument 1 must be a Unity GameObject pushed as
    /// a C# object, for example the value returned by get_RealGameObject.
    /// </summary>
    public static int __New_Glue(ILuaState lua)
    {
        // Read before SetTop(0), which discards the arguments.
        UnityEngine.GameObject rgobj = (UnityEngine.GameObject)(lua.ToObject(1));

        lua.SetTop(0);

        lua.NewTable();

        lua.PushLightUserData(new MkLuaGameObject(rgobj));
        // With the stack cleared, the new table sits at index 1, so absolute indexes are used here
        // instead of -2.
        lua.SetField(1, "this");

        lua.GetGlobal("GameObject");
        lua.SetMetaTable(1);

        return 1;
    }

    /// <summary>
    /// Static function called as GameObject.Create(name); a null result becomes Lua nil rather than
    /// an empty wrapper table.
    /// </summary>
    public static int Create_Glue(ILuaState lua)
    {      
        string name = lua.ToString(1);
        var temp_res = MkLuaGameObject.Create(name);
        lua.SetTop(0);
        if(null == temp_res)
        {
            lua.PushNil();
        }
        else
        {
            PushInstance(lua, temp_res);
        }
        return 1;
    }

    public static int CreatePrimitive_Glue(ILuaState lua)
    {      
        string name = lua.ToString(1);
        // Argument 2 is one of the integers from GameObject.PrimitiveType and is cast straight to
        // the enum.
        int type = lua.ToInteger(2);
        var temp_res = MkLuaGameObject.CreatePrimitive(name, (MkLuaGameObject.PrimitiveType)type);
        lua.SetTop(0);
        if(null == temp_res)
        {
            lua.PushNil();
        }
        else
        {
            PushInstance(lua, temp_res);
        }
        return 1;
    }

    public static int LoadFromResources_Glue(ILuaState lua)
    {      
        string name = lua.ToString(1);
        var temp_res = MkLuaGameObject.LoadFromResources(name);
        lua.SetTop(0);
        if(null == temp_res)
        {
            lua.PushNil();
        }
        else
        {
            PushInstance(lua, temp_res);
        }
        return 1;
    }

    public static int Find_Glue(ILuaState lua)
    {      
        string name = lua.ToString(1);
        // Same shape as Create: a string at index 1, and either nil or a new wrapper table
        // returned.
        var temp_res = MkLuaGameObject.Find(name);
        lua.SetTop(0);
        if(null == temp_res)
        {
            lua.PushNil();
        }
        else
        {
            PushInstance(lua, temp_res);
        }
        return 1;
    }

    public static int FindWithTag_Glue(ILuaState lua)
    {      
        string tag = lua.ToString(1);
        var temp_res = MkLuaGameObject.FindWithTag(tag);
        lua.SetTop(0);
        if(null == temp_res)
        {
            lua.PushNil();
        }
        else
        {
            PushInstance(lua, temp_res);
        }
        return 1;
    }

    /// <summary>
    /// Instance method obj:get_RealGameObject(); a first argument that is not a table raises a Lua
    /// error through L_Error.
    /// </summary>
    public static int get_RealGameObject_Glue(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error ("get_RealGameObject is function not static.");

        // Unwraps the C# object stored in the wrapper's "this" field, then pops it so the stack
        // holds only the original arguments again; every instance glue below repeats this step.
        lua.GetField(1, "this");
        var luaTarget = lua.ToObject(-1) as MkLuaGameObject;
        lua.Pop(1);

        object temp_res = luaTarget.RealGameObject;

        lua.SetTop(0);
        if(null == temp_res)
        {
            lua.PushNil();
        }
        else
        {
            // The Unity object is pushed raw, not wrapped, so it does not get the GameObject
            // metatable; it can be handed back to New or set_RealGameObject.
            lua.PushLightUserData(temp_res);
        }
        return 1;
    }

    public static int set_RealGameObject_Glue(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error ("set_RealGameObject is function not static.");

        lua.GetField(1, "this");
        var luaTarget = lua.ToObject(-1) as MkLuaGameObject;
        lua.Pop(1);

        UnityEngine.GameObject value;
        // Accepts either another wrapper table, whose underlying Unity object is taken, or a raw
        // Unity object such as one returned by get_RealGameObject.
        if (lua.IsTable(2))
        {
            lua.GetField(2, "this");
            value= ((MkLuaGameObject)(lua.ToObject(-1))).RealGameObject;
            lua.Pop(1);
        }
        else
        {
            value = (UnityEngine.GameObject)(lua.ToObject(2));
        }

        luaTarget.RealGameObject = value;

        lua.SetTop(0);
        return 0;
    }

    public static int get_Tag_Glue(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error ("get_Tag is function not static.");

        lua.GetField(1, "this");
        var luaTarget = lua.ToObject(-1) as MkLuaGameObject;
        lua.Pop(1);

        var temp_res = luaTarget.Tag;

        lua.SetTop(0);
        lua.PushString(temp_res);
        return 1;
    }

    public static int set_Tag_Glue(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error ("set_Tag is function not static.");

        lua.GetField(1, "this");
        var luaTarget = lua.ToObject(-1) as MkLuaGameObject;
        lua.Pop(1);

        string value= lua.ToString(2);

        luaTarget.Tag = value;

        lua.SetTop(0);
        return 0;
    }

    public static int get_Name_Glue(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error ("get_Name is function not static.");

        lua.GetField(1, "this");
        var luaTarget = lua.ToObject(-1) as MkLuaGameObject;
        lua.Pop(1);

        var temp_res = luaTarget.Name;

        lua.SetTop(0);
        lua.PushString(temp_res);
        return 1;
    }

    public static int set_Name_Glue(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error ("set_Name is function not static.");

        lua.GetField(1, "this");
        var luaTarget = lua.ToObject(-1) as MkLuaGameObject;
        lua.Pop(1);

        string value= lua.ToString(2);

        luaTarget.Name = value;

        lua.SetTop(0);
        return 0;
    }

    public static int get_Active_Glue(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error ("get_Active is function not static.");

        lua.GetField(1, "this");
        var luaTarget = lua.ToObject(-1) as MkLuaGameObject;
        lua.Pop(1);

        var temp_res = luaTarget.Active;

        lua.SetTop(0);
        lua.PushBoolean(temp_res);
        return 1;
    }

    public static int set_Active_Glue(ILuaState lua)
    {
        if (!lua.IsTable(1))
            return lua.L_Error ("set_Active is function not static.");

        lua.GetField(1, "this");
        var luaTarget = lua.ToObject(-1) as MkLuaGameObject;
        lua.Pop(1);

        // Lua truthiness applies: nil or an omitted argument gives false, while 0 counts as true.
        bool value= lua.ToBoolean(2);

        luaTarget.Active = value;

        lua.SetTop(0);
        return 0;
    }

    public static int Delete_Glue(ILuaState lua)
    {      
        if (!lua.IsTable(1))
            return lua.L_Error ("Delete is function not static.");

        lua.GetField(1, "this");
        var luaTarget = lua.ToObject(-1) as MkLuaGameObject;
        lua.Pop(1);

        luaTarget.Delete();
        lua.SetTop(0);
        return 0;
    }

    public static int DeleteImmediate_Glue(ILuaState lua)
    {      
        if (!lua.IsTable(1))
            return lua.L_Error ("DeleteImmediate is function not static.");

        lua.GetField(1, "this");
        var luaTarget = lua.ToObject(-1) as MkLuaGameObject;
        lua.Pop(1);

        luaTarget.DeleteImmediate();
        lua.SetTop(0);
        return 0;
    }

    public static int SendMessage_Glue(ILuaState lua)
    {      
        if (!lua.IsTable(1))
            return lua.L_Error ("SendMessage is function not static.");

        lua.GetField(1, "this");
        var luaTarget = lua.ToObject(-1) as MkLuaGameObject;
        lua.Pop(1);

        string method = lua.ToString(2);
        object value;
        // For a wrapper table the MkLuaGameObject from its "this" field is forwarded, not its
        // underlying Unity object; any other value is passed on as ToObject returns it.
        if (lua.IsTable(3))
        {
            lua.GetField(3, "this");
            value= lua.ToObject(-1);
            lua.Pop(1);
        }
        else
        {
            value = lua.ToObject(3);
        }

        luaTarget.SendMessage(method, value);
        lua.SetTop(0);
        return 0;
    }

    public static int AddComponent_Glue(ILuaState lua)
    {      
        if (!lua.IsTable(1))
            return lua.L_Error ("AddComponent is function not static.");

        lua.GetField(1, "this");
        var luaTarget = lua.ToObject(-1) as MkLuaGameObject;
        lua.Pop(1);

        // The component type is given as a string; the result is pushed as raw light userdata with
        // no wrapper table or metatable.
        string typeName = lua.ToString(2);
        object temp_res = luaTarget.AddComponent(typeName);
        lua.SetTop(0);
        if(null == temp_res)
        {
            lua.PushNil();
        }
        else
        {
            lua.PushLightUserData(temp_res);
        }
        return 1;
    }

    public static int Move_Glue(ILuaState lua)
    {      
        if (!lua.IsTable(1))
            return lua.L_Error ("Move is function not static.");

        lua.GetField(1, "this");
        var luaTarget = lua.ToObject(-1) as MkLuaGameObject;
        lua.Pop(1);

        // Lua numbers are narrowed to float; argument 5 is a flag passed straight through to Move
        // and reads as false when omitted.
        float x = (float)(lua.ToNumber(2));
        float y = (float)(lua.ToNumber(3));
        float z = (float)(lua.ToNumber(4));
        bool b = lua.ToBoolean(5);
        luaTarget.Move(x, y, z, b);
        lua.SetTop(0);
        return 0;
    }

    public static int MoveToTarget_Glue(ILuaState lua)
    {      
        if (!lua.IsTable(1))
            return lua.L_Error ("MoveToTarget is function not static.");

        lua.GetField(1, "this");
        var luaTarget = lua.ToObject(-1) as MkLuaGameObject;
        lua.Pop(1);

        MkLuaGameObject target;
        // The target may be a wrapper table or a raw MkLuaGameObject; unlike set_RealGameObject,
        // the wrapper object itself, not its Unity object, is passed on.
        if (lua.IsTable(2))
        {
            lua.GetField(2, "this");
            target= (MkLuaGameObject)(lua.ToObject(-1));
            lua.Pop(1);
        }
        else
        {
            target = (MkLuaGameObject)(lua.ToObject(2));
        }

        float speed = (float)(lua.ToNumber(3));
        luaTarget.MoveToTarget(target, speed);
        lua.SetTop(0);
        return 0;
    }

    public static int SetPosition_Glue(ILuaState lua)
    {      
        if (!lua.IsTable(1))
            return lua.L_Error ("SetPosition is function not static.");

        lua.GetField(1, "this");
        var luaTarget = lua.ToObject(-1) as MkLuaGameObject;
        lua.Pop(1);

        float x = (float)(lua.ToNumber(2));
        float y = (float)(lua.ToNumber(3));
        float z = (float)(lua.ToNumber(4));
        bool b = lua.ToBoolean(5);
        luaTarget.SetPosition(x, y, z, b);
        lua.SetTop(0);
        return 0;
    }

    public static int Rotation_Glue(ILuaState lua)
    {      
        if (!lua.IsTable(1))
            return lua.L_Error ("Rotation is function not static.");

        lua.GetField(1, "this");
        var luaTarget = lua.ToObject(-1) as MkLuaGameObject;
        lua.Pop(1);

        float x = (float)(lua.ToNumber(2));
        float y = (float)(lua.ToNumber(3));
        float z = (float)(lua.ToNumber(4));
        bool b = lua.ToBoolean(5);
        luaTarget.Rotation(x, y, z, b);
        lua.SetTop(0);
        return 0;
    }

    public static int AxisRotation_Glue(ILuaState lua)
    {      
        if (!lua.IsTable(1))
            return lua.L_Error ("AxisRotation is function not static.");

        lua.GetField(1, "this");
        var luaTarget = lua.ToObject(-1) as MkLuaGameObject;
        lua.Pop(1);

        float x = (float)(lua.ToNumber(2));
        float y = (float)(lua.ToNumber(3));
        float z = (float)(lua.ToNumber(4));
        // Arguments 2 to 4 are the axis, 5 the angle and 6 the flag, e.g. obj:AxisRotation(0, 1,
        // 0, 90, false).
        float angle = (float)(lua.ToNumber(5));
        bool b = lua.ToBoolean(6);
        luaTarget.AxisRotation(x, y, z, angle, b);
        lua.SetTop(0);
        return 0;
    }

    public static int SetRotation_Glue(ILuaState lua)
    {      
        if (!lua.IsTable(1))
            return lua.L_Error ("SetRotation is function not static.");

        lua.GetField(1, "this");
        var luaTarget = lua.ToObject(-1) as MkLuaGameObject;
        lua.Pop(1);

        // Unlike Rotation, no trailing flag is read; only arguments 2 to 4 are used.
        float x = (float)(lua.ToNumber(2));
        float y = (float)(lua.ToNumber(3));
        float z = (float)(lua.ToNumber(4));
        luaTarget.SetRotation(x, y, z);
        lua.SetTop(0);
        return 0;
    }

    public static int SetAxisRotation_Glue(ILuaState lua)
    {      
        if (!lua.IsTable(1))
            return lua.L_Error ("SetAxisRotation is function not static.");

        lua.GetField(1, "this");
        var luaTarget = lua.ToObject(-1) as MkLuaGameObject;
        lua.Pop(1);

        float x = (float)(lua.ToNumber(2));
        float y = (float)(lua.ToNumber(3));
        float z = (float)(lua.ToNumber(4));
        float angle = (float)(lua.ToNumber(5));
        luaTarget.SetAxisRotation(x, y, z, angle);
        lua.SetTop(0);
        return 0;
    }

    public static int SetScale_Glue(ILuaState lua)
    {      
        if (!lua.IsTable(1))
            return lua.L_Error ("SetScale is function not static.");

        lua.GetField(1, "this");
        var luaTarget = lua.ToObject(-1) as MkLuaGameObject;
        lua.Pop(1);

        // Takes three components from arguments 2 to 4 and, like SetRotation, no flag.
        float x = (float)(lua.ToNumber(2));
        float y = (float)(lua.ToNumber(3));
        float z = (float)(lua.ToNumber(4));
        luaTarget.SetScale(x, y, z);
        lua.SetTop(0);
        return 0;
    }

}
