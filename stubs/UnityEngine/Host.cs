// Host hooks for the engine stand-in (not Unity API): what the Unity player does, called by the example and the
// tests. Frame runs one frame of the player loop; the setters feed Input; scenes are builders by name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly Dictionary<string, Action> scenes_ = new Dictionary<string, Action>();
        internal static bool in_frame_;
        static string save_data_folder_ = Path.Combine(Path.GetTempPath(), "HauntedSaveData-" + Environment.ProcessId);

        public static string ResourcesFolder { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static string SaveDataFolder
        {
            get { Directory.CreateDirectory(save_data_folder_); return save_data_folder_; }
            set { save_data_folder_ = value; }
        }

        public static void RegisterScene(string name, Action builder) { scenes_[name] = builder; }

        public static void SetButton(string name, bool down) { Set("button:" + name, down); }
        public static void SetKey(KeyCode key, bool down) { Set(Input.Id(key), down); }
        public static void SetMouseButton(int button, bool down) { Set(Input.MouseId(button), down); }
        public static void SetMousePosition(Vector3 position) { Input.mouse_position_ = position; }
        public static void SetAxis(string name, float value) { Input.axes_[name] = value; }
        public static void SetTouches(params Touch[] touches) { Input.touches_ = touches; }
        static void Set(string id, bool down)
        {
            if (down) Input.pressed_.Add(id);
            else Input.pressed_.Remove(id);
        }

        // One frame in Unity's order: Start, Update, coroutines, OnAnimatorMove, LateUpdate, destroys, OnPostRender (cameras), OnGUI, level load.
        public static void Frame(float deltaTime)
        {
            in_frame_ = true;
            try
            {
                Time.Advance(deltaTime);
                List<Component> all = GameObject.scene_.SelectMany(g => g.components_).ToList();
                foreach (Component c in all)
                    if (c.live_ && !c.started_) { c.started_ = true; c.Send("Start"); }
                // Frame sends no FixedUpdate, while Unity's player loop runs FixedUpdate and its
                // physics step before Update.
                Pass(all, "Update");
                Coroutine.StepAll();
                Pass(all, "OnAnimatorMove", c => c.GetComponent<Animator>()?.enabled == true);
                Pass(all, "LateUpdate");
                Object.DestroyDoomed();
                Pass(all, "OnPostRender", c => c.GetComponent<Camera>()?.enabled == true);
                Pass(all, "OnGUI");
                Application.LoadPending();
                Input.EndFrame();
            }
            finally { in_frame_ = false; }
        }

        static void Pass(List<Component> all, string message, Func<Component, bool> also = null)
        {
            foreach (Component c in all)
                if (c.live_ && c.started_ && Component.Method(c.GetType(), message) != null && (also == null || also(c))) c.Send(message);
        }
    }
}
