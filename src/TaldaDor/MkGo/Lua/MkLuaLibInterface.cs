using System;
using UniLua;

namespace TaldaDor.MkGo.Lua
{
    // A class bound to Lua: MkLua.Require opens it as the global LibName, and pushes objects of BaseType with PushInstance.
    public interface MkLuaLibInterface
    {
        string LibName { get; }
        Type BaseType { get; }
        /// <summary>
        /// Same shape as CSharpFunctionDelegate, so it can be passed as one.
        /// </summary>
        int OpenLib(ILuaState lua);
        void PushInstance(ILuaState lua, object instance);
    }
}
