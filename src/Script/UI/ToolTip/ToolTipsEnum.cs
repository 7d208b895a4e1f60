/*
 * Lists tooltips for unlocking or viewing features; None is zero, the default value.
 */
namespace Script.UI.ToolTip
{
	public enum ToolTipsEnum
	{
		None,

		UnlockGarage,
		UnlockShop,
		UnlockLeaderboard,
		UnlockMultiplayer,
		UnlockDailyChallenges,

		ViewGarage,
		ViewShop,
		ViewLeaderboard,
		ViewMultiPlayer,
		ViewChallenges,

		ChangeYourName
	}
}
