// The level editor scene and the licence screen.
namespace GameHost
{
    public static partial class Scenes
    {
        private static void Test()
        {
        }

        private static void LicenceScreen()
        {
        }
    }
}
