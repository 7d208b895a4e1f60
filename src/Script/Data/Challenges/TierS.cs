/*
 * Lists challenge tasks, each valued by its declaration position from zero.
 */
namespace Script.Data.Challenges
{
    public enum TierS
    {
        ChangeName,
        ChangeAvatar,
        ShareReplay,
        LikeOnFacebook,
        ConnectToFacebook
    }
}
