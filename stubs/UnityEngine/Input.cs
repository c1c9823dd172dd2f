// Stand-in for Unity's UnityEngine.Input: buttons, axes, keys, mouse and touches hold what the host set
// (Host.SetButton...); Down and Up compare with the state the previous frame ended with.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        internal static readonly HashSet<string> pressed_ = new HashSet<string>(), previous_ = new HashSet<string>();
        internal static readonly Dictionary<string, float> axes_ = new Dictionary<string, float>();
        internal static Touch[] touches_ = new Touch[0];
        internal static Vector3 mouse_position_;

        internal static void EndFrame()
        {
            previous_.Clear();
            previous_.UnionWith(pressed_);
        }

        static bool Held(string id) { return pressed_.Contains(id); }
        static bool Down(string id) { return pressed_.Contains(id) && !previous_.Contains(id); }
        static bool Up(string id) { return !pressed_.Contains(id) && previous_.Contains(id); }
        internal static string Id(KeyCode key) { return "key:" + key; }
        static string Id(string key)
        {
            KeyCode code;
            string name = key.Replace(" ", "");
            // A name that matches no KeyCode falls back to None here; Unity throws for an unknown
            // key name.
            return Id(Enum.TryParse(name, true, out code) || Enum.TryParse(name + "Arrow", true, out code) ? code : KeyCode.None);
        }
        internal static string MouseId(int button) { return "mouse:" + button; }

        /// <summary>
        /// A button the host never set reads as not pressed here; Unity throws for a button missing
        /// from the input settings.
        /// </summary>
        public static bool GetButton(string buttonName) { return Held("button:" + buttonName); }
        public static bool GetButtonDown(string buttonName) { return Down("button:" + buttonName); }
        public static bool GetButtonUp(string buttonName) { return Up("button:" + buttonName); }
        /// <summary>
        /// An unset axis gives 0 here, where Unity throws for an axis that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) { float v; return axes_.TryGetValue(axisName, out v) ? v : 0; }
        public static bool GetKey(KeyCode key) { return Held(Id(key)); }
        public static bool GetKeyDown(KeyCode key) { return Down(Id(key)); }
        public static bool GetKeyUp(KeyCode key) { return Up(Id(key)); }
        public static bool GetKey(string name) { return Held(Id(name)); }
        public static bool GetKeyDown(string name) { return Down(Id(name)); }
        public static bool GetKeyUp(string name) { return Up(Id(name)); }
        public static bool GetMouseButton(int button) { return Held(MouseId(button)); }
        public static bool GetMouseButtonDown(int button) { return Down(MouseId(button)); }
        public static bool GetMouseButtonUp(int button) { return Up(MouseId(button)); }
        public static Vector3 mousePosition { get { return mouse_position_; } }
        public static Touch[] touches { get { return (Touch[])touches_.Clone(); } }
        public static int touchCount { get { return touches_.Length; } }
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode
    {
        None = 0,
        A = 97, B = 98, C = 99, D = 100, F = 102, S = 115, V = 118, W = 119,
        Keypad0 = 256, Keypad4 = 260, Keypad5 = 261, Keypad6 = 262, Keypad8 = 264, KeypadPeriod = 266, KeypadEnter = 271,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, LeftShift = 304,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5,
        JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11,
        JoystickButton12, JoystickButton13, JoystickButton14, JoystickButton15, JoystickButton16, JoystickButton17,
        JoystickButton18, JoystickButton19,
    }
}
