// Stand-in for Unity's UnityEngine.Application: levels are the host's registered scene builders
// (Host.RegisterScene); loading one destroys the root objects not kept with DontDestroyOnLoad.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Application
    {
        static readonly List<string> levels_ = new List<string>();
        static string pending_;
        static AsyncOperation pending_operation_;

        public static int loadedLevel { get; private set; }
        public static string loadedLevelName { get; private set; } = "";
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        /// <summary>
        /// Fixed here; Unity reports the platform the player actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.PSP2; } }
        public static bool runInBackground { get; set; }

        // Inside a frame the load happens at its end, as in Unity; outside one (host, tests) at once.
        public static void LoadLevel(string name)
        {
            if (Host.in_frame_) pending_ = name;
            else Load(name);
        }

        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            pending_ = levelName;
            return pending_operation_ = new AsyncOperation();
        }

        internal static void LoadPending()
        {
            string name = pending_;
            AsyncOperation operation = pending_operation_;
            pending_ = null;
            pending_operation_ = null;
            if (name != null) Load(name);
            if (operation != null) operation.isDone = true;
        }

        static void Load(string name)
        {
            foreach (GameObject go in GameObject.scene_.Where(g => g.transform.parent == null && !g.keep_).ToList())
                if (go) go.Die();
            if (!levels_.Contains(name)) levels_.Add(name);
            // The index here is the order in which names were first loaded, not Unity's
            // build-settings index.
            loadedLevel = levels_.IndexOf(name);
            loadedLevelName = name;
            Action build;
            if (Host.scenes_.TryGetValue(name, out build)) build();
            foreach (Component c in GameObject.scene_.Where(g => g.activeInHierarchy).SelectMany(g => g.components_).ToList())
                if (c.awoken_ && !c.destroyed_) c.Send("OnLevelWasLoaded", loadedLevel);
        }
    }
}
