// Stand-in for Unity's UnityEngine.SystemInfo: a device id made from the machine's name.
using System;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return Environment.MachineName; } }
    }
}
