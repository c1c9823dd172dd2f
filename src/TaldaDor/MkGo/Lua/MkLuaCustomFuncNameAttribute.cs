using System;

namespace TaldaDor.MkGo.Lua
{
    // The name under which the binding generator registers the method in Lua.
    public class MkLuaCustomFuncNameAttribute : Attribute
    {
        public MkLuaCustomFuncNameAttribute(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Read-only from outside; only the constructor sets it.
        /// </summary>
        public string Name { get; private set; }
    }
}
