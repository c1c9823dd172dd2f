// Stand-in for Unity's UnityEngine.Screen: the Vita's 960 x 544 screen.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return 960; } }
        public static int height { get { return 544; } }
    }
}
