// The garage, the shop and the arena shop.
namespace GameHost
{
    public static partial class Scenes
    {
        private static void GarageScreen()
        {
        }

        private static void ShopScreen()
        {
        }
    }
}
