// The game: the car, the ramp, the stack of junk cars, the HUD and the level result.
namespace GameHost
{
    public static partial class Scenes
    {
        private static void GamePlay()
        {
        }
    }
}
