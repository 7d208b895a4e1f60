// The profile page, the avatars and the scoreboard.
namespace GameHost
{
    public static partial class Scenes
    {
        private static void ProfilePage()
        {
        }

        private static void AvatarScreen()
        {
        }

        private static void ScoreboardScreen()
        {
        }
    }
}
