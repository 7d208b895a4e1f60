/*
 * Names scoreboard kinds; none is zero, the default for unset values.
 */
using I2.Loc;
using JetBrains.Annotations;
using UnityEngine;

namespace Script.Services
{
    public enum ScoreboardType
	{
		none,
		HighScore,
		HighStreak,
	}
}
