/*
 * Lets HUD code read whether a pedal is held and toggle it.
 */
using UnityEngine;

namespace Script.GamePlay.HUD
{
	public interface IPedal
	{
		bool IsDown { get; }
		void SetActive(bool active);
	}
}
