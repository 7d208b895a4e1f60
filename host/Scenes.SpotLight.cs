// The star car prize screen, loaded over the game.
namespace GameHost
{
    public static partial class Scenes
    {
        private static void SpotLightScreen()
        {
        }
    }
}
