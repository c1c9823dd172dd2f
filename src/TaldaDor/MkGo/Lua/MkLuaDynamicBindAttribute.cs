using System;

namespace TaldaDor.MkGo.Lua
{
    // Marks a static int (ILuaState) method that the binding generator registers as it is.
    public class MkLuaDynamicBindAttribute : Attribute
    {
    }
}
