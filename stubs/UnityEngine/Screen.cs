// Stand-in for the Unity engine (UnityEngine.Screen): the screen's size and settings; the host chooses the size
// with Screen.SetResolution.
namespace UnityEngine
{
    public sealed class Screen
    {
        private static int _width = 960, _height = 640;

        public static int width { get { return _width; } }
        public static int height { get { return _height; } }
        public static int sleepTimeout = -2;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            _width = width;
            _height = height;
        }
    }
}
