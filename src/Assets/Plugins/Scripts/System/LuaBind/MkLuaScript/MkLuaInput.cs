/*
 * Exposes Unity's legacy Input queries to Lua. Each bool or float method passes its argument
 * straight to the Input method of the same name, so button, key and axis names follow the
 * project's Input settings, and mouse buttons are numbered 0 for left, 1 for right and 2 for
 * middle. GetMousePosition is a raw Lua function that pushes the pointer position as a Lua
 * Vector3.
 */
using UniLua;
using UnityEngine;

namespace TaldaDor.MkGo.Lua
{
    // Unity's Input as Lua sees it (LuaBind_MkLuaInput).
    public class MkLuaInput
    {
        public static bool GetButton(string name) { return Input.GetButton(name); }
        public static bool GetButtonDown(string name) { return Input.GetButtonDown(name); }
        public static bool GetButtonUp(string name) { return Input.GetButtonUp(name); }
        public static bool GetKey(string name) { return Input.GetKey(name); }
        public static bool GetKeyDown(string name) { return Input.GetKeyDown(name); }
        public static bool GetKeyUp(string name) { return Input.GetKeyUp(name); }
        public static bool GetMouseButton(int button) { return Input.GetMouseButton(button); }
        public static bool GetMouseButtonDown(int button) { return Input.GetMouseButtonDown(button); }
        public static bool GetMouseButtonUp(int button) { return Input.GetMouseButtonUp(button); }
        public static float GetAxis(string name) { return Input.GetAxis(name); }

        // Input.GetMousePosition() returns a Lua Vector3.
        public static int GetMousePosition(ILuaState lua)
        {
            // Drops any arguments so the vector is the single returned value; Unity always reports
            // z as 0 for mousePosition.
            lua.SetTop(0);
            Adventure.Vector3.Push(lua, Input.mousePosition);
            return 1;
        }
    }
}
