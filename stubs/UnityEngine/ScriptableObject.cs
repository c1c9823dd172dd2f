// Stand-in for Unity's UnityEngine.ScriptableObject: a data asset, read from `.asset` XML by Resources.Load.
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)New(typeof(T)); }
    }
}
