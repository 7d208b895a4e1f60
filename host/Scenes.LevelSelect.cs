// The level select screen with the menu progress: XP bar, daily reward, currencies, challenges, discounts.
namespace GameHost
{
    public static partial class Scenes
    {
        private static void LevelSelectScreen()
        {
        }
    }
}
