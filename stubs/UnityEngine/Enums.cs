// Stand-in for Unity's core enums (UnityEngine.SendMessageOptions, PrimitiveType, RuntimePlatform, HideFlags).
using System;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

    public enum RuntimePlatform { PSP2 = 26 }

    [Flags]
    public enum HideFlags { None = 0, HideInInspector = 2, DontSave = 4 }
}
