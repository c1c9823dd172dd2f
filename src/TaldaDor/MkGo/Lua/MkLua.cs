/*
 * Wraps one Lua state. Create opens the standard libraries and redirects dofile and require to
 * Resources TextAssets. Require<T> publishes a binding as a global and records it by C# type.
 * DoFile and CallLuaFunction run code under a traceback handler and reset the stack to where it
 * began. Arguments reach Lua through the recorded bindings. Failures leave their status, message
 * and file in LuaCode, LastErrorText and LuaFilePath.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UniLua;
using UnityEngine;

namespace TaldaDor.MkGo.Lua
{
    // One Lua state with the libraries the game binds, and its scripts read from Resources.
    public class MkLua
    {
        public enum LuaFuncCallResult { OK, FunctionNotfound, LuaFunctionError }

        private MkLua() {}

        public ILuaState LuaState { get { return lua_; } }
        public string LastErrorText { get; private set; }
        public string LuaFilePath { get; private set; }
        public ThreadStatus LuaCode { get; private set; }

        public static MkLua Create()
        {
            MkLua mklua = new MkLua();
            ILuaState lua = mklua.lua_ = LuaAPI.NewState();
            lua.L_OpenLibs();

            // dofile and require read the scripts from Resources.
            lua.PushCSharpFunction(DoFileLua);
            lua.SetGlobal("dofile");
            // With n searchers present, SearchResources goes in slot n + 1, so the built-in
            // searchers are still tried first. The final pop drops searchers and package.
            lua.GetGlobal("package");
            lua.GetField(-1, "searchers");
            lua.Len(-1);
            int n = lua.ToInteger(-1);
            lua.Pop(1);
            lua.PushCSharpFunction(SearchResources);
            lua.RawSetI(-2, n + 1);
            lua.Pop(2);
            return mklua;
        }

        public void Require<T>() where T : MkLuaLibInterface, new()
        {
            T lib = new T();
            lua_.PushCSharpFunction(lib.OpenLib);
            // OpenLib runs as a Lua call with no arguments and must leave its library table as its
            // single result, which SetGlobal then takes.
            lua_.Call(0, 1);
            lua_.SetGlobal(lib.LibName);
            libs_[lib.BaseType] = lib;
        }

        public bool DoFile(string path)
        {
            string code = Read(path);
            if (code == null)
            {
                SetError(ThreadStatus.LUA_ERRRUN, "cannot open " + path);
                return false;
            }
            int top = lua_.GetTop();
            // The handler sits at top + 1 so PCall can name that index and a failure's message
            // carries a stack trace. The leading @ makes Lua report the chunk as a file name.
            lua_.PushCSharpFunction(Traceback);
            ThreadStatus status = lua_.L_LoadBuffer(code, "@" + path);
            if (status == ThreadStatus.LUA_OK)
            {
                status = lua_.PCall(0, 0, top + 1);
            }
            if (status != ThreadStatus.LUA_OK)
            {
                SetError(status, lua_.ToString(-1));
            }
            // Restoring the top drops the handler and any error message, whatever the outcome.
            lua_.SetTop(top);
            return status == ThreadStatus.LUA_OK;
        }

        public LuaFuncCallResult CallLuaFunction(string name, params object[] args)
        {
            object[] results;
            return CallLuaFunction(name, out results, 0, args);
        }

        public LuaFuncCallResult CallLuaFunction(string name, out object[] results, int nresults, params object[] args)
        {
            // The results array has nresults slots. They stay null when the function is missing or
            // fails.
            results = new object[nresults];
            int top = lua_.GetTop();
            lua_.PushCSharpFunction(Traceback);
            lua_.GetGlobal(name);
            if (!lua_.IsFunction(-1))
            {
                lua_.SetTop(top);
                SetError(ThreadStatus.LUA_ERRRUN, "function not found: " + name);
                return LuaFuncCallResult.FunctionNotfound;
            }
            foreach (object arg in args)
            {
                Push(arg);
            }
            ThreadStatus status = lua_.PCall(args.Length, nresults, top + 1);
            if (status != ThreadStatus.LUA_OK)
            {
                SetError(status, lua_.ToString(-1));
                lua_.SetTop(top);
                return LuaFuncCallResult.LuaFunctionError;
            }
            for (int i = 0; i < nresults; i++)
            {
                // The handler is at top + 1 and the results start at top + 2. For example, with
                // top 0 and two results, indexes 2 and 3 are read.
                results[i] = ToValue(top + 2 + i);
            }
            lua_.SetTop(top);
            return LuaFuncCallResult.OK;
        }

        private void Push(object arg)
        {
            // Only int maps to a Lua integer. Other numeric types, such as long, fall through to
            // the binding lookup as objects.
            if (arg == null) lua_.PushNil();
            else if (arg is bool) lua_.PushBoolean((bool)arg);
            else if (arg is int) lua_.PushInteger((int)arg);
            else if (arg is float || arg is double) lua_.PushNumber(Convert.ToDouble(arg));
            else if (arg is string) lua_.PushString((string)arg);
            else
            {
                // The lib bound to the nearest base type makes the Lua instance.
                for (Type type = arg.GetType(); type != null; type = type.BaseType)
                {
                    MkLuaLibInterface lib;
                    if (libs_.TryGetValue(type, out lib))
                    {
                        lib.PushInstance(lua_, arg);
                        return;
                    }
                }
                lua_.PushLightUserData(arg);
            }
        }

        private object ToValue(int index)
        {
            switch (lua_.Type(index))
            {
                case LuaType.LUA_TNUMBER: return lua_.ToNumber(index);
                case LuaType.LUA_TSTRING: return lua_.ToString(index);
                case LuaType.LUA_TBOOLEAN: return lua_.ToBoolean(index);
                case LuaType.LUA_TLIGHTUSERDATA: return lua_.ToObject(index);
                // For any table the this field is read, so bound instances give back their C#
                // object.
                case LuaType.LUA_TTABLE:
                    lua_.GetField(index, "this");
                    object obj = lua_.ToObject(-1);
                    lua_.Pop(1);
                    return obj;
            }
            return null;
        }

        // Location "file:line:" at the head of the message names the file.
        private void SetError(ThreadStatus status, string message)
        {
            LuaCode = status;
            LastErrorText = message;
            // For example, "Lua/main.lua:12: bad value" gives "Lua/main.lua". A message without
            // such a head gives an empty path.
            LuaFilePath = Regex.Match(message ?? string.Empty, @"^(.*?):\d+:").Groups[1].Value;
        }

        private static int Traceback(ILuaState lua)
        {
            // As the message handler, it gets the error message at index 1. The traceback it
            // returns becomes the error value.
            lua.L_Traceback(lua, lua.ToString(1), 1);
            return 1;
        }

        // The text of Resources' TextAsset at path (extension dropped), null if there is none.
        private static string Read(string path)
        {
            TextAsset text = Resources.Load<TextAsset>(Path.ChangeExtension(path, null));
            return text == null ? null : text.text;
        }

        private static int DoFileLua(ILuaState lua)
        {
            string path = lua.ToString(1);
            string code = Read(path);
            // The stack is cleared once the path is read, so the chunk's results are the only
            // values left. All of them are returned, as dofile does.
            lua.SetTop(0);
            if (code == null)
            {
                return lua.L_Error("cannot open " + path);
            }
            if (lua.L_LoadBuffer(code, "@" + path) != ThreadStatus.LUA_OK || lua.PCall(0, LUA_MULTRET, 0) != ThreadStatus.LUA_OK)
            {
                return lua.L_Error(lua.ToString(-1));
            }
            return lua.GetTop();
        }

        // package.searchers entry: require "Lua.Foo" loads Resources "Lua/Foo".
        private static int SearchResources(ILuaState lua)
        {
            string name = lua.ToString(1).Replace('.', '/');
            string code = Read(name);
            if (code == null)
            {
                // A missing file gives a message rather than an error, so require can report it
                // along with the other searchers' messages.
                lua.PushString("no Resources file '" + name + "'");
                return 1;
            }
            if (lua.L_LoadBuffer(code, "@" + name + ".lua") != ThreadStatus.LUA_OK)
            {
                return lua.L_Error(lua.ToString(-1));
            }
            // Lua passes this second result to the loader as its extra argument.
            lua.PushString(name);
            return 2;
        }

        private const int LUA_MULTRET = -1;
        private ILuaState lua_;
        private readonly Dictionary<Type, MkLuaLibInterface> libs_ = new Dictionary<Type, MkLuaLibInterface>();
    }
}
