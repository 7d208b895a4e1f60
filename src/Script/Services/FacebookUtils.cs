/*
 * Builds the Facebook Graph square profile picture URL for a user id, using imageSize (100 by
 * default) for both height and width.
 */
namespace Script.Services
{
    public static class FacebookUtils
    {
        public static string FormProfilePicturePath(string userId, int imageSize = 100)
        {
            return FormProfilePicturePath(userId, imageSize, imageSize);
        }

        private static string FormProfilePicturePath(string userId, int height, int width)
        {
            return $"http://graph.facebook.com/{userId}/picture?type=square&height={height}&width={width}";
        }
    }
}
